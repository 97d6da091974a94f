/*
 * Plays out relationships, family, prison and loans through the calls the game's events and panels
 * make, then checks the counters, records and screen text left in UserInfo. Most tests start from
 * Date, which accepts an incoming courtship so the player has a lover, and chain further Influence
 * steps on it. The loan tests reach the property and education panels by label clicks and check
 * the BankAccount loans these produce.
 */
using System.Linq;
using MyLife;
using UnityEngine;
using Xunit;

public class RelationshipTests
{
    private static UserInfo User => UserInfo.Instance;
    private static Person Me => UserInfo.Instance.Me;

    public RelationshipTests()
    {
        TestGame.FreshLife();
    }

    /// <summary>
    /// Looks a person up by an id stored on another person, such as Me.Father or Me.Lover.
    /// </summary>
    private static Person Find(int? id) => Singleton<PersonCollection>.Instance.FindPerson(id);

    /// <summary>Someone of the other gender asks the player out and the player accepts.</summary>
    private static Person Date()
    {
        // The asker always has the gender opposite the player's, and the new lover is read back
        // from Me.Lover after the accept click.
        Influence.ShowPayCourtToSomeoneDialog(PayCourtTo.Passive, Me.Gender == Gender.Male ? Gender.Female : Gender.Male,
            25, "邂逅", "有人向你表白");
        TestGame.Click("接受");
        return Find(Me.Lover);
    }

    [Fact]
    public void AcceptedDateMakesALoverWhoseMoneyTheWidowInherits()
    {
        var lover = Date();

        Assert.NotNull(lover);
        Assert.Equal(lover.Gender == Gender.Female ? "女朋友" : "男朋友", lover.Appellation);
        // One accepted date counts 1 in Lovers and Sweeters and 0 in HookTimes; the hook-up test
        // expects (0, 1, 1) instead.
        Assert.Equal((1, 1, 0), (User.Lovers, User.Sweeters, User.HookTimes));
        Assert.Equal($"我和{lover.Name}在一起了", User.Records.Last());

        // A dead spouse leaves money and is no longer a lover to the events.
        Influence.ProposeMarriage();
        Influence.GetMarried();
        Assert.InRange(lover.Money, 10000, 200000);
        lover.Dead("车祸");
        TestGame.Click("参加葬礼");
        // The funeral hands over the whole of the spouse's money, which GetMarried left in the
        // checked range.
        Assert.Equal(lover.Money, User.Money);
        Assert.False(new Condition(Me).HasLover());

        // A new lover after the death ends nothing with the dead.
        TestGame.Click("继续");
        var next = Date();
        Assert.NotEqual(lover, next);
        // No break-up record may appear, since the dead lover is not ended again when the next one
        // arrives.
        Assert.DoesNotContain(User.Records, r => r.Contains("分手"));
        Assert.Equal($"我和{next.Name}在一起了", User.Records.Last());
    }

    [Fact]
    public void HookUpIsCountedWithoutALover()
    {
        // The two Result arguments are what the answers lead to: here the click on 约 gives Accept,
        // and in the second call the same click gives Refuse.
        Influence.ShowHookUpSomeoneDialog(Gender.Female, new Vector2Int(20, 30), Result.Accept, Result.Refuse, "酒吧", "有人约你");
        TestGame.Click("约");

        Assert.Null(Me.Lover);
        Assert.Equal((0, 1, 1), (User.Lovers, User.Sweeters, User.HookTimes));
        Assert.Contains("度过了一夜", User.Records.Last());

        // Each answer leads to the result the event gives it.
        Influence.ShowHookUpSomeoneDialog(Gender.Female, new Vector2Int(20, 30), Result.Refuse, Result.Accept, "酒吧", "有人约你");
        TestGame.Click("约");
        // A refused hook-up leaves HookTimes at 1 from the first night.
        Assert.Equal(1, User.HookTimes);
        Assert.Contains("我没有和", User.Records.Last());
    }

