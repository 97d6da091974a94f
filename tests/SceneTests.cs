using Xunit;

public class SceneTests
{
    /// <summary>Each main-screen button opens its panel (seen by a line of it), whose close button leads back.</summary>
    [Fact]
    public void EveryMainScreenPanelOpensAndCloses()
    {
        TestGame.FreshLife();
        string main = TestGame.Screen();
        Assert.Contains("[1] 下一年", main);
        var panels = new[]
        {
            ("活动", "结束这一生"), ("职业", "军队"), ("汽车", "我的汽车"), ("房产", "购买房产"),
            ("人际关系", "陪伴"), ("个人资料", "结扎手术"), ("设置", "开始新人生"), ("墓地", "墓地"), ("排行榜", "财富榜"),
        };
        foreach (var (button, line) in panels)
        {
            TestGame.Click(button);
            string panel = TestGame.Screen();
            Assert.StartsWith(button, panel);
            Assert.Contains(line, panel);
            TestGame.Click("关闭");
            Assert.Equal(main, TestGame.Screen());
        }
    }
}
