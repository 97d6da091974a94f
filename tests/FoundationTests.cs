/*
 * Checks the shared helpers and the shipped data tables without a scene: number formatting, the
 * seeded random sequence, lookups by id in each database, and whether the data holds what the
 * game's callers need. Tables come from Database.Instance through one generic helper. Each lookup
 * result is compared by reference with the record found by walking its table.
 */
using System.Collections.Generic;
using System.Linq;
using MyLife;
using Xunit;

public class FoundationTests
{
    /// <summary>
    /// Fetches a table by its ScriptableObject type from the shared Database.
    /// </summary>
    private static T Db<T>() where T : UnityEngine.ScriptableObject => Database.Instance.GetDatabase<T>();

    [Fact]
    public void FormatNumberPutsSeparatedNumberAtPlaceholder()
    {
        Assert.Equal("年薪：¥1,234,567", Utility.Text.FormatNumber("年薪：¥{0}", 1234567));
        // Without a placeholder only the number is formatted. A negative number keeps its sign in
        // front of the groups, and 999 needs no separator.
        Assert.Equal("-5,000", Utility.Text.FormatNumber(-5000L));
        Assert.Equal("999", Utility.Text.FormatNumber(999L));
    }

    [Fact]
    public void RandomSequenceKeepsValuesUntilReseeded()
    {
        // Unity's generator is seeded before the sequence is filled.
        UnityEngine.Random.InitState(7);
        Utility.RandomSequence.Random();
        var first = Enumerable.Range(0, 20).Select(Utility.RandomSequence.GetValue).ToList();
        // Reading the same indexes again returns the same values until Random is called again.
        Assert.Equal(first, Enumerable.Range(0, 20).Select(Utility.RandomSequence.GetValue));
        Assert.All(first, v => Assert.True(v >= 0f && v < 1f));
        Utility.RandomSequence.Random();
        // A second fill draws further from the generator, so the same indexes now read different
        // values.
        Assert.NotEqual(first, Enumerable.Range(0, 20).Select(Utility.RandomSequence.GetValue));
    }

    [Fact]
    public void LookupsFindEveryRecordByIdAndNullForUnknown()
    {
        var companies = Db<CompanyDatabase>();
        foreach (var job in companies.Companys.SelectMany(c => c.Jobs))
        {
            // Each lookup returns the very record stored in its table, compared by reference.
            Assert.Same(job, companies.GetJob(job.InstanceID));
        }
        var cars = Db<CarDatabase>();
        foreach (var car in cars.Brands.SelectMany(b => b.Cars))
        {
            Assert.Same(car, cars.FindCar(car.InstanceID));
        }
        var estates = Db<RealEstateDatabase>();
        foreach (var estate in estates.RealEstateDeveloperses.SelectMany(d => d.RealEstates))
        {
            Assert.Same(estate, estates.FindRealEstate(estate.InstanceID));
        }
        // Unknown or null ids give null rather than throwing.
        Assert.Null(companies.GetJob(null));
        Assert.Null(cars.FindCar(-1));
        Assert.Null(estates.FindRealEstate(-1));
        Assert.Null(Db<MilitaryDatabase>().GetMilitary(-1));
        Assert.Null(Db<MilitaryDatabase>().Militarys[0].GetMilitaryRank(null));
        Assert.Null(Db<UniversityDatabase>().GetUniversity(-1));
        Assert.Null(Db<SickDatabase>().GetSick("不存在的病"));
        Assert.Null(Db<AvatarDatabase>().GetSprite(-1));
    }

    [Fact]
    public void DataHoldsWhatTheCallersNeed()
    {
        var questions = Db<QuestionDatabase>();
        // Each exam pool needs at least five distinct questions.
        Assert.True(questions.JuniorHighSchool.Distinct().Count() >= 5);
        Assert.True(questions.CollegeEntrance.Distinct().Count() >= 5);
        Assert.True(questions.SuperBrain.Count >= 16);
        // Every question offers at least two distinct answers.
        Assert.All(questions.JuniorHighSchool.Concat(questions.CollegeEntrance).Concat(questions.SuperBrain),
            q => Assert.True(q.Answer.Distinct().Count() >= 2));

        // An exam scores 20 per right answer: three of five must admit somewhere.
        var universities = Db<UniversityDatabase>().Universities;
        Assert.Contains(universities, u => u.RequiredScore <= 60 && u.Majors.Count > 0);
        Assert.Contains(universities, u => u.RequiredScore > 60);

        var jobs = Db<CompanyDatabase>().Companys.SelectMany(c => c.Jobs).ToList();
        var majors = new HashSet<string>(universities.SelectMany(u => u.Majors));
        // One job asks for no major and no experience, and another asks for a major that some
        // university teaches.
        Assert.Contains(jobs, j => j.Major == string.Empty && j.ExperienceRequirement == 0);
        Assert.Contains(jobs, j => majors.Contains(j.Major));

        var assessments = Db<LifeAssessmentDatabase>();
        var methods = jobs.SelectMany(j => j.Conditions)
            .Concat(Db<MilitaryDatabase>().Militarys.SelectMany(m => m.ConditionMethods))
            .Concat(assessments.LifeAssessments.Concat(assessments.LifeProfile).SelectMany(a => a.AssessmentConditions))
            .Select(f => f.Method)
            .Concat(universities.Select(u => u.ScholarshipCondition).Where(m => m != string.Empty));
        // Every condition named by jobs, military branches, assessments and scholarships must
        // resolve to a public Condition method by reflection. An empty scholarship name means
        // there is none.
        Assert.All(methods, m => Assert.NotNull(typeof(Condition).GetMethod(m)));

        Assert.True(Db<TextDatabase>().Clubs.Distinct().Count() >= 3);
        Assert.NotEmpty(Db<TextDatabase>().Movies);
        // Each Severity value has at least one sickness.
        Assert.All(System.Enum.GetValues(typeof(Severity)).Cast<Severity>(),
            s => Assert.Contains(Db<SickDatabase>().Sicks, sick => sick.Severity == s));
        Assert.All(Db<MilitaryDatabase>().Militarys, m => Assert.NotEmpty(m.MilitaryRanks));
        // The last assessment entry and the last profile entry carry no conditions, so each list
        // ends with an entry that requires nothing.
        Assert.Empty(assessments.LifeAssessments.Last().AssessmentConditions);
        Assert.Empty(assessments.LifeProfile.Last().AssessmentConditions);
        foreach (var gender in new[] { Gender.Male, Gender.Female })
        {
            // For both genders, ages from 0 to 120 each map to an avatar id that has a sprite.
            Assert.All(new[] { 0, 6, 18, 60, 120 }, age => Assert.NotNull(Db<AvatarDatabase>().GetSprite(Db<AvatarDatabase>().GetAvatarId(gender, age))));
        }
    }
}
