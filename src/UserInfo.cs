using System.Collections.Generic;
using System.Linq;
using Localization;
using UnityEngine;

namespace MyLife
{
    /// <summary>
    /// The current life (saved): the player, the balance, the history log and the counters the
    /// tombstone and the year read.
    /// </summary>
    public class UserInfo : Singleton<UserInfo>
    {
        public Person Me { get; set; }

        /// <summary>The player's balance; it may go negative.</summary>
        public long Money { get; set; }

        public List<string> Records { get; set; } = new List<string>();
        public YearData YearData { get; set; } = new YearData();
        /// <summary>Yearly incomes by key (company + job name, or branch + rank name).</summary>
        public Dictionary<string, int> Incomes { get; set; } = new Dictionary<string, int>();
        /// <summary>JSON of the last TombInfo; shown again at the next start while the life is over.</summary>
        public string TemInfo { get; set; }

        public int Score { get; set; }
        public string UniversityName { get; set; }
        public string Majorname { get; set; }
        public int years { get; set; }
        public int AlreadyUniversityyear { get; set; }
        public bool isStartUniversity { get; set; }
        public bool isGraduate { get; set; }
        public int LastJobMoney { get; set; }

        public int Lovers { get; set; }
        public int Sweeters { get; set; }
        public int HookTimes { get; set; }
        public int Childrens { get; set; }
        public int GrandChildrens { get; set; }
        public int AllPrisonYears { get; set; }
        public int PrisinYears { get; set; }
        public bool isEscape { get; set; }

        public int AllBrainMoney { get; set; }
        public int RightNumber { get; set; }
        public bool isActionLigation { get; set; }
        public int PregnancyProbabilityBeforeLigation { get; set; }
        public bool isCanSeeRank { get; set; } = true;

        /// <summary>
        /// Ends the current life: its persons, balance, log and counters are dropped.
        /// </summary>
        public void EndLife()
        {
            Singleton<PersonCollection>.SetInstance(new PersonCollection());
            var fresh = new UserInfo { Me = Me };
            foreach (var property in typeof(UserInfo).GetProperties().Where(p => p.CanWrite))
            {
                property.SetValue(this, property.GetValue(fresh));
            }
        }

        /// <summary>
        /// Begins a new life: a newborn with parents, status Infant and the birth lines in the log.
        /// Every life after the first counts as a rebirth.
        /// </summary>
        public void NewLife()
        {
            if (Me != null)
            {
                EndLife();
                Singleton<PlayerGuid>.Instance.RebornCount++;
            }
            var father = new Person(Gender.Male, Random.Range(22, 41), null, null);
            var mother = new Person(Gender.Female, Random.Range(20, 39), null, null);
            mother.LastName = father.LastName;
            father.Appellation = L.GetString("父亲");
            mother.Appellation = L.GetString("母亲");
            father.Money = Random.Range(10, 201) * 1000;
            mother.Money = Random.Range(10, 201) * 1000;

            Me = new Person(Random.Range(0, 2) == 0 ? Gender.Male : Gender.Female, 0, father.InstanceID, mother.InstanceID);
            var cities = Database.Instance.GetDatabase<TextDatabase>()?.Cities;
            Me.Country = L.GetString("中国");
            Me.City = cities == null || cities.Count == 0 ? string.Empty : cities[Random.Range(0, cities.Count)];
            Me.Location = Me.Country + Me.City;
            father.Country = mother.Country = Me.Country;
            father.City = mother.City = Me.City;
            Me.Relationship = 100;
            Me.LifeStatus = LifeStatus.Infant;
            Me.Occupation = L.GetString("婴儿");
            YearData = new YearData(Me);
            Records.Clear();

            var history = HistoryRecord.Instance();
            history.ClearAllRecord();
            history.AppendTitle(Utility.Text.Format(L.GetString("{0}岁"), 0));
            history.Append(L.GetString(Me.Gender == Gender.Male ? "我出生了，是个男孩" : "我出生了，是个女孩"));
            history.Append(L.GetString("我出生在{0}{1}"), Me.Country, Me.City);
            history.Append(L.GetString("我的名字叫{0}"), Me.Name);
            history.Append(L.GetString("我的父亲{0}，{1}岁"), father.Name, father.Age);
            history.Append(L.GetString("我的母亲{0}，{1}岁"), mother.Name, mother.Age);
            EventTimeline.Instance()?.SetMe(Me);
        }

        /// <summary>Refreshes the card and the profile from Me and the balance.</summary>
        public void UpdateAllProperty()
        {
            var info = PlayerInfo.Instance();
            info.UpdateAllProperty();
            info.UpdateMoneyUI();
            info.UpdateOccuptionUI();
        }

        public void UpdateMoney(int value)
        {
            Money += value;
            PlayerInfo.Instance().UpdateMoneyUI();
        }

        public void UpdateHappiness(int value)
        {
            Me.Happiness = Clamp(Me.Happiness + value);
            PlayerInfo.Instance().UpdateHappinessUI();
        }

        public void UpdateHealth(int value)
        {
            Me.Health = Clamp(Me.Health + value);
            PlayerInfo.Instance().UpdateHealthUI();
        }

        public void UpdateIQ(int value)
        {
            Me.Iq = Clamp(Me.Iq + value);
            PlayerInfo.Instance().UpdateIQUI();
        }

        public void UpdateLooks(int value)
        {
            Me.Looks = Clamp(Me.Looks + value);
            PlayerInfo.Instance().UpdateLooksUI();
        }

        public void UpdateEQ(int value)
        {
            Me.Eq = Clamp(Me.Eq + value);
            PlayerInfo.Instance().UpdateEQUI();
        }

        public void UpdateMoral(int value)
        {
            Me.Moral = Clamp(Me.Moral + value);
            PlayerInfo.Instance().UpdateMoralUI();
        }

        public void AppendIncome(string key, int value)
        {
            Incomes[key] = value;
        }

        public void RemoveIncome(string key)
        {
            Incomes.Remove(key);
        }

        /// <summary>The player catches the illness and is told; null does nothing.</summary>
        public void GetSick(Sick sick)
        {
            if (sick == null || Me.Sicks.Contains(sick.Name))
            {
                return;
            }
            Me.Sicks.Add(sick.Name);
            Dialog.Instance().ShowGetSickDialog(sick);
        }

        public void Cure(string sick)
        {
            Me.Cure(sick);
        }

        /// <summary>Raises this year's chance (percent) of the addiction; the year rolls it.</summary>
        public void IncreaseAddictionProbability(string addiction, int amount)
        {
            YearData.AddictionProbabilityDictionary.TryGetValue(addiction, out var chance);
            YearData.AddictionProbabilityDictionary[addiction] = chance + amount;
        }

        private static int Clamp(int value)
        {
            return Utility.Math.MinMaxControl(value, 0, 100);
        }
    }
}
