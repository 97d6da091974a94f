using System.Collections.Generic;
using UnityEngine;

namespace MyLife
{
    public class UniversityDatabase : ScriptableObject
    {
        public List<University> Universities;

        public University GetUniversity(int? id)
        {
            return Universities.Find(u => u.InstanceID == id);
        }
    }

    public class University
    {
        public int InstanceID;
        public string Name;
        /// <summary>
        /// Lowest exam score admitted.
        /// </summary>
        public int RequiredScore;
        public int AnnualTuition;
        public int Years;
        public List<string> Majors;
        /// <summary>
        /// Condition method of the scholarship; empty grants it without checks.
        /// </summary>
        public string ScholarshipCondition = string.Empty;
        public List<string> ScholarshipConditionPara = new List<string>();

        public Sprite Icon => Resources.Load<Sprite>("UI/University/" + Name);
    }
}
