/*
 * Drives whole years through the next-year button or Status.NextYear and checks what a year
 * changes: ages, school and exams, graduation, pay and retirement, prison terms, addictions, the
 * sexuality choice, deaths and a child's tuition. Life starts each test from a fresh life with a
 * chosen age and status, and Year reseeds the random generators first so each year's draws repeat
 * from run to run.
 */
using System.IO;
using MyLife;
using UnityEngine;
using Xunit;

/// <summary>The next-year button and what a year moves on.</summary>
public class YearTests
{
    private static UserInfo User => UserInfo.Instance;

    private static Person Me => UserInfo.Instance.Me;

    /// <summary>
    /// The status defaults to infant; tests pass the stage that matches the age they set.
    /// </summary>
    private static void Life(int age, LifeStatus status = LifeStatus.Infant)
    {
        TestGame.FreshLife();
        Me.Age = age;
        Status.Instance().SwitchLifeStatues(status);
    }

    /// <summary>
    /// Next year from the button, or from Status when a dialog is in front. Seed 4 makes the
    /// year's event roll 96.7 of 100, above every stage's chances, so no yearly event stands in
    /// front of the dialogs a test looks for.
    /// </summary>
    private static void Year(bool button = true)
    {
        Random.InitState(4);
        // Unity's Random and the Mersenne twister are both reseeded on every call, so each year in
        // a test starts from the same draws.
        MersenneTwister.MT19937.init_genrand(4);
        if (button)
        {
            TestGame.Click("下一年");
        }
        else
        {
            Status.Instance().NextYear();
        }
    }

