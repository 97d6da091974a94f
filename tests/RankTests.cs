using System;
using System.Linq;
using MyLife;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Uploads and leaderboards against the server stand-in, started on a free local port that
/// WWW_HOST points the game at.
/// </summary>
public class RankTests : IDisposable
{
    private static readonly Color s_Marked = new Color32(107, 250, 249, 255);
    private static readonly Color s_Plain = new Color32(255, 255, 255, 255);
    private readonly RankServer m_Server = new RankServer();
    private readonly int m_Port;

    public RankTests()
    {
        m_Port = m_Server.Start(0);
        Environment.SetEnvironmentVariable("WWW_HOST", "127.0.0.1:" + m_Port);
        TestGame.FreshLife();
    }

    public void Dispose()
    {
        m_Server.Stop();
        Environment.SetEnvironmentVariable("WWW_HOST", null);
        UserInfo.Instance.isCanSeeRank = true;
    }

    /// <summary>Ends the life from the activities panel and answers the upload prompt with saveName.</summary>
    private static void DieAndUpload(string saveName)
    {
        TestGame.Click("活动");
        TestGame.Click("结束这一生");
        TestGame.Click("结束这一生");
        TestGame.Click("确定");
        Assert.Contains("请输入存档名：", TestGame.Screen());
        ConsolePlayer.Type(saveName);
        TestGame.Click("确定");
    }

    private static GameObject[] Rows(GameObject content)
    {
        return Enumerable.Range(0, content.transform.childCount).Select(i => content.transform.GetChild(i).gameObject)
            .Where(row => row.activeSelf && row.name.Contains("Clone")).ToArray();
    }

    [Fact]
    public void UploadedLifeShowsInEveryListAndOpensItsTombstone()
    {
        // Another player's life, higher in every list.
        var other = new WWWForm();
        foreach (var (key, value) in new[] { ("SaveName", "别人的存档"), ("ID", "another-player"), ("Worth", "99999999"),
            ("DeadAge", "99"), ("Sweeters", "99"), ("HookTime", "99"), ("DeadImageId", "1"), ("Prisons", "4"),
            ("HappinessAmount", "0.5"), ("KarmaAmount", "0.5"), ("HistoryRecord", "别人的生平") })
        {
            other.AddField(key, value);
        }
        new WWW("http://saves.example:4399/loadin", other);
        Engine.RunUntilIdle();
        string name = UserInfo.Instance.Me.Name;

        // An empty name only brings the notice; the prompt stays for another try.
        DieAndUpload("");
        Assert.Contains("存档名不能为空", TestGame.Screen());
        TestGame.Click("继续");
        Assert.Contains("请输入存档名：", TestGame.Screen());
        ConsolePlayer.Type("我的一生");
        TestGame.Click("确定");
        Engine.RunUntilIdle();

        var kept = m_Server.Find("我的一生");
        Assert.NotNull(kept);
        Assert.Equal(name, kept["Name"]);
        Assert.Equal(Singleton<PlayerGuid>.Instance.PlayerId, kept["ID"]);
        Assert.Equal(string.Join("?", UserInfo.Instance.Records), kept["HistoryRecord"]);
        Assert.Equal(Application.version, kept["VersionNumber"]);
        Assert.Null(m_Server.Find(""));

        // The tombstone of the death, then the rank panel from the main screen.
        Assert.StartsWith("墓碑", TestGame.Screen());
        TestGame.Click("关闭");
        string main = TestGame.Screen();
        TestGame.Click("排行榜");
        Assert.StartsWith("排行榜", TestGame.Screen());
        var rank = Rank.Instance();
        var lists = new[]
        {
            ("财富榜", rank.WorthContent, "¥" + Utility.Text.FormatNumber(UserInfo.Instance.Money)), ("寿命榜", rank.AgeContent, UserInfo.Instance.Me.Age.ToString()),
            ("情人榜", rank.SweetersContent, UserInfo.Instance.Sweeters.ToString()),
            ("艳遇榜", rank.HookTimeContent, UserInfo.Instance.HookTimes.ToString()),
        };
        foreach (var (button, content, value) in lists)
        {
            TestGame.Click(button);
            Assert.Contains("2 我的一生 " + value, TestGame.Screen());
            Assert.Equal(new[] { content }, lists.Select(list => list.Item2).Where(list => list.activeSelf));
            var rows = Rows(content);
            Assert.Equal(2, rows.Length);
            Assert.Equal("别人的存档", rows[0].transform.Find("Name").GetComponent<Text>().text);
            Assert.Equal(s_Plain, rows[0].GetComponent<Image>().color);
            Assert.Equal("我的一生", rows[1].transform.Find("Name").GetComponent<Text>().text);
            Assert.Equal(s_Marked, rows[1].GetComponent<Image>().color);
        }
        Assert.DoesNotContain("加载中", TestGame.Screen());

        // A row opens that life's tombstone, whose history button lists its records.
        TestGame.Click("我的一生");
        string tomb = TestGame.Screen();
        Assert.StartsWith("墓碑", tomb);
        Assert.Contains(name, tomb);
        TestGame.Click("生平");
        string history = TestGame.Screen();
        foreach (string record in UserInfo.Instance.Records.Where(r => !r.Contains("<")))
        {
            Assert.Contains(record, history);
        }

        TestGame.Click("关闭");
        Assert.StartsWith("排行榜", TestGame.Screen());

        // A life with a sentence, opened after one without, shows its prison line again, and
        // no history until its own is asked for.
        Assert.DoesNotContain("曾获刑期", tomb);
        TestGame.Click("别人的存档");
        Assert.Contains("曾获刑期：4年", TestGame.Screen());
        string mine = UserInfo.Instance.Records.First(r => !r.Contains("<"));
        Assert.DoesNotContain(mine, TestGame.Screen());
        TestGame.Click("生平");
        Assert.Contains("别人的生平", TestGame.Screen());
        Assert.DoesNotContain(mine, TestGame.Screen());
        TestGame.Click("关闭");
        TestGame.Click("关闭");
        Assert.Equal(main, TestGame.Screen());
    }

    [Fact]
    public void ServerDownLeavesTheErrorPath()
    {
        m_Server.Stop();

        // The upload fails quietly: the tombstone is there and the game goes on.
        DieAndUpload("无人收到");
        Engine.RunUntilIdle();
        Assert.StartsWith("墓碑", TestGame.Screen());
        TestGame.Click("关闭");

        // A version that may not see the ranks gets the notice and sends nothing.
        TestGame.Click("排行榜");
        UserInfo.Instance.isCanSeeRank = false;
        TestGame.Click("财富榜");
        Assert.Contains("当前版本无法获取排行榜数据", TestGame.Screen());
        TestGame.Click("继续");
        Assert.False(Rank.Instance().LoadGameObject.activeSelf);

        // A failed fetch takes the loading line down and adds no rows.
        UserInfo.Instance.isCanSeeRank = true;
        TestGame.Click("财富榜");
        string screen = TestGame.Screen();
        Assert.DoesNotContain("加载中", screen);
        Assert.Empty(Rows(Rank.Instance().WorthContent));
        TestGame.Click("关闭");
    }
}
