/*
 * Plays whole lives through the test game's buttons and checks what the screen, the saved files
 * and the shared singletons hold afterwards. Each test starts from TestGame.FreshLife. A restart
 * is imitated by adding a second GameCanvas, which loads the save in Awake. Ad and share calls are
 * caught by redirecting Console.Error through Logged. Stats, money and inheritance are driven
 * through UserInfo's update methods and Person.Dead.
 */
using System;
using System.IO;
using System.Linq;
using MyLife;
using UnityEngine;
using Xunit;

/// <summary>A life from its buttons: birth, saving, death, tombstones, the next life and settings.</summary>
public class LifeTests
{
    private static Person Find(int? id)
    {
        return Singleton<PersonCollection>.Instance.FindPerson(id);
    }

    /// <summary>Runs the clicks and returns what the ad and share stand-ins logged meanwhile.</summary>
    private static string Logged(Action clicks)
    {
        // Console.Error is swapped for a buffer and restored in finally, so a click that throws
        // still leaves the real stream in place.
        var log = new StringWriter();
        var error = Console.Error;
        Console.SetError(log);
        try
        {
            clicks();
        }
        finally
        {
            Console.SetError(error);
        }
        return log.ToString();
    }

    [Fact]
    public void NewLifeShowsNameMoneyAndParents()
    {
        TestGame.FreshLife();
        var me = UserInfo.Instance.Me;
        var father = Find(me.Father);
        var mother = Find(me.Mother);
        string screen = TestGame.Screen();
        // A new life's card starts with the name, a balance of ¥0 and the infant status.
        Assert.StartsWith(me.Name + "\n¥0\n婴儿", screen);
        Assert.Contains($"我的父亲{father.Name}，{father.Age}岁", screen);
        Assert.Contains($"我的母亲{mother.Name}，{mother.Age}岁", screen);
        // The child takes the father's last name.
        Assert.Equal(father.LastName, me.LastName);
        Assert.Equal("父亲", father.Appellation);
        Assert.Equal(LifeStatus.Infant, me.LifeStatus);
    }

    [Fact]
    public void ExitSavesAndTheNextStartContinuesTheLife()
    {
        TestGame.FreshLife();
        var before = UserInfo.Instance;
        before.UpdateMoney(-250);
        TestGame.Click("设置");
        // Leaving through settings writes the save that the restart below reads.
        TestGame.Click("退出游戏");

        // A second GameCanvas reads the save in Awake as a restarted game would.
        var restart = new GameObject("Restart").AddComponent<GameCanvas>();
        var after = UserInfo.Instance;
        // The restart object is destroyed at once; its Awake has already replaced UserInfo.
        UnityEngine.Object.Destroy(restart.gameObject);
        Assert.NotSame(before, after);
        Assert.Equal(before.Me.Name, after.Me.Name);
        Assert.Equal(-250, after.Money);
        Assert.Equal(before.Records, after.Records);
        Assert.Same(after.Me, Find(after.Me.InstanceID));
        // A new life holds only the player and both parents, and all three come back from the
        // save.
        Assert.Equal(3, Singleton<PersonCollection>.Instance.Persons.Count);
        Assert.Equal("母亲", Find(after.Me.Mother).Appellation);

        // The end of the console player's input quits and saves too; the card shows the saved choice.
        after.Me.Age = 20;
        after.Me.Sexuality = Sexuality.Bisexual;
        ConsolePlayer.Run(new StringReader(""), TextWriter.Null);
        restart = new GameObject("Restart").AddComponent<GameCanvas>();
        UnityEngine.Object.Destroy(restart.gameObject);
        Assert.Equal(20, UserInfo.Instance.Me.Age);
        // The card is refreshed from the loaded person before the profile is opened.
        UserInfo.Instance.UpdateAllProperty();
        TestGame.Click("关闭");
        TestGame.Click("个人资料");
        Assert.Contains("性取向：双性恋", TestGame.Screen());
    }

    [Fact]
    public void EndingALifeShowsTheTombstoneAndTheNextLifeBeginsFromIt()
    {
        TestGame.FreshLife();
        var old = UserInfo.Instance.Me;
        int reborn = Singleton<PlayerGuid>.Instance.RebornCount;
        TestGame.Click("活动");
        // The first click opens the confirmation and the second one confirms it.
        TestGame.Click("结束这一生");
        TestGame.Click("结束这一生");
        // An infant who ends the life dies at 0 by suicide.
        Assert.Contains("你因自杀去世了，享年0岁", TestGame.Screen());
        TestGame.Click("确定");
        Assert.Contains("请输入存档名", TestGame.Screen());
        // Declining the upload prompt goes straight to the tombstone.
        TestGame.Click("取消");
        string tomb = TestGame.Screen();
        Assert.StartsWith("墓碑", tomb);
        Assert.Contains(old.Name, tomb);
        Assert.Equal(LifeStatus.Death, old.LifeStatus);
        // While the tombstone shows, TemInfo holds text; the next life clears it.
        Assert.False(string.IsNullOrEmpty(UserInfo.Instance.TemInfo));

        TestGame.Click("再来一生");
        Assert.NotSame(old, UserInfo.Instance.Me);
        // Each new life adds one to RebornCount.
        Assert.Equal(reborn + 1, Singleton<PlayerGuid>.Instance.RebornCount);
        Assert.Contains("新的人生开始了", TestGame.Screen());
        Assert.Null(UserInfo.Instance.TemInfo);
    }

