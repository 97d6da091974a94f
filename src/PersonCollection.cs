using System.Collections.Generic;

namespace MyLife
{
    /// <summary>
    /// Every person of the current life by id (saved).
    /// </summary>
    public class PersonCollection
    {
        /// <summary>True while a save is read, so Person() leaves its fields to the loader.</summary>
        public static bool Loading;

        public int NextId { get; set; } = 1;

        public List<Person> Persons { get; set; } = new List<Person>();

        /// <summary>Gives the person the next free id and registers it.</summary>
        public void Add(Person person)
        {
            if (Persons.Contains(person))
            {
                return;
            }
            person.InstanceID = NextId++;
            Persons.Add(person);
        }

        public Person FindPerson(int? id)
        {
            return id == null ? null : Persons.Find(p => p.InstanceID == id.Value);
        }
    }
}
