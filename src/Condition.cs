using System.Collections.Generic;
using System.Linq;

namespace MyLife
{
    /// <summary>
    /// The checks that data names in Function&lt;bool&gt; calls (events, jobs, military, scholarships,
    /// life assessments), bound to one person. "Above" includes the value, "Below" excludes it.
    /// </summary>
    public class Condition
    {
        private readonly Person m_Person;

        public Condition(Person person)
        {
            m_Person = person;
        }

        public bool CheckConditions(List<Function<bool>> conditions)
        {
            return conditions == null || conditions.All(condition => condition.Invoke(this));
        }

        public bool AgeAbove(int age)
        {
            return m_Person.Age >= age;
        }

        public bool AgeBelow(int age)
        {
            return m_Person.Age < age;
        }

        public bool IqAbove(int value)
        {
            return m_Person.Iq >= value;
        }

        public bool HealthAbove(int value)
        {
            return m_Person.Health >= value;
        }

        public bool LooksAbove(int value)
        {
            return m_Person.Looks >= value;
        }

        public bool HappinessAbove(int value)
        {
            return m_Person.Happiness >= value;
        }

        public bool MoralAbove(int value)
        {
            return m_Person.Moral >= value;
        }

        public bool MoralBelow(int value)
        {
            return m_Person.Moral < value;
        }

        /// <summary>
        /// The player's cash, whoever the person is.
        /// </summary>
        public bool MoneyAbove(int value)
        {
            return Singleton<UserInfo>.Instance.Money >= value;
        }

        public bool IsGender(Gender gender)
        {
            return m_Person.Gender == gender;
        }

        public bool IsStatus(LifeStatus status)
        {
            return m_Person.LifeStatus == status;
        }

        public bool HasLover()
        {
            Person lover = Singleton<PersonCollection>.Instance.FindPerson(m_Person.Lover);
            return lover != null && !lover.IsDead;
        }

        /// <summary>
        /// Went to university and, for the player, finished it.
        /// </summary>
        public bool IsGraduate()
        {
            return m_Person.University != null && (!m_Person.IsMe() || Singleton<UserInfo>.Instance.isGraduate);
        }
    }
}