    [Fact]
    public void NextYearAgesEveryoneMarksTheYearAndSaves()
    {
        Life(0);
        var father = Singleton<PersonCollection>.Instance.FindPerson(Me.Father);
        int fatherAge = father.Age;
        Year();
        Assert.Equal(1, Me.Age);
        Assert.Equal(fatherAge + 1, father.Age);
        // After the year the main screen shows 1岁 on a line of its own.
        Assert.Contains("\n1岁\n", TestGame.Screen());
        // The save is read from disk to show the year also wrote the player's new age.
        string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "UserInfo.json"));
        Assert.Contains("\"Age\":1,", saved);
    }

    [Theory]
    [InlineData(14, "中考")]
    [InlineData(17, "高考")]
    public void ExamsComeAt15And18(int age, string exam)
    {
        Life(age, LifeStatus.Student);
        Year();
        Assert.StartsWith("通知\n" + exam + "\n考试要来了", TestGame.Screen());
        // At 17 the exam ends school and leaves the player unemployed; at 14 the player stays a
        // student.
        Assert.Equal(age == 17 ? LifeStatus.Unemployed : LifeStatus.Student, Me.LifeStatus);
    }

    [Fact]
    public void SchoolBeginsAt6()
    {
        Life(5);
        Year();
        Assert.Equal(LifeStatus.Student, Me.LifeStatus);
        Assert.Contains($"我开始在{Me.OtherSchoolName}上学了", TestGame.Screen());
        // The school's name starts with the player's city.
        Assert.StartsWith(Me.City + "第", Me.OtherSchoolName);
    }

    [Fact]
    public void UniversityEndsWithGraduation()
    {
        Life(21, LifeStatus.Student);
        User.isStartUniversity = true;
        User.years = 4;
        // Three of four years are done, so the next year is the last one and graduates.
        User.AlreadyUniversityyear = 3;
        User.UniversityName = "远山学院";
        User.Majorname = "数学";
        Year();
        Assert.True(User.isGraduate);
        Assert.Contains("数学", Me.Major);
        Assert.Equal(LifeStatus.Unemployed, Me.LifeStatus);
        Assert.Contains("我从远山学院数学专业毕业了\n", TestGame.Screen());
    }

    [Fact]
    public void IncomeIsPaidAndJobTimeGrowsUntilRetirementWhichKeepsTheCareer()
    {
        // At 58 the first year pays; the second pays once more and then retires.
        Life(58, LifeStatus.Employed);
        Me.Job = 102;
        Me.Company = "青禾科技";
        User.AppendIncome("青禾科技测试员", 5000);
        Year();
        Assert.Equal(5000, User.Money);
        Assert.Equal(1, Me.JobTime);
        Year();
        Assert.Equal(LifeStatus.Retirement, Me.LifeStatus);
        Assert.Empty(User.Incomes);
        Assert.Equal(10000, User.Money);
        // The tombstone's Cancer field keeps the last job title after retirement, though the
        // incomes were emptied.
        Assert.Equal("测试员", Dialog.Instance().GenerateTombInfo(Me, "意外").Cancer);
    }

    [Fact]
    public void APrisonerMeetsThePrisonEventsGraduatesInsideAndIsReleasedAtTheEnd()
    {
        Life(30);
        User.isStartUniversity = true;
        User.years = 1;
        User.UniversityName = "远山学院";
        User.Majorname = "数学";
        // The data's bar fight, then a year whose event roll is below the escape's chance.
        var trees = Resources.Load<ForestData>("Events/Forest").Trees;
        // Each effect of the bar fight's first choice is run directly with a null argument, which
        // puts the player in prison; the continue click closes its dialog.
        trees.Find(tree => tree.Title == "酒吧冲突").Children[0].Effects.ForEach(effect => effect.Invoke(null));
        TestGame.Click("继续");
        uint seed = 0;
        // Searches seeds from 1 up for the first whose first Real2 draw is under 0.2.
        do
        {
            MersenneTwister.MT19937.init_genrand(++seed);
        }
        while (MersenneTwister.MT19937.Real2() >= 0.2);
        // The search consumed that draw, so the seed is set again to hand the same draw to
        // NextYear.
        MersenneTwister.MT19937.init_genrand(seed);
        Status.Instance().NextYear();
        // User.years is 1, so one year in prison is enough to graduate.
        Assert.Contains("我从远山学院数学专业毕业了", User.Records);
        Assert.Equal(LifeStatus.Prison, Me.LifeStatus);

        // A failed escape only adds to the sentence.
        TestGame.Click("一起越狱");
        TestGame.Click("翻越围墙");
        // The failed wall climb leaves 4 years to serve while the lifetime total stays 3.
        Assert.Equal((LifeStatus.Prison, 4, 3), (Me.LifeStatus, User.PrisinYears, User.AllPrisonYears));
        // Four years served through Status, past any dialog in front, end the sentence.
        for (int i = 0; i < 4; i++)
        {
            Year(false);
        }
        Assert.Equal(LifeStatus.Unemployed, Me.LifeStatus);
        Assert.Equal(0, User.PrisinYears);
        Assert.Contains("我刑满释放了", User.Records);
    }

    [Fact]
    public void AnAddictionAt100IsCaughtAndNoneAt0()
    {
        Life(30);
        // Chances add up per addiction: 60 and 40 make 100, which is always caught, while 0 never
        // is.
        User.IncreaseAddictionProbability("酒瘾", 60);
        User.IncreaseAddictionProbability("酒瘾", 40);
        User.IncreaseAddictionProbability("烟瘾", 0);
        Year();
        Assert.Equal(new[] { "酒瘾" }, Me.Addictions);
        Assert.Contains("你染上了酒瘾", TestGame.Screen());
    }

    [Fact]
    public void TheSexualityChoiceOpensAt14()
    {
        Life(13, LifeStatus.Student);
        Year();
        TestGame.Click("我是双性恋");
        Assert.Equal(Sexuality.Bisexual, Me.Sexuality);
        Assert.Contains("遵从自己内心的选择，我是双性恋", TestGame.Screen());

        // The next life's card at 6 carries nothing of this choice.
        Life(6);
        User.UpdateAllProperty();
        TestGame.Click("个人资料");
        Assert.DoesNotContain("性取向", TestGame.Screen());
    }

    [Fact]
    public void ThePlayerDiesOfAgeAndTheYearThenStops()
    {
        Life(99, LifeStatus.Retirement);
        Year();
        Assert.Contains("你去世了，享年100岁", TestGame.Screen());
        Assert.Equal(LifeStatus.Death, Me.LifeStatus);
        // After death a further year changes nothing, so the age stays 100.
        Year(false);
        Assert.Equal(100, Me.Age);
    }

    [Fact]
    public void AParentDiesOfAgeWithAFuneral()
    {
        Life(40);
        var father = Singleton<PersonCollection>.Instance.FindPerson(Me.Father);
        // At 99 the father dies of age within the year, reaching 100.
        father.Age = 99;
        Year();
        Assert.Contains("你的父亲去世了，享年100岁", TestGame.Screen());
        TestGame.Click("参加葬礼");
        Assert.True(father.IsDead);
        Assert.Contains("我参加了父亲的葬礼", TestGame.Screen());
    }

    [Fact]
    public void AChildOf18AsksForTuition()
    {
        Life(45);
        // A 17-year-old daughter turns 18 this year and asks for help with tuition.
        var child = new Person(Gender.Female, 17, Me.InstanceID, null) { Appellation = "女儿" };
        Me.Children.Add(child.InstanceID);
        Year();
        Assert.Contains($"你的女儿{child.Name}希望你帮她支付", TestGame.Screen());
        TestGame.Click("帮她付学费");
        // Paying the tuition can take the money below zero.
        Assert.True(User.Money < 0);
        Assert.Contains($"我帮我的女儿{child.Name}支付了大学学费", User.Records);
    }
}
