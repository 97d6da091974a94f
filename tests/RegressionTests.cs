/*
 * Checks game results as a player sees them, each test starting from a fresh life. It covers a
 * relative's death message with the age, the salary list after a new job or enlisting, a small
 * child's tombstone and the death panel shown twice. Clicks go through TestGame, and what the
 * console shows or UserInfo holds is compared with the expected text.
 */
using System.Linq;
using MyLife;
using UnityEngine;
using Xunit;

/// <summary>Results that once came out wrong, each seen as a player sees it.</summary>
public class RegressionTests
{
    private static UserInfo User => UserInfo.Instance;
    private static Person Me => UserInfo.Instance.Me;

    public RegressionTests()
    {
        // xUnit builds a new instance for every test, so each test begins a new life in the one
        // loaded game.
        TestGame.FreshLife();
    }

    [Fact]
    public void RelativesDeathForAReasonShowsTheirAge()
    {
        var father = Singleton<PersonCollection>.Instance.FindPerson(Me.Father);
        father.Dead("车祸");

        Assert.Contains(Utility.Text.Format("你的父亲因车祸去世了，享年{0}岁", father.Age), TestGame.Screen());
    }

    [Fact]
    public void ANewJobOrEnlistingRemovesTheOldSalary()
    {
        Me.Age = 20;
        Me.Health = 90;
        // Called again after FreshLife so the enlisting case starts from the same one-entry salary
        // list as the job case.
        void HoldOldJob()
        {
            User.Incomes.Clear();
            Me.Job = 102;
            Me.Company = "青禾科技";
            User.AppendIncome("青禾科技测试员", 80000);
        }

        HoldOldJob();
        var job = Singleton<Database>.Instance.GetDatabase<CompanyDatabase>().GetJob(501);
        MonoSingleton<Status>.Instance().Occupation.JobPanel.ShowDialog(job, "云梯物流", 60000);
        TestGame.Click("申请职位");
        // The old entry must be replaced, not joined: the incomes hold only the new company plus
        // title.
        Assert.Equal(new[] { "云梯物流快递员" }, User.Incomes.Keys.ToArray());

        TestGame.FreshLife();
        Me.Age = 20;
        Me.Health = 90;
        HoldOldJob();
        var army = Singleton<Database>.Instance.GetDatabase<MilitaryDatabase>().GetMilitary(1);
        Object.FindObjectOfType<MilitaryPanel>(true).ShowDialog(army);
        TestGame.Click("申请");
        Assert.Equal(new[] { "陆军列兵" }, User.Incomes.Keys.ToArray());

        // A job taken while serving ends the service's pay.
        TestGame.Click("继续");
        MonoSingleton<Status>.Instance().Occupation.JobPanel.ShowDialog(job, "云梯物流", 60000);
        TestGame.Click("申请职位");
        Assert.Equal(new[] { "云梯物流快递员" }, User.Incomes.Keys.ToArray());
    }

    [Fact]
    public void ASmallChildsTombstoneNamesNoSchool()
    {
        Me.Age = 3;

        Assert.Equal(string.Empty, Dialog.Instance().GenerateTombInfo(Me, "意外").Education);
    }

    [Fact]
    public void APastTombShowsItsOwnPrisonLineAndDeathDate()
    {
        var deathPanel = GameCanvas.Instance().DeathPanel;
        // Two tombs are shown one after the other on the same panel, and the second must carry its
        // own prison line and date, not the first's.
        deathPanel.ShowDiedPanel(new TombInfo { Name = "甲", DeadTime = "死亡时间：1990年1月2日" }, true);
        string first = TestGame.Screen();
        Assert.Contains("死亡时间：1990年1月2日", first);
        Assert.DoesNotContain("曾获刑期", first);

        deathPanel.ShowDiedPanel(new TombInfo { Name = "乙", DeadTime = "死亡时间：2001年3月4日", Prisons = 3 }, true);
        string second = TestGame.Screen();
        Assert.Contains("曾获刑期：3年", second);
        Assert.Contains("死亡时间：2001年3月4日", second);
    }
}
