/*
 * Drives a fresh life through the console player and checks activities, occupation, assets and the
 * profile against the screen text, UserInfo, the player's Person and the records. xUnit builds a
 * new instance for each test, so the constructor's TestGame.FreshLife gives every test its own
 * start. Labels are clicked in order, each on the screen that the previous click opened. Random
 * outcomes are fixed by reseeding. MtRoll does this for MersenneTwister.MT19937, and UnityRoll or
 * SequenceRoll for UnityEngine.Random: each tries seeds 1, 2, … until the draw is the wanted one
 * and leaves the generator on that seed, so the game's next draw repeats it.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using MyLife;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

/// <summary>Activities, occupation, assets and the profile, each from its button.</summary>
public class ActivityTests
{
    /// <summary>
    /// Read on each access, so they follow whatever instance the current life uses.
    /// </summary>
    private static UserInfo User => UserInfo.Instance;
    private static Person Me => UserInfo.Instance.Me;

    public ActivityTests()
    {
        TestGame.FreshLife();
    }

    private static void Clicks(params string[] labels)
    {
        foreach (string label in labels)
        {
            TestGame.Click(label);
        }
    }

    /// <summary>Taps the button whose whole label is this (answers like "x" and "2x" differ).</summary>
    private static void Tap(string label)
    {
        // The multiline pattern must match a whole line "[n] label", so Tap("x") finds "[3] x" but
        // not "[4] 2x", and n is then clicked. With no such line the group is empty and int.Parse
        // throws, which fails the test.
        var match = Regex.Match(TestGame.Screen(), @"^\[(\d+)\] " + Regex.Escape(label) + "$", RegexOptions.Multiline);
        ConsolePlayer.Click(int.Parse(match.Groups[1].Value));
    }

    /// <summary>Answers the question on the screen; the data's first answer is the right one.</summary>
    private static void Answer(bool right)
    {
        // Searches the junior, college-entrance and quiz pools in that order for the first
        // question whose content is on the screen; answer 0 is taken as right and answer 1 as
        // wrong.
        var db = Database.Instance.GetDatabase<QuestionDatabase>();
        string screen = TestGame.Screen();
        var question = db.JuniorHighSchool.Concat(db.CollegeEntrance).Concat(db.SuperBrain).First(q => screen.Contains(q.Content));
        Tap(question.Answer[right ? 0 : 1]);
    }

    /// <summary>Seeds MT19937 so that its next Real2 is one the test wants.</summary>
    private static void MtRoll(Func<double, bool> wanted)
    {
        // Each seed from 1 up is tried with one Real2 draw, and the first wanted one is set again
        // at the end so the game's next Real2 returns that same value. Example: MtRoll(roll =>
        // roll >= 0.6) leaves a seed whose first Real2 is at least 0.6.
        uint seed = 0;
        do
        {
            MersenneTwister.MT19937.init_genrand(++seed);
        }
        while (!wanted(MersenneTwister.MT19937.Real2()));
        MersenneTwister.MT19937.init_genrand(seed);
    }

    /// <summary>Seeds UnityEngine.Random so that the draw the test names comes out as wanted.</summary>
    private static void UnityRoll(Func<bool> wanted)
    {
        // The predicate itself draws from UnityEngine.Random, so it names the draw:
        // Random.Range(0, 100) < 95 fixes the first such call. Reseeding after the search restarts
        // the sequence, so the game's matching call gets the same number.
        int seed = 0;
        do
        {
            Random.InitState(++seed);
        }
        while (!wanted());
        Random.InitState(seed);
    }

    private static void Adult(long money)
    {
        Me.Age = 20;
        // Money moves by the difference, cast to int: Adult(49) from 0 adds 49.
        User.UpdateMoney((int)(money - User.Money));
    }

    private static int Number(string text, string before)
    {
        // Takes the digits and commas right after the given text and drops the commas: "感冒:¥1,250"
        // with "感冒:¥" gives 1250. No match makes int.Parse throw.
        return int.Parse(Regex.Match(text, Regex.Escape(before) + @"([\d,]+)").Groups[1].Value.Replace(",", ""));
    }

    // Jobs

    [Fact]
    public void JobsListOneJobPerCompanyNameAndTheMajorsJobsByPayAndTheCourierHires()
    {
        Me.Age = 18;
        Clicks("职业", "工作");
        var names = Database.Instance.GetDatabase<CompanyDatabase>().Companys.SelectMany(c => c.CompanysName).ToList();
        var rows = Regex.Matches(TestGame.Screen(), @"\] .+\((.+)\) 年薪：¥([\d,]+)");
        // Every company name, duplicates included, must match one row's bracketed name, and the
        // pay must already be in descending order.
        Assert.Equal(names.OrderBy(n => n), rows.Select(r => r.Groups[1].Value).OrderBy(n => n));
        var pay = rows.Select(r => int.Parse(r.Groups[2].Value.Replace(",", ""))).ToList();
        Assert.Equal(pay.OrderByDescending(p => p), pay);

        TestGame.Click("关闭");
        Me.Major.Add("计算机科学与技术");
        TestGame.Click("工作");
        string list = TestGame.Screen();
        // With the major the list grows by four rows. The base list has each name once, so the two
        // named companies gain two rows each and reach three.
        Assert.Equal(names.Count + 4, Regex.Matches(list, "年薪").Count);
        Assert.Equal(3, Regex.Matches(list, @"\(青禾科技\)").Count);
        Assert.Equal(3, Regex.Matches(list, @"\(墨鲸网络\)").Count);

        // Read from the list before applying, to compare later with the income the job records.
        int salary = Number(list, "快递员(云梯物流) 年薪：¥");
        Clicks("快递员", "申请职位");
        Assert.Contains("我成功拿到了云梯物流快递员一职", TestGame.Screen());
        Assert.Equal((LifeStatus.Employed, 501, "云梯物流"), (Me.LifeStatus, Me.Job, Me.Company));
        Assert.Equal(salary, User.Incomes["云梯物流快递员"]);
        Assert.Equal("我成功申请了云梯物流的快递员", User.Records.Last());
        TestGame.Click("继续");
        // The main card starts with the name, the money and now the job title.
        Assert.StartsWith($"{Me.Name}\n¥0\n快递员\n", TestGame.Screen());
    }

    /// <summary>Hiring needs the conditions, the major and the years in the job.</summary>
    [Theory]
    [InlineData(501, "云梯物流", 17, "", 0, false)]
    [InlineData(401, "拾光律师事务所", 22, "", 0, false)]
    [InlineData(401, "拾光律师事务所", 22, "法学", 0, true)]
    [InlineData(103, "青禾科技", 25, "计算机科学与技术", 4, false)]
    [InlineData(103, "青禾科技", 25, "计算机科学与技术", 5, true)]
    public void HiringIsRefusedForEachMissingCondition(int id, string company, int age, string major, int years, bool hired)
    {
        // Each row misses or meets one condition: the courier at 17; the law firm without 法学, then
        // with it; and job 103 at 青禾科技 with four years against five.
        Me.Age = age;
        Me.Iq = 70;
        if (major != "")
        {
            Me.Major.Add(major);
        }
        Me.JobTime = years;
        var job = Database.Instance.GetDatabase<CompanyDatabase>().GetJob(id);
        // Opens the job dialog directly, with a shown salary of 100000, skipping the lists.
        Status.Instance().Occupation.JobPanel.ShowDialog(job, company, 100000);
        TestGame.Click("申请职位");

        Assert.Equal(hired, Me.LifeStatus == LifeStatus.Employed);
        // Incomes is keyed by company plus job name, e.g. "云梯物流快递员".
        Assert.Equal(hired, User.Incomes.ContainsKey(company + job.Name));
        if (!hired)
        {
            Assert.Contains($"我的职位申请没有被{company}通过", TestGame.Screen());
            Assert.Equal($"我申请{company}的{job.Name}失败了", User.Records.Last());
        }
    }

    // Exams and university

    [Fact]
    public void CollegeExamScoreOpensTheUniversitiesAndTheParentsPayAtExactlyTheRequiredScore()
    {
        Me.Age = 18;
        Exam.Instance().StartExam(ExamType.TheNationalCollegeEntranceExamination);
        Assert.StartsWith("通知\n高考\n", TestGame.Screen());
        TestGame.Click("继续");
        // Three right answers out of five give the 60 points asserted next, exactly 星城大学's
        // cut-off, while 杏林医科大学's cut-off is not met.
        foreach (bool right in new[] { true, false, true, false, true })
        {
            Answer(right);
        }
        Assert.Contains("你考了60分", TestGame.Screen());
        TestGame.Click("确定");
        Assert.Contains("星城大学 分数线：60分", TestGame.Screen());

        Clicks("杏林医科大学");
        Assert.Contains("你的高考分数不满足填报大学的录取要求", TestGame.Screen());
        Clicks("继续", "星城大学");
        Assert.Contains("选择您想学的专业", TestGame.Screen());
        // Fixes the parents' roll below 0.7, so that they pay.
        SequenceRoll(below: true);
        TestGame.Click("希望父母出钱");

        Assert.Contains("你已经被星城大学录取", TestGame.Screen());
        // After choosing 星城大学 the university id is 2 and the course lasts four years.
        Assert.Equal((LifeStatus.Student, 2, 4), (Me.LifeStatus, Me.University, User.years));
        Assert.Equal("计算机科学与技术", User.Majorname);
        Assert.Contains("我高考考了60分", User.Records);
        Assert.Equal("我选择了星城大学计算机科学与技术父母将帮你支付大学学费", User.Records.Last());
    }

    /// <summary>Seeds the sequence behind the parents' 70% roll above or below 0.7.</summary>
    private static void SequenceRoll(bool below)
    {
        // Each seed rebuilds Utility.RandomSequence through its Random(). The loop stops once the
        // sequence is built with element 25, the value this helper treats as the parents' roll, on
        // the wanted side of 0.7. No reseed follows, because the sequence is already in place.
        int seed = 0;
        do
        {
            Random.InitState(++seed);
            Utility.RandomSequence.Random();
        }
        while (Utility.RandomSequence.GetValue(25) < 0.7 != below);
    }

    [Fact]
    public void JuniorExamMovesToHighSchoolWithItsEventAndNoUniversity()
    {
        // Five wrong answers give 0, which still leads on to high school: an event screen shows,
        // the education panel stays closed, and the new school name is the city, one character and
        // 中学.
        Me.Age = 15;
        Me.OtherSchoolName = "旧学校";
        Exam.Instance().StartExam(ExamType.TheAcademicTestForTheJuniorHighSchoolStudents);
        TestGame.Click("继续");
        for (int i = 0; i < 5; i++)
        {
            Answer(false);
        }
        Assert.Contains("你考了0分", TestGame.Screen());
        TestGame.Click("确定");

        Assert.StartsWith("事件\n", TestGame.Screen());
        Assert.False(Status.Instance().Occupation.EducationPanel.isActiveAndEnabled);
        Assert.Matches("^" + Me.City + "第.中学$", Me.OtherSchoolName);
        Assert.Contains("我从旧学校毕业了", User.Records);
        Assert.Contains("我开始上高中了", User.Records);
    }

    /// <summary>When the roll says no, the parents' average relationship must pass 80 (integer average).</summary>
    [Theory]
    [InlineData(85, 76, false)]
    [InlineData(86, 76, true)]
    public void ParentsRefusingTheRollPayOnlyAboveAnAverage80(int father, int mother, bool pay)
    {
        // The rows sit on the edge of the integer average: (85 + 76) / 2 = 80 is refused, and (86
        // + 76) / 2 = 81 pays. SequenceRoll(below: false) first makes the roll itself say no.
        var collection = Singleton<PersonCollection>.Instance;
        collection.FindPerson(Me.Father).Relationship = father;
        collection.FindPerson(Me.Mother).Relationship = mother;
        User.Score = 40;
        Status.Instance().Occupation.EducationPanel.ShowDialog(Database.Instance.GetDatabase<UniversityDatabase>().GetUniversity(1));
        SequenceRoll(below: false);
        TestGame.Click("希望父母出钱");

        Assert.Equal(pay, Me.LifeStatus == LifeStatus.Student);
        if (!pay)
        {
            Assert.Contains("你的父母拒绝帮你支付上学的费用", TestGame.Screen());
            TestGame.Click("继续");
            // After a refusal the parents' option is gone and the scholarship option remains.
            Assert.DoesNotContain("希望父母出钱", TestGame.Screen());
            Assert.Contains("申请奖学金", TestGame.Screen());
        }
    }

    [Theory]
    [InlineData(2, 69, false)]
    [InlineData(2, 70, true)]
    [InlineData(1, 0, true)]
    public void ScholarshipFollowsTheUniversitysCondition(int university, int iq, bool granted)
    {
        // University 2 refuses IQ 69 and accepts 70; university 1 grants a scholarship even at IQ
        // 0.
        Me.Iq = iq;
        Status.Instance().Occupation.EducationPanel.ShowDialog(Database.Instance.GetDatabase<UniversityDatabase>().GetUniversity(university));
        TestGame.Click("申请奖学金");

        Assert.Equal(granted, Me.University == university);
        Assert.Contains(granted ? "录取" : "你的奖学金申请没有被通过！", TestGame.Screen());
    }

    // Military

    [Fact]
    public void EnlistingStartsAtTheFirstRankWithItsPay()
    {
        Me.Age = 20;
        Me.Health = 90;
        Clicks("职业", "军队", "陆军");
        Assert.Contains("入伍薪水:¥30000", TestGame.Screen());
        TestGame.Click("申请");

        Assert.Contains("你成功加入了陆军 列兵", TestGame.Screen());
        // Rank 11 is the first rank, 列兵, with the 30000 pay that was shown before applying.
        Assert.Equal((LifeStatus.MilitaryService, 1, 11), (Me.LifeStatus, Me.Military, Me.MilitaryRank));
        Assert.Equal(30000, User.Incomes["陆军列兵"]);
        Assert.Equal("我成功加入了陆军 列兵", User.Records.Last());
        TestGame.Click("继续");
        Assert.StartsWith($"{Me.Name}\n¥0\n列兵\n", TestGame.Screen());
    }

    [Theory]
    [InlineData("陆军", 30, 90, 50)]
    [InlineData("海军", 20, 69, 50)]
    [InlineData("空军", 20, 90, 59)]
    public void EnlistingIsRefusedWhenAConditionFails(string branch, int age, int health, int iq)
    {
        (Me.Age, Me.Health, Me.Iq) = (age, health, iq);
        // Each row fails one condition while the others pass: age 30 for 陆军, health 69 for 海军, IQ
        // 59 for 空军.
        Clicks("职业", "军队", branch, "申请");

        Assert.Contains($"我的{branch}申请被拒绝", TestGame.Screen());
        Assert.Equal(LifeStatus.Infant, Me.LifeStatus);
        Assert.Null(Me.Military);
        Assert.Empty(User.Incomes);
        // A new life hides shown panels only, not this list under the hidden occupation panel.
        Clicks("继续", "关闭");
    }

    // Cars, Real estate

    [Fact]
    public void SellingACarCreditsItsPriceAndRefreshesTheList()
    {
        // Car 5, 鲸歌宝贝 at 60,000, is listed first, so car 1, 踏云小灵, shows as [2].
        Me.MyCars.AddRange(new[] { 5, 1 });
        TestGame.Click("汽车");
        Assert.Contains("[2] 踏云小灵", TestGame.Screen());
        TestGame.Click("鲸歌宝贝");
        Assert.Contains("价值：¥60,000\n类型：电动小车\n保养费：¥300", TestGame.Screen());
        TestGame.Click("出售");

        // Money was 0, so the whole price is credited, and only car 1 remains.
        Assert.Equal(60000, User.Money);
        Assert.Equal(new[] { 1 }, Me.MyCars);
        Assert.Equal("我卖掉了鲸歌宝贝，得到¥60,000", User.Records.Last());
        string list = TestGame.Screen();
        Assert.DoesNotContain("鲸歌宝贝", list);
        Assert.Contains("踏云小灵", list);
    }

    [Fact]
    public void AHomeBoughtForCashIsListedAndSoldAgain()
    {
        User.UpdateMoney(600000);
        Clicks("房产", "购买房产", "晨光地产");
        // The listed asking price is a multiple of 10000 in [600000, 900000), yet the dialog's
        // value and the cash charge are both 600000, which leaves 0.
        int asked = Number(TestGame.Screen(), "梧桐小区 1室 1厅 1卫 ¥");
        Assert.True(asked >= 600000 && asked < 900000 && asked % 10000 == 0);
        TestGame.Click("梧桐小区");
        Assert.Contains("价值：¥600,000", TestGame.Screen());
        TestGame.Click("现金支付");

        Assert.Contains("喜获新房梧桐小区", TestGame.Screen());
        Assert.Equal(0, User.Money);
        Assert.Equal(new[] { 1 }, Me.MyEstates);
        Assert.Equal("我买了一套梧桐小区", User.Records.Last());
        // Goes back through the dialog and the two lists to the owned homes.
        Clicks("继续", "关闭", "关闭");
        Assert.Contains("梧桐小区 1室 1厅 1卫", TestGame.Screen());
        Clicks("梧桐小区", "出售");
        Assert.Equal(600000, User.Money);
        Assert.Empty(Me.MyEstates);
        Assert.DoesNotContain("梧桐小区", TestGame.Screen());
    }

    [Fact]
    public void AHomeCostingMoreThanTheCashIsRefused()
    {
        // One short of the 600000 price, so nothing changes.
        User.UpdateMoney(599999);
        Clicks("房产", "购买房产", "晨光地产", "梧桐小区", "现金支付");

        Assert.Contains("你所拥有的钱不足以支付费用", TestGame.Screen());
        Assert.Equal(599999, User.Money);
        Assert.Empty(Me.MyEstates);
    }

    // Mind and body

    /// <summary>Paid every visit, gains on the first of the year only, refused below the fee (equal passes).</summary>
    [Theory]
    [InlineData("健身房", "去健身房", 21, true)]
    [InlineData("瑜伽馆", "练习瑜伽", 100, false)]
    public void GymAndYogaChargeEveryVisitAndGainOnceAYear(string place, string go, int fee, bool happier)
    {
        (Me.Health, Me.Happiness) = (50, 50);
        // Money for two visits. The first visit pays and gains, the second pays with no gain, and
        // the third, at 0, is refused. The gym costs 21 and yoga 100, and only the gym raises
        // happiness.
        User.UpdateMoney(2 * fee);
        MtRoll(roll => roll >= 0.6);
        Clicks("活动", "身心", place, go);
        Assert.Equal(fee, User.Money);
        Assert.InRange(Me.Health, 52, 54);
        Assert.Equal(happier, Me.Happiness > 50);
        Assert.InRange(Me.Happiness, 50, 54);
        var gained = (Me.Health, Me.Happiness);

        Clicks("继续", "活动", "身心", place, go);
        Assert.Equal(0, User.Money);
        Assert.Equal(gained, (Me.Health, Me.Happiness));
        // Both paid visits leave a record, the refused one does not.
        Assert.Equal(2, User.Records.Count(r => r.Contains(place == "健身房" ? "健身房锻炼" : "瑜伽")));

        Clicks("继续", "活动", "身心", place, go);
        Assert.Contains("钱不够\n你所拥有的钱不足以支付费用", TestGame.Screen());
        Assert.Equal(0, User.Money);
    }

    [Fact]
    public void LibraryAndCinemaAreFreeAndGainOnceAYear()
    {
        (Me.Iq, Me.Happiness) = (50, 50);
        // The library raises IQ by 2 to 4 on the first visit only, and the cinema raises happiness
        // by 15 to 29 once; neither costs money.
        MtRoll(roll => roll >= 0.5);
        Clicks("活动", "身心", "图书馆", "去图书馆");
        Assert.InRange(Me.Iq, 52, 54);
        int iq = Me.Iq;
        Clicks("继续", "活动", "身心", "图书馆", "去图书馆", "继续");
        Assert.Equal(iq, Me.Iq);

        Clicks("活动", "身心", "电影院");
        Assert.Contains("的电影正在热映", TestGame.Screen());
        TestGame.Click("去看看");
        Assert.Contains("电影真好看啊", TestGame.Screen());
        Assert.InRange(Me.Happiness, 65, 79);
        int happiness = Me.Happiness;
        Clicks("继续", "电影院", "去看看");
        Assert.Equal(happiness, Me.Happiness);
        Assert.Equal(0, User.Money);
    }

    // Doctors

    [Fact]
    public void TheDoctorChargesAdultsAndListsEachIllnessWithItsPrice()
    {
        // An adult pays the 50 fee first, so 100000 becomes 99950. The cold is then priced 100 to
        // 500 and cancer 200000 to 500000.
        Adult(100000);
        Me.Sicks.AddRange(new[] { "感冒", "癌症" });
        Clicks("活动", "医生", "看医生");
        Assert.Contains("咨询费：¥50", TestGame.Screen());
        ConsolePlayer.Click(1);

        string diagnosis = TestGame.Screen();
        Assert.Equal(99950, User.Money);
        int price = Number(diagnosis, "感冒:¥");
        Assert.InRange(price, 100, 500);
        Assert.InRange(Number(diagnosis, "癌症:¥"), 200000, 500000);
        // The cure roll, 0 to 99, must be under 95 for the cold; the MT roll is fixed at 0.4 or
        // above as well.
        UnityRoll(() => Random.Range(0, 100) < 95);
        MtRoll(roll => roll >= 0.4);
        Tap("感冒");

        Assert.Contains("治疗成功", TestGame.Screen());
        Assert.Equal(new[] { "癌症" }, Me.Sicks);
        Assert.Equal(99950 - price, User.Money);
    }

    /// <summary>The cure roll is 0–99 against the illness's percent: 94 cures a 95% cold, 95 does not.</summary>
    [Theory]
    [InlineData(94, true)]
    [InlineData(95, false)]
    public void TheCureRollMustBeBelowTheCureProbability(int roll, bool cured)
    {
        // At age 10 no fee is asked and money stays 0.
        Me.Age = 10;
        Me.Sicks.Add("感冒");
        Clicks("活动", "医生", "看医生");
        Assert.DoesNotContain("咨询费", TestGame.Screen());
        ConsolePlayer.Click(1);
        Assert.Contains("感冒\n", TestGame.Screen());
        UnityRoll(() => Random.Range(0, 100) == roll);
        MtRoll(value => value >= 0.4);
        Tap("感冒");

        Assert.Contains(cured ? "治疗成功" : "治疗失败", TestGame.Screen());
        Assert.Equal(!cured, Me.Sicks.Contains("感冒"));
        Assert.Equal(0, User.Money);
    }

    [Fact]
    public void AnAdultWithoutTheFeeIsNotSeen()
    {
        // 49 is one under the fee of 50. The fee dialog shows both, and the money stays.
        Adult(49);
        Clicks("活动", "医生", "看医生");
        ConsolePlayer.Click(1);

        Assert.Contains("的咨询费\n咨询费：¥50\n可用余额：¥49", TestGame.Screen());
        Assert.Equal(49, User.Money);
    }

    /// <summary>The potion costs 204 and kills below 80 of 100.</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheHealersPotionKillsFourTimesInFive(bool dies)
    {
        User.UpdateMoney(204);
        Clicks("活动", "医生", "找方士");
        string potion = Regex.Match(TestGame.Screen(), "方士给你提供了(.+)").Groups[1].Value;
        // dies picks a roll under 0.8 (death) or at least 0.8 (no effect); the 204 is spent either
        // way.
        MtRoll(roll => roll * 100 < 80 == dies);
        TestGame.Click("求取仙药");

        Assert.Equal(0, User.Money);
        Assert.Equal(dies, Me.LifeStatus == LifeStatus.Death);
        Assert.Contains(dies ? $"你因服下了{potion}去世了" : $"你吃下了{potion},但是并没有什么用", TestGame.Screen());
    }

    [Fact]
    public void TheHealerRefusesAChildWithoutMoney()
    {
        // 203 is one under the 204 price, so nothing is charged and the child lives.
        User.UpdateMoney(203);
        Clicks("活动", "医生", "找方士", "求取仙药");

        Assert.Contains("你所拥有的钱不足以支付治疗的费用", TestGame.Screen());
        Assert.Equal(203, User.Money);
        Assert.Equal(LifeStatus.Infant, Me.LifeStatus);
    }

    // Alternative therapy

    [Fact]
    public void FourTherapiesChargeTheirFeesAndGainOnlyOnceAYear()
    {
        (Me.Health, Me.Happiness) = (50, 50);
        // The four fees add up to 480, so money is 0 after one of each. Only the first therapy of
        // the year gains health and happiness, and a fifth therapy is refused.
        User.UpdateMoney(59 + 113 + 227 + 81);
        Clicks("活动", "理疗", "针灸");
        Assert.Contains("费用：¥59", TestGame.Screen());
        Clicks("参加理疗", "继续");
        Assert.InRange(Me.Health, 52, 54);
        Assert.InRange(Me.Happiness, 50, 55);
        var gained = (Me.Health, Me.Happiness);
        foreach (string therapy in new[] { "按摩", "足疗", "水疗" })
        {
            Clicks("活动", "理疗", therapy, "参加理疗");
            Assert.Contains("你去做了一下" + therapy, TestGame.Screen());
            TestGame.Click("继续");
        }

        Assert.Equal(0, User.Money);
        Assert.Equal(gained, (Me.Health, Me.Happiness));
        Clicks("活动", "理疗", "针灸", "参加理疗");
        Assert.Contains("你所拥有的钱不足以支付本次理疗的费用针灸", TestGame.Screen());
    }

    // Bar

    [Fact]
    public void TheBarOffersThreeBarsGivesJoyOnceAYearAndAddictionEveryVisit()
    {
        Me.Happiness = 50;
        Clicks("活动", "酒吧");
        // Collects every "[d] name" line: three distinct bars, all from the Clubs text list.
        var offered = Regex.Matches(TestGame.Screen(), @"^\[\d\] (.+)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();
        Assert.Equal(3, offered.Distinct().Count());
        Assert.Subset(Database.Instance.GetDatabase<TextDatabase>().Clubs.ToHashSet(), offered.ToHashSet());
        // Seed 3 gives the joy the game will draw, (int)(Random.value * 20), which is 0 to 19.
        // Reseeding to 3 makes the game's draw repeat it.
        Random.InitState(3);
        int joy = (int)(Random.value * 20);
        Random.InitState(3);
        MtRoll(roll => roll >= 0.5);
        Tap(offered[1]);

        Assert.Contains($"你到了{offered[1]}酒吧", TestGame.Screen());
        Assert.Equal(50 + joy, Me.Happiness);
        Clicks("继续", "活动", "酒吧");
        ConsolePlayer.Click(1);
        Assert.Equal(50 + joy, Me.Happiness);
        // The second visit adds no joy but raises the alcohol count to 2.
        Assert.Equal(2, User.YearData.AddictionProbabilityDictionary["酒瘾"]);
    }

    // Super brain

    private static void EnterQuiz()
    {
        // Approval needs an MT roll under 0.5, and the two 确定 clicks pay the 2000 fee and start
        // the quiz.
        MtRoll(roll => roll < 0.5);
        Clicks("活动", "超级大脑", "确定", "确定");
    }

    [Fact]
    public void SuperBrainQuitAfterFiveRightPaysTheFirstPrize()
    {
        // The 2000 pays the fee; five right answers and then quitting pay 4000, and the count of
        // right answers goes back to 0.
        User.UpdateMoney(2000);
        EnterQuiz();
        for (int i = 0; i < 5; i++)
        {
            Answer(true);
        }
        // The record comes after the fifth right answer and counts all five.
        Assert.Contains("您当前答对题数：5", TestGame.Screen());
        TestGame.Click("还是算了吧");

        Assert.Contains("恭喜获得¥4,000", TestGame.Screen());
        Assert.Equal(4000, User.Money);
        Assert.Equal(0, User.RightNumber);
        Assert.Equal("参加超级大脑活动，获得了¥4,000", User.Records.Last());
    }

    [Fact]
    public void SuperBrainFifteenRightPayTheTopPrizeAndAWrongAnswerNothing()
    {
        // After the 2000 fee, 2000 remain. The loop answers right, and continues at each prompt,
        // until the game ends with the top prize.
        User.UpdateMoney(4000);
        EnterQuiz();
        Assert.Equal(2000, User.Money);
        while (!TestGame.Screen().Contains("游戏结束"))
        {
            if (TestGame.Screen().Contains("请问是否继续"))
            {
                TestGame.Click("继续");
            }
            Answer(true);
        }
        Assert.Contains("恭喜获得最高大奖¥65,536,000", TestGame.Screen());
        Assert.Equal(2000 + 65536000, User.Money);

        TestGame.Click("继续");
        // A new year allows another approval. 2000 + 65536000, less the fee, leaves 65536000,
        // which a wrong second answer does not change.
        User.YearData.Reset(Me);
        EnterQuiz();
        Answer(true);
        Answer(false);
        Assert.Contains("回答错误，无法获得奖金", TestGame.Screen());
        Assert.Equal(65536000, User.Money);
        Assert.Equal(0, User.RightNumber);
        Assert.Equal("答题失败了，没有获得奖金", User.Records.Last());
    }

    /// <summary>One approval roll a year, passing below 0.5; the fee needs 2000.</summary>
    [Fact]
    public void SuperBrainApprovesOnceAYearOnTheCoinAndNeedsTheFee()
    {
        // Approval is rolled once a year, so a refused first roll holds even when the second roll
        // would pass, until YearData.Reset. After that, 1999 is one short of the 2000 fee.
        User.UpdateMoney(1999);
        MtRoll(roll => roll >= 0.5);
        Clicks("活动", "超级大脑");
        Assert.Contains("您未通过审批", TestGame.Screen());
        MtRoll(roll => roll < 0.5);
        Clicks("继续", "超级大脑");
        Assert.Contains("您未通过审批", TestGame.Screen());

        User.YearData.Reset(Me);
        MtRoll(roll => roll < 0.5);
        Clicks("继续", "超级大脑");
        Assert.Contains("入场费：¥2,000", TestGame.Screen());
        TestGame.Click("确定");
        Assert.Contains("你所拥有的钱不足以支付费用", TestGame.Screen());
        Assert.Equal(1999, User.Money);
    }

    // Profile

    [Fact]
    public void ProfileShowsTheCardAndBarsInTheirColourBands()
    {
        Adult(1234);
        (Me.Happiness, Me.Health, Me.Iq, Me.Looks, Me.Eq, Me.Moral) = (10, 11, 30, 31, 100, 31);
        // Refreshes the shown stats; happiness 10 draws one mark of ten, [#---------].
        User.UpdateAllProperty();
        Assert.Contains($"{Me.Name}\n¥1,234\n婴儿\n", TestGame.Screen());
        TestGame.Click("个人资料");
        string profile = TestGame.Screen();
        Assert.Contains($"姓名：{Me.Name}\n", profile);
        Assert.Contains("年龄：20岁\n", profile);
        Assert.Contains("快乐\n[#---------]", profile);

        // The colour of the fill Image at Dialog/<name>/Frame/Image in the profile panel.
        Color Bar(string name) => GameCanvas.Instance().ProfilePanel.Find("Dialog/" + name + "/Frame/Image").GetComponent<Image>().color;
        Color orange = new Color32(253, 127, 4, 255);
        // The values sit around band edges: 10 expects dark red, and 11 and 30 expect orange.
        // Looks and Moral, both 31, expect different colours, and EQ 100 expects its own.
        Assert.Equal((Color)new Color32(180, 29, 0, 255), Bar("Happiness"));
        Assert.Equal(orange, Bar("Health"));
        Assert.Equal(orange, Bar("IQ"));
        Assert.Equal((Color)new Color32(3, 189, 91, 255), Bar("Looks"));
        Assert.Equal((Color)new Color32(255, 132, 0, 255), Bar("EQ"));
        Assert.Equal(orange, Bar("Moral"));
    }

    [Fact]
    public void SterilizationAndItsReversalChargeTheirPricesAndRestoreTheChance()
    {
        Me.Gender = Gender.Male;
        Me.PregnancyProbability = 40;
        User.UpdateMoney(5000);
        Clicks("个人资料", "结扎手术");
        // Sterilization costs 500 to 999, sets the chance to 0 and sets the flag.
        int price = Number(TestGame.Screen(), "花费：¥");
        Assert.InRange(price, 500, 999);
        TestGame.Click("进行手术");
        Assert.Equal((5000 - price, 0, true), (User.Money, Me.PregnancyProbability, User.isActionLigation));
        Assert.Equal("结扎手术进行的很成功", User.Records.Last());
        // No try of the data's 努力造人 conceives after 结扎, even on the lowest roll.
        var lover = new Person(Gender.Female, 30, null, null);
        Me.Lover = lover.InstanceID;
        // The first child of the 孩子 tree in the Forest data. Its effects are invoked directly with
        // null, without the event screen.
        var tryForABaby = Resources.Load<ForestData>("Events/Forest").Trees.First(t => t.Title == "孩子").Children[0];
        // The first try's roll is 0, the lowest possible.
        UnityRoll(() => Random.Range(0, 100) == 0);
        for (int i = 0; i < 2; i++)
        {
            tryForABaby.Effects.ForEach(effect => effect.Invoke(null));
            TestGame.Click("继续");
        }
        Assert.DoesNotContain(User.Records, record => record.Contains("怀了我的孩子"));

        TestGame.Click("结扎手术");
        Assert.Contains("确定进行解除结扎手术吗？", TestGame.Screen());
        // The reversal costs 1000 to 2999 and restores the chance of 40.
        int reversal = Number(TestGame.Screen(), "花费：¥");
        Assert.InRange(reversal, 1000, 2999);
        TestGame.Click("进行手术");
        Assert.Equal((5000 - price - reversal, 40, false), (User.Money, Me.PregnancyProbability, User.isActionLigation));

        // Empties the money; the refused operation leaves the flag off.
        User.UpdateMoney((int)-User.Money);
        Clicks("结扎手术", "进行手术");
        Assert.Contains("你所拥有的钱不足以支付费用", TestGame.Screen());
        Assert.False(User.isActionLigation);

        // Before it, a try conceives when the roll is below the chance of 40.
        UnityRoll(() => Random.Range(0, 100) == 40);
        // A roll of 40 does not conceive against a chance of 40, while 39 does, so the roll must
        // be below the chance.
        tryForABaby.Effects.ForEach(effect => effect.Invoke(null));
        Assert.DoesNotContain("怀了我的孩子", User.Records.Last());
        UnityRoll(() => Random.Range(0, 100) == 39);
        tryForABaby.Effects.ForEach(effect => effect.Invoke(null));
        Assert.Equal($"{lover.Name}怀了我的孩子", User.Records.Last());
    }
}