    [Fact]
    public void AccompanyingRaisesTheRelationshipOnceAYear()
    {
        var father = Find(Me.Father);
        father.Relationship = 50;
        TestGame.Click("人际关系");
        Assert.Contains("关系：50", TestGame.Screen());

        // Each visit adds 10 to the relationship: 50 becomes 60, and 70 after the yearly reset.
        TestGame.Click("陪伴父亲");
        Assert.Equal(60, father.Relationship);
        Assert.Contains("关系：60", TestGame.Screen());
        Assert.Equal($"我陪伴了我的父亲{father.Name}", User.Records.Last());

        // A second visit in the same year changes nothing and shows a notice that the continue
        // click closes.
        TestGame.Click("陪伴父亲");
        Assert.Equal(60, father.Relationship);
        Assert.Contains("今年你已经陪伴过", TestGame.Screen());
        TestGame.Click("继续");

        // Resetting YearData clears the once-a-year mark without running a whole year.
        User.YearData.Reset(Me);
        TestGame.Click("陪伴父亲");
        Assert.Equal(70, father.Relationship);
    }

    [Fact]
    public void PregnancyEndsInANamedChildOfBothParents()
    {
        var lover = Date();
        // A probability of 100 makes the pregnancy certain, so the naming dialog follows.
        Me.PregnancyProbability = 100;
        Influence.Pregnant(Bool.True);
        TestGame.Click("迎接新生命");
        // The typed name fills the naming dialog's input before its confirm button is clicked.
        ConsolePlayer.Type("小宝");
        TestGame.Click("决定好了");

        var child = Find(Assert.Single(Me.Children));
        Assert.Equal("小宝", child.FirstName);
        // The player may be either gender: a female player is the mother and the lover the father,
        // otherwise the other way round.
        var mother = Me.Gender == Gender.Female ? Me : lover;
        Assert.Equal((mother == Me ? lover : Me).InstanceID, child.Father);
        Assert.Equal(mother.InstanceID, child.Mother);
        Assert.Equal(1, User.Childrens);
        Assert.Contains("取名" + child.Name, User.Records.Last());
    }

    [Theory]
    [InlineData(null, "BreakUp", "分手了")]
    [InlineData("ProposeMarriage", "CancelEngagement", "取消了婚约")]
    [InlineData("GetMarried", "Divorce", "离婚了")]
    public void EndingARelationshipDropsTheLover(string before, string effect, string record)
    {
        var lover = Date();
        // A null first step is skipped, so BreakUp runs straight on the date; the other cases get
        // engaged or married first, then end it.
        foreach (string name in new[] { before, effect }.Where(n => n != null))
        {
            // Each step is a public static parameterless method of Influence, found by name and
            // invoked with no target.
            typeof(Influence).GetMethod(name).Invoke(null, null);
        }

        Assert.Null(Me.Lover);
        Assert.Equal($"我和{lover.Name}{record}", User.Records.Last());
    }