    [Fact]
    public void TombstonesPanelListsThePastLifeAndOpensItsHistory()
    {
        TestGame.FreshLife();
        var me = UserInfo.Instance.Me;
        me.Age = 33;
        // Dying at 33 of sickness writes a tomb file for this life before a new one begins.
        me.Dead("疾病");
        TestGame.Click("确定");
        TestGame.Click("取消");
        TestGame.Click("关闭");
        TestGame.FreshLife();
        TestGame.Click("墓地");
        string tombs = TestGame.Screen();
        // The list shows the index, name and age of the earlier life.
        Assert.Contains($"[1] {me.Name} 33岁", tombs);
        TestGame.Click(me.Name);
        // A past life's tomb offers no 再来一生 to the living player.
        Assert.DoesNotContain("再来一生", TestGame.Screen());
        TestGame.Click("生平");
        Assert.Contains("我的名字叫" + me.Name, TestGame.Screen());
        TestGame.Click("收起");
        Assert.DoesNotContain("我的名字叫", TestGame.Screen());

        var file = LocalSave.LoadAllTombFile().First();
        // A tomb file name joins the name, the age and a time part ending in 秒.json with '&'.
        string[] parts = file.Name.Split('&');
        Assert.Equal(3, parts.Length);
        Assert.Equal(me.Name, parts[0]);
        Assert.Equal("33", parts[1]);
        Assert.EndsWith("秒.json", parts[2]);
        Assert.Contains(me.Name + "因疾病去世", ((TombInfo)LocalSave.LoadTombInfo(file.Name)).Family);
    }

    [Fact]
    public void SettingsStartANewLifeAndTheFourthRebirthPlaysTheRewardVideo()
    {
        TestGame.FreshLife();
        var old = UserInfo.Instance.Me;
        // Starting from 3, the settings path brings the count to 4 without playing the reward
        // video.
        Singleton<PlayerGuid>.Instance.RebornCount = 3;
        string log = Logged(() =>
        {
            TestGame.Click("设置");
            TestGame.Click("开始新人生");
            TestGame.Click("确定");
        });
        Assert.NotSame(old, UserInfo.Instance.Me);
        Assert.Equal(4, Singleton<PlayerGuid>.Instance.RebornCount);
        Assert.DoesNotContain("ShowRewardVideo", log);
        TestGame.Click("继续");
        // Starting another life with the count at 4 logs the reward video.
        log = Logged(() => EndMyLife.Instance().NewLifeStart());
        Assert.Contains("ShowRewardVideo", log);
    }

    [Fact]
    public void SettingsMuteLogAndShare()
    {
        TestGame.FreshLife();
        TestGame.Click("设置");
        TestGame.Click("静音");
        // Muting pauses all audio and relabels the button.
        Assert.True(AudioListener.pause);
        Assert.Contains("取消静音", TestGame.Screen());
        GameCanvas.Instance().Save();
        // The mute flag is kept in PlayerGuid.json under the persistent data path.
        string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerGuid.json"));
        Assert.Contains("\"IsMute\":true", saved);
        TestGame.Click("取消静音");
        Assert.False(Singleton<PlayerGuid>.Instance.IsMute);

        bool logging = Debug.unityLogger.logEnabled;
        TestGame.Click("日志");
        Assert.NotEqual(logging, Debug.unityLogger.logEnabled);
        // A second click restores logging for the tests that follow.
        TestGame.Click("日志");
        Assert.Contains("Share: WEIXIN_CIRCLE", Logged(() => TestGame.Click("分享")));
    }

    [Fact]
    public void StatsStayWithin0To100AndMoneyMayGoNegative()
    {
        TestGame.FreshLife();
        var user = UserInfo.Instance;
        // Stats clamp at 100 and at 0, while money has no floor.
        user.UpdateHappiness(500);
        user.UpdateHealth(-500);
        user.UpdateMoral(-1);
        Assert.Equal(100, user.Me.Happiness);
        Assert.Equal(0, user.Me.Health);
        Assert.InRange(user.Me.Moral, 0, 100);
        user.UpdateMoney(-10);
        Assert.Equal(-10, user.Money);
        Assert.Contains("¥-10", TestGame.Screen());
    }

    [Fact]
    public void InheritanceIsPaidOnlyWhenBothParentsAreDeadAndOnce()
    {
        TestGame.FreshLife();
        var user = UserInfo.Instance;
        var father = Find(user.Me.Father);
        var mother = Find(user.Me.Mother);
        // The inheritance is the parents' combined money, read before either parent dies.
        int estate = father.Money + mother.Money;
        father.Dead("车祸");
        Assert.Contains("你的父亲因车祸去世了", TestGame.Screen());
        TestGame.Click("参加葬礼");
        // A single dead parent pays nothing.
        Assert.Equal(0, user.Money);
        mother.Dead("疾病");
        TestGame.Click("参加葬礼");
        Assert.Equal(estate, user.Money);
        Assert.Contains("继承遗产", TestGame.Screen());

        // Both dying in one year: the second funeral pays nothing more.
        TestGame.FreshLife();
        father = Find(user.Me.Father);
        mother = Find(user.Me.Mother);
        estate = father.Money + mother.Money;
        father.Dead("车祸");
        mother.Dead("疾病");
        TestGame.Click("参加葬礼");
        TestGame.Click("参加葬礼");
        // Two funerals in one year pay the estate once and add a single inheritance record.
        Assert.Equal(estate, user.Money);
        Assert.Single(user.Records, record => record.StartsWith("我继承了"));
    }
}
