/*
 * Holds static effect functions that game events call to change the player's life, each labeled by
 * a Description attribute. Most forward to the UserInfo singleton (stats, money, sickness, prison
 * years) or to relatives found in PersonCollection by the ids stored on the player (Father,
 * Mother, Lover, Children), and a relative that cannot be found leaves the call without effect.
 * Others open dialogs on GameCanvas, Dialog or Prison, or look up cars and estates by name in the
 * Database singleton. Methods with a probability parameter roll their own chance before acting.
 */
using System;
using System.ComponentModel;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MyLife
{
    public static class Influence
    {

        [Description("影响心情")]
        public static void InfluenceHappiness(int value)
        {
            // The value is a signed change handed straight to UserInfo; this method applies no
            // bounds of its own, and the stat methods below follow the same pattern.
            Singleton<UserInfo>.Instance.UpdateHappiness(value);
        }
        
        
        [Description("影响健康")]
        public static void InfluenceHealth(int value)
        {
            Singleton<UserInfo>.Instance.UpdateHealth(value);
        }

        [Description("影响智商")]
        public static void InfluenceIQ(int value)
        {
            Singleton<UserInfo>.Instance.UpdateIQ(value);
        }

        [Description("影响外貌")]
        public static void InfluenceLooks(int value)
        {
            Singleton<UserInfo>.Instance.UpdateLooks(value);
        }

        [Description("影响怀孕概率")]
        public static void InfluencePregnancyProbability(int value)
        {
            // Unlike the other stats, this adds straight to the field without a UserInfo method.
            // Pregnant compares it with a roll from 0 to 99, so 100 or more always conceives and 0
            // or less never does.
            Singleton<UserInfo>.Instance.Me.PregnancyProbability += value;
        }

        [Description("影响情商")]
        public static void InfluenceEQ(int value)
        {
            Singleton<UserInfo>.Instance.UpdateEQ(value);
        }

        [Description("影响道德")]
        public static void InfluenceMoral(int value)
        {
            Singleton<UserInfo>.Instance.UpdateMoral(value);
        }

        [Description("得病（病，概率）")]
        public static void GetSick(SickPara sick, int probability = 100)
        {
            // The Real2 draw is scaled by 100 and compared with probability, so probability reads
            // as a percentage: 30 passes when the scaled draw is below 30.
            if (MersenneTwister.MT19937.Real2() * 100 < probability)
            {
                // The sickness database is loaded from Resources on each successful roll and the
                // entry is matched by Name against sick.Sick. When nothing matches, Find returns
                // the default value and that is what UserInfo.GetSick receives.
                var sicks = Resources.Load<SickDatabase>("Database/SickDatabase");
                if (sicks != null && sicks.Sicks != null)
                {
                    Singleton<UserInfo>.Instance.GetSick(sicks.Sicks.Find(s => s.Name == sick.Sick));
                }
            }
        }

        [Description("治病（病，概率）")]
        public static void CureSick(SickPara sick, int probability = 100)
        {
            // This uses the same percentage roll as GetSick, but the cure is requested by name
            // only, without consulting the database.
            if (MersenneTwister.MT19937.Real2() * 100 < probability)
            {
                Singleton<UserInfo>.Instance.Cure(sick.Sick);
            }
        }

        [Description("增加上瘾概率（病，概率）")]
        public static void IncreaseAddictionProbability(AddictionPara addiction, int probability = 0)
        {
            // The probability argument is not rolled here; it is passed to UserInfo together with
            // the addiction name.
            Singleton<UserInfo>.Instance.IncreaseAddictionProbability(addiction.Addiction, probability);
        }

        [Description("影响钱")]
        public static void InfluenceMoney(int value)
        {
            Singleton<UserInfo>.Instance.UpdateMoney(value);
        }

        [Description("影响随机范围内钱")]
        public static void InfluenceMoneyInRange(Vector2Int value)
        {
            // value.x and value.y are the bounds handed to GetRandomInRange, and the drawn amount
            // goes through the same UpdateMoney path as InfluenceMoney.
            Singleton<UserInfo>.Instance.UpdateMoney(Utility.Random.GetRandomInRange(value.x, value.y));
        }

        [Description("影响与父亲关系")]
        public static void InfluenceFatherRelationship(int value)
        {
            // Father holds an id, not a Person; PersonCollection resolves it, and a missing
            // relative leaves everything unchanged.
            var father = Singleton<PersonCollection>.Instance.FindPerson(Singleton<UserInfo>.Instance.Me.Father);
            if (father != null)
            {
                father.Relationship += value;
            }
        }

        [Description("影响与母亲关系")]
        public static void InfluenceMotherRelationship(int value)
        {
            var person = Singleton<PersonCollection>.Instance.FindPerson(Singleton<UserInfo>.Instance.Me.Mother);
            if (person != null)
            {
                person.Relationship += value;
            }
        }

        [Description("影响与双亲关系")]
        public static void InfluenceParentRelationship(int motherValue, int fatherValue)
        {
            // The father gets fatherValue first and the mother motherValue second, although the
            // parameters list the mother first; one variable is reused for both lookups.
            var person = Singleton<PersonCollection>.Instance.FindPerson(Singleton<UserInfo>.Instance.Me.Father);
            if (person != null)
            {
                person.Relationship += fatherValue;
            }

            person = Singleton<PersonCollection>.Instance.FindPerson(Singleton<UserInfo>.Instance.Me.Mother);
            if (person != null)
            {
                person.Relationship += motherValue;
            }
        }

        [Description("显示追求爱人对话框（主被动，性别，年龄，标题，内容）")]
        public static void ShowPayCourtToSomeoneDialog(PayCourtTo court, Gender gender, int age, string title,
            string content)
        {
            // The suitor is a fresh Person built from gender and age with both trailing
            // constructor arguments null, and court passes through to the dialog unchanged.
            Person lover = new Person(gender, age, null, null);
            MonoSingleton<GameCanvas>.Instance().LovePanel.ShowDateDialog(lover, title, content, court);
        }

        [Description("显示追求同学对话框（主被动，性别，年龄，标题，内容）")]
        public static void ShowPayCourtToClassmateDialog(PayCourtTo court, Gender gender, int age, string title,
            string content)
        {
            Person person = new Person(gender, age, null, null);
            // The classmate shares the player's University and gets a new Major list made by
            // ToList, so later edits to one list do not change the other.
            person.University = Singleton<UserInfo>.Instance.Me.University;
            person.Major = Singleton<UserInfo>.Instance.Me.Major.ToList();
            MonoSingleton<GameCanvas>.Instance().LovePanel.ShowDateDialog(person, title, content, court);
        }

        [Description("追加历史记录")]
        public static void AppendHistoryRecord(string content)
        {
            MonoSingleton<HistoryRecord>.Instance().Append(content);
        }

        [Description("显示约炮对话框（性别，年龄，约的结果，不约的结果，标题，内容）")]
        public static void ShowHookUpSomeoneDialog(Gender gender, Vector2Int age, Result go, Result notMyType,
            string title, string content)
        {
            // Age is drawn between age.x and age.y by GetRandom; go and notMyType pass through
            // unchanged to ShowHookUpDialog.
            Person lover = new Person(gender, Utility.Random.GetRandom(age.x, age.y), null, null);
            MonoSingleton<GameCanvas>.Instance().LovePanel.ShowHookUpDialog(lover, title, content, go, notMyType);
        }

        [Description("进监狱（刑期，原因）")]
        public static void GoToPrison(int years, string reason)
        {
            MonoSingleton<Prison>.Instance().EnterPrison(years, reason);
        }

        [Description("死亡（标题，内容，原因）")]
        public static void Dead(string title, string content, string reason)
        {
            // The player from UserInfo is passed as the person who died, and the reason comes
            // before title and content in ShowDeathDialog's argument order.
            MonoSingleton<Dialog>.Instance().ShowDeathDialog(Singleton<UserInfo>.Instance.Me, reason, title, content);
        }


        [Description("给工作（工作，标题，内容）")]
        public static void GiveJob(JobPara job, string title = "title", string content = "content")
        {
        }

        [Description("影响与爱人关系")]
        public static void InfluenceLoverRelationship(int value)
        {
            var lover = Singleton<PersonCollection>.Instance.FindPerson(Singleton<UserInfo>.Instance.Me.Lover);

            if (lover != null)
            {
                lover.Relationship += value;
            }
        }

        [Description("影响与随机子女关系")]
        public static void InfluenceChildRelationship(int value)
        {
            if (Singleton<UserInfo>.Instance.Me.Children.Count > 0)
            {
                // The Count check keeps an empty list from being indexed; GetRandom(Count) picks a
                // position in Children, and only that one child's relationship changes.
                var id = Singleton<UserInfo>.Instance.Me.Children[
                    Utility.Random.GetRandom(Singleton<UserInfo>.Instance.Me.Children.Count)];
                Person child = Singleton<PersonCollection>.Instance.FindPerson(id);

                if (child != null)
                {
                    child.Relationship += value;
                }
            }
        }

        [Description("领养某人")]
        public static void AdoptionSomeone()
        {
            // The child's Age comes from GetRandom(4), and its Appellation follows the Gender the
            // Person constructor set; only its InstanceID is added to the player's Children.
            var child = new Person();
            child.Age = Utility.Random.GetRandom(4);
            child.Appellation = child.Gender == Gender.Female ? "养女" : "养子";
            Singleton<UserInfo>.Instance.Me.Children.Add(child.InstanceID);
        }

        [Description("求婚")]
        public static void ProposeMarriage()
        {
            // The Lover id is checked before the lookup, and only the lover's Appellation changes,
            // chosen by gender. GetMarried below does the same with different titles.
            if (Singleton<UserInfo>.Instance.Me.Lover != null)
            {
                var lover = Singleton<PersonCollection>.Instance.FindPerson(Singleton<UserInfo>.Instance.Me.Lover);
                if (lover != null)
                {
                    lover.Appellation = lover.Gender == Gender.Female ? "未婚妻" : "未婚夫";
                }
            }
        }

        [Description("结婚")]
        public static void GetMarried()
        {
            if (Singleton<UserInfo>.Instance.Me.Lover != null)
            {
                var lover = Singleton<PersonCollection>.Instance.FindPerson(Singleton<UserInfo>.Instance.Me.Lover);
                if (lover != null)
                {
                    lover.Appellation = lover.Gender == Gender.Female ? "妻子" : "丈夫";
                }
            }
        }

        [Description("获得车")]
        public static void GetCar(CarPara car)
        {
            // The lookup finds the brand by Name, then the car by Name within that brand, and adds
            // nothing if either is missing. Only the car's InstanceID is stored on the player.
            var database = Singleton<Database>.Instance.GetDatabase<CarDatabase>();
            if (database != null)
            {
                var targetBrand = database.Brands.Find(brand => brand.Name == car.Brand);
                var targetCar = targetBrand == null ? null : targetBrand.Cars.Find(c => c.Name == car.Car);
                if (targetCar != null)
                {
                    Singleton<UserInfo>.Instance.Me.MyCars.Add(targetCar.InstanceID);
                }
            }
        }

        [Description("获得房地产")]
        public static void GetRealEstate(RealEstatePara realEstate)
        {
            var database = Singleton<Database>.Instance.GetDatabase<RealEstateDatabase>();
            if (database != null)
            {
                // This is the same two-step lookup as GetCar: developer by Name, then estate by
                // Name, storing only the InstanceID.
                var targetDevelopers = database.RealEstateDeveloperses.Find(realEstateDevelopers =>
                    realEstateDevelopers.Name == realEstate.Developers);
                var targetEstate = targetDevelopers == null
                    ? null
                    : targetDevelopers.RealEstates.Find(estate => estate.Name == realEstate.RealEstate);
                if (targetEstate != null)
                {
                    Singleton<UserInfo>.Instance.Me.MyEstates.Add(targetEstate.InstanceID);
                }
            }
        }

        [Description("怀孕（是否怀上）")]
        public static void Pregnant(Bool value)
        {
            if (Singleton<UserInfo>.Instance.Me.Lover != null)
            {
                var lover = Singleton<PersonCollection>.Instance.FindPerson(Singleton<UserInfo>.Instance.Me.Lover);

                if (lover != null)
                {
                    // Same-gender couples always get this result dialog and never roll, whatever
                    // value is.
                    if (lover.Gender == Singleton<UserInfo>.Instance.Me.Gender)
                    {
                        MonoSingleton<Dialog>.Instance().ShowResultDialog("发生了什么？", "很可惜，你们暂时不能生出孩子。", Display.AddLast);
                    }
                    else
                    {
                        // A try conceives as often as the player's PregnancyProbability says.
                        if (value == Bool.True && Random.Range(0, 100) < Singleton<UserInfo>.Instance.Me.PregnancyProbability)
                        {
                            // The player's gender decides who carries the child: a female player
                            // is shown as pregnant herself, otherwise the lover is passed to
                            // ShowPregnancyDialog.
                            if (Singleton<UserInfo>.Instance.Me.Gender == Gender.Female)
                            {
                                MonoSingleton<HistoryRecord>.Instance()
                                    .Append(Utility.Text.Format("我怀了{0}的孩子", lover.Name));
                                MonoSingleton<GameCanvas>.Instance()
                                    .RelationshipPanel.ShowPregnancyDialog(Singleton<UserInfo>.Instance.Me);
                            }
                            else
                            {
                                MonoSingleton<HistoryRecord>.Instance()
                                    .Append(Utility.Text.Format("{0}怀了我的孩子", lover.Name));
                                MonoSingleton<GameCanvas>.Instance().RelationshipPanel.ShowPregnancyDialog(lover);
                            }
                        }
                        else
                        {
                            // This branch is reached both when value is not Bool.True and when the
                            // roll fails, so both cases show the same dialog.
                            MonoSingleton<Dialog>.Instance()
                                .ShowResultDialog("再加把劲", "你们努力了很久，并没有什么反应", Display.AddLast);
                        }
                    }
                }
            }
        }

        [Description("分手")]
        public static void BreakUp()
        {
            // BreakUp passes the lover to the panel, while CancelEngagement and Divorce use the
            // lookup only as a guard and call panel methods that take no person.
            var lover = Singleton<PersonCollection>.Instance.FindPerson(Singleton<UserInfo>.Instance.Me.Lover);
            if (lover != null)
            {
                MonoSingleton<GameCanvas>.Instance().RelationshipPanel.BreakUp(lover);
            }
        }

        [Description("取消订婚")]
        public static void CancelEngagement()
        {
            var lover = Singleton<PersonCollection>.Instance.FindPerson(Singleton<UserInfo>.Instance.Me.Lover);
            if (lover != null)
            {
                MonoSingleton<GameCanvas>.Instance().RelationshipPanel.CallOffMarriage();
            }
        }

        [Description("离婚")]
        public static void Divorce()
        {
            var lover = Singleton<PersonCollection>.Instance.FindPerson(Singleton<UserInfo>.Instance.Me.Lover);
            if (lover != null)
            {
                MonoSingleton<GameCanvas>.Instance().RelationshipPanel.ActuallyDevorce();
            }
        }
        
        [Description("打开活动界面")]
        public static void OpenActivityPanel()
        {
            MonoSingleton<GameCanvas>.Instance().Activities.ShowPanel();
        }

        [Description("再入狱")]
        public static void EnterPirson()
        {
            // This re-imprisons for the stored PrisinYears with a fixed reason, and isEscape is
            // cleared only after EnterPrison has run.
            MonoSingleton<Prison>.Instance().EnterPrison(Singleton<UserInfo>.Instance.PrisinYears, "逃狱");
            Singleton<UserInfo>.Instance.isEscape = false;
        }

        [Description("逃狱成功")]
        public static void EscapePirsonSuccess()
        {
            MonoSingleton<Prison>.Instance().EascapeSuccess();
        }

        [Description("增减刑期")]
        public static void AddOrRefucePrisonYears(int value)
        {
            // The value is signed, so a negative one shortens the sentence; the sum is stored as
            // is, with no lower bound applied here.
            Singleton<UserInfo>.Instance.PrisinYears += value;
        }

        [Description("卖出所有资产")]
        public static void SellAllCarsAndhouse()
        {
            if (Singleton<UserInfo>.Instance.Me.MyCars.Count > 0)
            {
                // Iterating over a ToList copy lets each id be removed from MyCars inside the
                // loop, since removing from the collection being enumerated would throw.
                foreach (var carId in Singleton<UserInfo>.Instance.Me.MyCars.ToList())
                {
                    // Each car is found by id in CarDatabase and credited at its full Price.
                    Car car = Singleton<Database>.Instance.GetDatabase<CarDatabase>().FindCar(carId);
                    Singleton<UserInfo>.Instance.UpdateMoney(car.Price);
                    Singleton<UserInfo>.Instance.Me.MyCars.Remove(car.InstanceID);
                }
            }

            if (Singleton<UserInfo>.Instance.Me.MyEstates.Count > 0)
            {
                foreach (var estateId in Singleton<UserInfo>.Instance.Me.MyEstates.ToList())
                {
                    RealEstate estate =
                        Singleton<Database>.Instance.GetDatabase<RealEstateDatabase>().FindRealEstate(estateId);
                    // Each estate sells for a value drawn by Unity's Random.Range between its
                    // PriceRange bounds, so the same estate can fetch different sums.
                    Singleton<UserInfo>.Instance.UpdateMoney(UnityEngine.Random.Range(estate.PriceRange.x,
                        estate.PriceRange.y));
                    Singleton<UserInfo>.Instance.Me.MyEstates.Remove(estate.InstanceID);
                }
            }
        }
    }
}
