/*
 * Exercises the event system end to end and in pieces. Helpers build Function calls from method
 * names and string arguments, run Influence effects directly and link a lover to the player. Scene
 * tests click through TestGame and read its screen, seeding MersenneTwister so the event roll is
 * fixed. Data tests load the shipped forest and check each node's effect and condition names
 * against Influence and Condition by reflection. Scene tests begin with TestGame.FreshLife, since
 * the player, the person collection and the dialog queue are shared.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MyLife;
using UnityEngine;
using Xunit;

public class EventTests
{
    private static Person Me => UserInfo.Instance.Me;

    private static Person Find(int? id) => Singleton<PersonCollection>.Instance.FindPerson(id);

    /// <summary>An effect in its data form: no type, so Influence's static method is called.</summary>
    private static void Effect(string method, params string[] para)
    {
        new Function<object> { Method = method, Para = para.ToList() }.Invoke(null);
    }

    private static Function<bool> Call(string method, params string[] para)
    {
        // Builds a condition call without running it, so that CheckConditions can invoke it
        // against its own Person.
        return new Function<bool> { Method = method, Para = para.ToList() };
    }

    private static Person NewLover()
    {
        // The lover takes the gender opposite the player's, is 25 and has no parents. Only the
        // player's Lover id is set, so nothing on the lover points back.
        var lover = new Person(Me.Gender == Gender.Male ? Gender.Female : Gender.Male, 25, null, null);
        Me.Lover = lover.InstanceID;
        return lover;
    }

    private static IEnumerable<ForestData.NodeData> Flatten(IEnumerable<ForestData.NodeData> nodes)
    {
        // Lists each node before its descendants, depth first, so nodes at every depth are
        // checked. A node whose Children is null counts as a leaf.
        return nodes.SelectMany(node => Flatten(node.Children ?? new List<ForestData.NodeData>()).Prepend(node));
    }

    /// <summary>
    /// Takes one parameter of each kind the call converter handles and joins them with spaces, so
    /// one string shows how each argument was parsed. optional keeps 100 when the call passes one
    /// string fewer.
    /// </summary>
    public static string Probe(int number, string text, Gender gender, Vector2Int range, SickPara sick,
        AddictionPara addiction, CarPara car, RealEstatePara estate, JobPara job, Result result, Bool flag,
        PayCourtTo court, int optional = 100)
    {
        return string.Join(" ", number, text, gender, range.x + "," + range.y, sick.Sick, addiction.Addiction,
            car.Brand + "/" + car.Car, estate.Developers + "/" + estate.RealEstate, job.Company + "/" + job.Job,
            result, flag, court, optional);
    }

    [Fact]
    public void GymEventRunsFromTheRollThroughTheChoiceToTheCardAndHistory()
    {
        TestGame.FreshLife();
        // Money and looks are set so that the paid choice is affordable and the looks gain reads
        // as an exact 55.
        UserInfo.Instance.UpdateMoney(10000);
        Me.Looks = 50;
        TestGame.Click("活动");
        TestGame.Click("身心");
        TestGame.Click("健身房");
        // The first roll is 7.6 of 100: the 30% 私教课 tree (an infant meets no one at the gym).
        MersenneTwister.MT19937.init_genrand(7);
        TestGame.Click("去健身房");
        Assert.Contains("一位健身教练热情地向你推荐私教课。", TestGame.Screen());
        TestGame.Click("报名私教课");
        Assert.Contains("教练很专业，你的身材越来越好了。", TestGame.Screen());
        // Confirming closes the result, after which the card shows the reduced balance and the
        // outcome written in the first person.
        TestGame.Click("确定");
        string screen = TestGame.Screen();
        Assert.Contains("¥7,979", screen);
        Assert.Contains("教练很专业，我的身材越来越好了。", screen);
        Assert.Equal(55, Me.Looks);
    }

    [Fact]
    public void ShippedForestCoversEveryFiredTagAndEveryEffect()
    {
        var trees = Resources.Load<ForestData>("Events/Forest").Trees;
        var nodes = Flatten(trees).ToList();
        // Collects the method name of every effect on every node; nodes without Effects add
        // nothing.
        var effects = nodes.SelectMany(node => node.Effects ?? new List<Function<object>>()).Select(e => e.Method);
        // No event raises the pregnancy chance: a raise would undo 结扎.
        var influence = typeof(Influence).GetMethods().Where(m => m.IsDefined(typeof(DescriptionAttribute), false)
            && m.Name != "GiveJob" && m.Name != "InfluencePregnancyProbability").Select(m => m.Name);
        // Equal sorted sets mean each described Influence method except the two excluded is used
        // somewhere, and no node names any other method, those two included.
        Assert.Equal(influence.OrderBy(n => n), effects.Distinct().OrderBy(n => n));

        var conditions = nodes.SelectMany(node => node.Conditions ?? new List<Function<bool>>()).ToList();
        var condition = new Condition(new Person(Gender.Male, 30, null, null));
        // Invoking every condition on a plain 30-year-old man checks that each call resolves and
        // its arguments convert without throwing.
        conditions.ForEach(call => call.Invoke(condition));
        Assert.Empty(conditions.Select(call => call.Method).Except(new[] { "AgeAbove", "AgeBelow", "IqAbove",
            "HealthAbove", "LooksAbove", "HappinessAbove", "MoralAbove", "MoralBelow", "MoneyAbove", "IsGender",
            "IsStatus", "HasLover", "IsGraduate" }));
        // Each tag the game rolls with must be carried by at least one tree.
        Assert.All(new[] { "Club", "Medical", "Examination", "Gym", "Library", "YogaGym", "Baby", "Child", "Teen",
            "Adult", "Elder", "Prison" }, tag => Assert.Contains(trees, tree => tree.Tags.Contains(tag)));
    }

    [Fact]
    public void ConditionsPassOnlyWhenEveryCallPasses()
    {
        var condition = new Condition(new Person(Gender.Female, 20, null, null));
        Assert.True(condition.CheckConditions(null));
        Assert.True(condition.CheckConditions(new List<Function<bool>>
            { Call("AgeAbove", "20"), Call("AgeBelow", "21"), Call("IsGender", "Female"), Call("IsStatus", "Infant") }));
        // AgeAbove 18 passes but HasLover fails for someone without a lover, and one failure fails
        // the whole list.
        Assert.False(condition.CheckConditions(new List<Function<bool>> { Call("AgeAbove", "18"), Call("HasLover") }));
        Assert.False(condition.CheckConditions(new List<Function<bool>> { Call("AgeBelow", "20") }));
    }

    [Fact]
    public void CallArgumentsAreConvertedToEachParameterType()
    {
        // The strings fill the first twelve parameters: "3,9" becomes the range 3,9, each
        // pipe-separated pair splits into its two names, and enum names parse to their members.
        var call = new Function<string>(typeof(EventTests), nameof(Probe), new List<string> { "7", "文本", "Female",
            "3,9", "感冒", "酒瘾", "鲸歌汽车|鲸歌宝贝", "安居房产|安居新村", "青禾科技|程序员", "Refuse", "True", "Passive" });
        Assert.Equal("7 文本 Female 3,9 感冒 酒瘾 鲸歌汽车/鲸歌宝贝 安居房产/安居新村 青禾科技/程序员 Refuse True Passive 100",
            call.Invoke(null));
    }

    [Fact]
    public void FunctionWithoutMethodIsNull()
    {
        // A call with an empty method name, or one built with no arguments, is null; one naming a
        // method is not.
        Assert.True(new Function<bool>(typeof(Condition), "", new List<string>()).IsNull());
        Assert.True(new Function<bool>().IsNull());
        Assert.False(new Function<bool>(typeof(Condition), "IqAbove", new List<string> { "70" }).IsNull());
    }

    [Fact]
    public void NoEventIsShownWhenNoTreeFitsOrTheRollMisses()
    {
        TestGame.FreshLife();
        int queued = Dialog.Instance().List.Count;
        Assert.False(EventTimeline.Instance().RandomForEvent("无此标签"));
        // The escape tree needs the player in prison, whatever the chance.
        Assert.False(EventTimeline.Instance().MustRandomForEvent("Prison", null));
        // 96.7 of 100 passes the infant's gym trees (40 in all).
        MersenneTwister.MT19937.init_genrand(4);
        Assert.False(EventTimeline.Instance().RandomForEvent("Gym"));
        Assert.Equal(queued, Dialog.Instance().List.Count);
    }

    [Fact]
    public void EventGivenADialogIsQueuedRightAfterIt()
    {
        TestGame.FreshLife();
        var canvas = GameCanvas.Instance();
        var first = new DialogObj(Object.Instantiate(canvas.CustomDialogTapDestroy, canvas.DialogContainer), AnimType.Scale);
        var last = new DialogObj(Object.Instantiate(canvas.CustomDialogTapDestroy, canvas.DialogContainer), AnimType.Scale);
        Dialog.Instance().AddLast(first);
        Dialog.Instance().AddLast(last);
        // MustRandomForEvent puts the event dialog directly after the one it is given, not at the
        // end of the queue.
        Assert.True(EventTimeline.Instance().MustRandomForEvent("Examination", first));
        var queue = Dialog.Instance().List.ToList();
        var shown = queue[queue.IndexOf(first) + 1].Dialog.transform.Find("Dialog/Title").GetComponent<UnityEngine.UI.Text>();
        Assert.Contains(shown.text, new[] { "暑假", "谢师宴" });
        // last sits two places after first, so the event went between them rather than after last.
        Assert.Equal(queue.IndexOf(first) + 2, queue.IndexOf(last));
    }

    [Fact]
    public void StatEffectsAddToTheStats()
    {
        TestGame.FreshLife();
        Me.Happiness = Me.Health = Me.Iq = Me.Looks = Me.Eq = Me.Moral = Me.PregnancyProbability = 50;
        foreach (var stat in new[] { "Happiness", "Health", "IQ", "Looks", "EQ", "Moral", "PregnancyProbability" })
        {
            // The method names are built from this list, so IQ and EQ appear in capitals here,
            // while the properties are Iq and Eq.
            Effect("Influence" + stat, "5");
        }

        Assert.Equal(new[] { 55, 55, 55, 55, 55, 55, 55 },
            new[] { Me.Happiness, Me.Health, Me.Iq, Me.Looks, Me.Eq, Me.Moral, Me.PregnancyProbability });
    }

    [Fact]
    public void MoneyEffectsChangeTheBalanceOnTheCard()
    {
        TestGame.FreshLife();
        // A new life starts at 0, so 1000 plus a draw from 10 to 20 leaves a balance of 1010 to
        // 1020.
        Effect("InfluenceMoney", "1000");
        Effect("InfluenceMoneyInRange", "10,20");
        Assert.InRange(UserInfo.Instance.Money, 1010, 1020);
        Assert.Contains(Utility.Text.FormatNumber("¥{0}", UserInfo.Instance.Money), TestGame.Screen());
    }

    [Fact]
    public void SicknessEffectsCatchAndCureByNameAndRaiseAddiction()
    {
        TestGame.FreshLife();
        // With a second argument of 0 nothing is caught; the one-argument call below does catch
        // the sickness.
        Effect("GetSick", "胃炎", "0");
        Assert.Empty(Me.Sicks);
        Effect("GetSick", "胃炎");
        Assert.Equal(new[] { "胃炎" }, Me.Sicks);
        Assert.Contains("你得了胃炎", TestGame.Screen());
        Effect("CureSick", "胃炎");
        Assert.Empty(Me.Sicks);
        Effect("IncreaseAddictionProbability", "酒瘾", "5");
        Assert.Equal(5, UserInfo.Instance.YearData.AddictionProbabilityDictionary["酒瘾"]);
    }

    [Fact]
    public void RelationshipEffectsReachParentsLoverAndChild()
    {
        TestGame.FreshLife();
        var father = Find(Me.Father);
        var mother = Find(Me.Mother);
        var lover = NewLover();
        var child = new Person(Gender.Male, 3, Me.InstanceID, null);
        Me.Children.Add(child.InstanceID);
        father.Relationship = mother.Relationship = lover.Relationship = child.Relationship = 50;
        Effect("InfluenceFatherRelationship", "5");
        Effect("InfluenceMotherRelationship", "-5");
        // The expected totals show how the pair splits: the mother goes 50 - 5 + 1 = 46 and the
        // father 50 + 5 + 2 = 57.
        Effect("InfluenceParentRelationship", "1", "2");
        Effect("InfluenceLoverRelationship", "3");
        Effect("InfluenceChildRelationship", "4");
        Assert.Equal(new[] { 57, 46, 53, 54 },
            new[] { father.Relationship, mother.Relationship, lover.Relationship, child.Relationship });
    }

    [Fact]
    public void CourtingAndHookUpEffectsOfferSomeoneNew()
    {
        TestGame.FreshLife();
        // The arguments are the courting side, the other person's gender, age, title and text; the
        // text appears on the dialog.
        Effect("ShowPayCourtToSomeoneDialog", "Active", "Female", "25", "邂逅", "你想约对方出去吗？");
        Assert.Contains("你想约对方出去吗？", TestGame.Screen());
        TestGame.Click("表白");
        Assert.Equal(25, Find(Me.Lover).Age);
        Effect("ShowPayCourtToClassmateDialog", "Passive", "Male", "16", "同桌", "同桌向你递了张纸条");
        Assert.Contains("同桌向你递了张纸条", TestGame.Screen());
        TestGame.Click("接受");
        Assert.Equal(16, Find(Me.Lover).Age);
        Effect("ShowHookUpSomeoneDialog", "Female", "20,30", "Accept", "Refuse", "酒吧", "去别处坐坐吗？");
        Assert.Contains("去别处坐坐吗？", TestGame.Screen());
        TestGame.Click("约");
        Assert.Equal(1, UserInfo.Instance.HookTimes);
    }

    [Fact]
    public void PrisonEffectsJailShortenEscapeAndRecapture()
    {
        TestGame.FreshLife();
        Effect("GoToPrison", "3", "盗窃");
        Assert.Equal(LifeStatus.Prison, Me.LifeStatus);
        // The -1 shortens the three-year sentence to two, which the recapture below keeps.
        Effect("AddOrRefucePrisonYears", "-1");
        Effect("EscapePirsonSuccess");
        Assert.Equal(LifeStatus.Unemployed, Me.LifeStatus);
        // Recapture puts the player back in prison with the two remaining years and clears the
        // escape flag.
        Effect("EnterPirson");
        Assert.Equal(LifeStatus.Prison, Me.LifeStatus);
        Assert.Equal(2, UserInfo.Instance.PrisinYears);
        Assert.False(UserInfo.Instance.isEscape);
    }

    [Fact]
    public void DeadEffectEndsTheLifeWithItsNotice()
    {
        TestGame.FreshLife();
        // The arguments are the notice title, its text and the cause; the text appears on screen
        // and the player is dead.
        Effect("Dead", "死亡通知书", "你因心脏病突发离开了人世", "心脏病");
        Assert.Equal(LifeStatus.Death, Me.LifeStatus);
        Assert.Contains("你因心脏病突发离开了人世", TestGame.Screen());
    }

    [Fact]
    public void CarAndHomeEffectsAddThemByName()
    {
        TestGame.FreshLife();
        Effect("GetCar", "鲸歌汽车|鲸歌宝贝");
        // A car name its brand does not have adds nothing, so only one car is owned.
        Effect("GetCar", "鲸歌汽车|无此车");
        Effect("GetRealEstate", "安居房产|安居新村");
        Assert.Equal(new[] { 5 }, Me.MyCars);
        Assert.Equal(new[] { 5 }, Me.MyEstates);
    }

    [Fact]
    public void LoverEffectsGoFromProposalToDivorce()
    {
        TestGame.FreshLife();
        var lover = NewLover();
        bool wife = lover.Gender == Gender.Female;
        Effect("ProposeMarriage");
        Assert.Equal(wife ? "未婚妻" : "未婚夫", lover.Appellation);
        Effect("GetMarried");
        Assert.Equal(wife ? "妻子" : "丈夫", lover.Appellation);
        Me.PregnancyProbability = 100;
        Effect("Pregnant", "True");
        Assert.Contains("怀孕了", TestGame.Screen());
        Effect("Divorce");
        Assert.Null(Me.Lover);
        // Each ending needs a lover, so a new one is made before the engagement is cancelled and
        // again before the break-up.
        NewLover();
        Effect("CancelEngagement");
        Assert.Null(Me.Lover);
        NewLover();
        Effect("BreakUp");
        Assert.Null(Me.Lover);
    }

    [Fact]
    public void AdoptionAddsAYoungChild()
    {
        TestGame.FreshLife();
        Effect("AdoptionSomeone");
        var child = Find(Me.Children.Single());
        // The adopted child is 0 to 3 years old and is titled as an adopted son or daughter.
        Assert.InRange(child.Age, 0, 3);
        Assert.Contains(child.Appellation, new[] { "养子", "养女" });
    }

    [Fact]
    public void SellingEverythingPaysForTheCarsAndHomes()
    {
        TestGame.FreshLife();
        Effect("GetCar", "鲸歌汽车|鲸歌宝贝");
        Effect("GetRealEstate", "安居房产|安居新村");
        Effect("SellAllCarsAndhouse");
        Assert.Empty(Me.MyCars);
        Assert.Empty(Me.MyEstates);
        // Selling empties both lists and pays a sum within these bounds for the one car and the
        // one home.
        Assert.InRange(UserInfo.Instance.Money, 60000 + 400000, 60000 + 700000);
    }
}
