using System.Collections.Generic;
using Localization;
using UnityEngine;

namespace MyLife
{
    /// <summary>
    /// The player or anyone they know. Every person made in play is registered in PersonCollection
    /// and saved with it; relations are kept as ids.
    /// </summary>
    public class Person
    {
        public int InstanceID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Name => LastName + FirstName;
        public Gender Gender { get; set; }
        public Sexuality Sexuality { get; set; }
        public int Age { get; set; }
        public string Appellation { get; set; }
        public string Country { get; set; }
        public string City { get; set; }
        public string Location { get; set; }
        public Avatar Avatar { get; set; } = new Avatar();

        public int Happiness { get; set; }
        public int Health { get; set; }
        public int Iq { get; set; }
        public int Looks { get; set; }
        public int Eq { get; set; }
        public int Moral { get; set; }
        public int PregnancyProbability { get; set; }
        public int Relationship { get; set; }

        /// <summary>This person's own money or salary, apart from the player's balance (UserInfo.Money).</summary>
        public int Money { get; set; }
        public BankAccount BankAccount { get; set; } = new BankAccount();

        public LifeStatus LifeStatus { get; set; }
        public string Occupation { get; set; }
        public bool IsDead { get; set; }
        public bool WhetherAccompanied { get; set; }

        public int? Father { get; set; }
        public int? Mother { get; set; }
        public int? Lover { get; set; }
        public List<int> Children { get; set; } = new List<int>();

        public string OtherSchoolName { get; set; }
        public int? University { get; set; }
        public List<string> Major { get; set; } = new List<string>();
        public int? Job { get; set; }
        public string Company { get; set; }
        public int JobTime { get; set; }
        public int? Military { get; set; }
        public int? MilitaryRank { get; set; }

        public List<string> Sicks { get; set; } = new List<string>();
        public List<string> Addictions { get; set; } = new List<string>();
        public List<int> MyCars { get; set; } = new List<int>();
        public List<int> MyEstates { get; set; } = new List<int>();

        /// <summary>
        /// A new random person (random gender, age 0). While a save is being read the loader
        /// fills the fields instead, so nothing is rolled or registered then.
        /// </summary>
        public Person()
        {
            if (!PersonCollection.Loading)
            {
                Init(Random.Range(0, 2) == 0 ? Gender.Male : Gender.Female, 0, null, null);
            }
        }

        /// <summary>
        /// A new person with random name and stats; a known father gives his last name.
        /// </summary>
        public Person(Gender gender, int age, int? father, int? mother)
        {
            Init(gender, age, father, mother);
        }

        private void Init(Gender gender, int age, int? father, int? mother)
        {
            Gender = gender;
            Age = age;
            Father = father;
            Mother = mother;
            var names = Database.Instance.GetDatabase<NameDatabase>();
            var fatherPerson = Singleton<PersonCollection>.Instance.FindPerson(father);
            LastName = fatherPerson != null ? fatherPerson.LastName : names?.GetRandomLastName();
            FirstName = gender == Gender.Male ? names?.GetRandomMaleName() : names?.GetRandomFemaleName();
            Happiness = Random.Range(50, 101);
            Health = Random.Range(60, 101);
            Iq = Random.Range(20, 101);
            Looks = Random.Range(20, 101);
            Eq = Random.Range(20, 101);
            Moral = Random.Range(30, 101);
            PregnancyProbability = Random.Range(30, 81);
            Relationship = Random.Range(40, 101);
            UpdateAvatar();
            Singleton<PersonCollection>.Instance.Add(this);
        }

        /// <summary>Picks the portrait that fits the current age and gender.</summary>
        public void UpdateAvatar()
        {
            var avatars = Database.Instance.GetDatabase<AvatarDatabase>();
            if (avatars != null)
            {
                Avatar.InstanceID = avatars.GetAvatarId(Gender, Age);
            }
        }

        public bool IsMe()
        {
            return UserInfo.HasInstance() && UserInfo.Instance.Me != null && UserInfo.Instance.Me.InstanceID == InstanceID;
        }

        public void Cure(string sick)
        {
            Sicks.Remove(sick);
        }

        /// <summary>
        /// The player's death opens the death notice (tombstone, save); a relative is marked dead
        /// and the funeral notice follows (with the inheritance, see Dialog.ShowDeathDialog).
        /// </summary>
        public void Dead(string reason)
        {
            if (!IsMe())
            {
                IsDead = true;
                LifeStatus = LifeStatus.Death;
            }
            Dialog.Instance().ShowDeathDialog(this, reason);
        }
    }

    /// <summary>A portrait kept by id; the sprite comes from AvatarDatabase.</summary>
    public class Avatar
    {
        public int InstanceID { get; set; }

        public Sprite Sprite => Database.Instance.GetDatabase<AvatarDatabase>()?.GetSprite(InstanceID);
    }
}