    [Fact]
    public void PrisonTakesTheJobAndAnEscapeFreesThePlayer()
    {
        var companies = Database.Instance.GetDatabase<CompanyDatabase>();
        // The first company's first job and first name make an employed player with one salary
        // entry.
        var job = companies.Companys[0].Jobs[0];
        Me.Job = job.InstanceID;
        Me.Company = companies.Companys[0].CompanysName[0];
        User.AppendIncome(Me.Company + job.Name, 5000);
        Status.Instance().SwitchLifeStatues(LifeStatus.Employed);

        // A sentence of 3 sets both the remaining years and the lifetime total to 3 and clears the
        // job and its income.
        Influence.GoToPrison(3, "抢劫");
        Assert.Equal((LifeStatus.Prison, 3, 3), (Me.LifeStatus, User.PrisinYears, User.AllPrisonYears));
        Assert.Empty(User.Incomes);
        Assert.Null(Me.Job);
        Assert.Equal("我因抢劫被判入狱3年", User.Records.Last());

        Influence.EscapePirsonSuccess();
        Assert.Equal(LifeStatus.Unemployed, Me.LifeStatus);
        Assert.True(User.isEscape);

        // Caught again: the rest of the sentence, counted once in the total.
        Influence.EnterPirson();
        // Re-entering keeps 3 remaining without adding 3 again to the total, and the escape flag
        // goes back to false.
        Assert.Equal((LifeStatus.Prison, 3, 3, false), (Me.LifeStatus, User.PrisinYears, User.AllPrisonYears, User.isEscape));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void HomeLoanIsApprovedOnlyWhenTwentyYearsOfIncomeCoverIt(bool enough)
    {
        var developer = Database.Instance.GetDatabase<RealEstateDatabase>().RealEstateDeveloperses[0];
        var estate = developer.RealEstates[0];
        int amount = estate.PriceRange.x;
        // (amount + 19) / 20 is the smallest yearly income whose 20 years reach the price: for
        // 100001 it gives 5001, and 20 × 5001 covers it; one less, 5000, gives 100000 and the loan
        // is refused.
        User.AppendIncome("工资", (amount + 19) / 20 - (enough ? 0 : 1));
        long money = User.Money;

        foreach (string label in new[] { "房产", "购买房产", developer.Name, estate.Name })
        {
            TestGame.Click(label);
        }
        TestGame.Click("申请贷款");

        // Money is unchanged either way, since an approved purchase is paid wholly by the loan.
        Assert.Equal(money, User.Money);
        if (enough)
        {
            Assert.Contains(estate.InstanceID, Me.MyEstates);
            var loan = Assert.Single(Me.BankAccount.Loans);
            // The loan is named after the estate, owes the full price and takes that same ceiling
            // of a twentieth each year.
            Assert.Equal((estate.Name, amount, (amount + 19) / 20), (loan.Name, loan.Remaining, loan.Installment));
        }
        else
        {
            Assert.Empty(Me.MyEstates);
            Assert.Empty(Me.BankAccount.Loans);
            Assert.Contains("贷款失败", TestGame.Screen());
            Assert.Contains("年收入", TestGame.Screen());
        }
    }

    [Fact]
    public void StudentLoanCoversTheWholeCourseOfThePickedMajor()
    {
        var university = Database.Instance.GetDatabase<UniversityDatabase>().Universities[0];
        // Exactly the required score is enough to be admitted.
        User.Score = university.RequiredScore;
        // A soldier's pay entry that starting university must clear, as the empty income list
        // shows at the end.
        User.AppendIncome("陆军列兵", 30000);
        foreach (string label in new[] { "职业", "教育", university.Name })
        {
            TestGame.Click(label);
        }
        // The second entry of the pick list is chosen, which is Majors[1].
        ConsolePlayer.Pick(2);
        TestGame.Click("申请助学贷款");

        var loan = Assert.Single(Me.BankAccount.Loans);
        // The loan owes the yearly tuition times the course's years, for example 4 years at 5000
        // come to 20000.
        Assert.Equal(university.AnnualTuition * university.Years, loan.Remaining);
        Assert.Equal(university.Name + university.Majors[1] + "助学贷款", loan.Name);
        Assert.Equal(university.Majors[1], User.Majorname);
        Assert.Equal(LifeStatus.Student, Me.LifeStatus);
        Assert.Empty(User.Incomes);
    }

    [Fact]
    public void InstallmentsStopOnceTheLoanIsPaid()
    {
        // A loan of 30 whose fourteen payments leave 2, so each installment here is 2.
        Me.BankAccount.UnconditionalLoan("测试贷款", 30, Me);
        long money = User.Money;

        for (int year = 1; year <= 14; year++)
        {
            Me.BankAccount.PayInstallments();
        }
        Assert.Equal(2, Assert.Single(Me.BankAccount.Loans).Remaining);
        Me.BankAccount.PayInstallments();
        // The fifteenth payment clears it; the sixteenth finds no loan, and the money check shows
        // exactly 30 was paid in all.
        Me.BankAccount.PayInstallments();

        Assert.Empty(Me.BankAccount.Loans);
        Assert.Equal(money - 30, User.Money);
        Assert.Equal("我还清了测试贷款", User.Records.Last());
    }
}
