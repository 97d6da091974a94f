using System.Collections.Generic;
using UnityEngine;

namespace MyLife
{
    public class CompanyDatabase : ScriptableObject
    {
        public List<Company> Companys;

        /// <summary>
        /// The job with this id in any company, or null.
        /// </summary>
        public Job GetJob(int? id)
        {
            foreach (var company in Companys)
            {
                var job = company.Jobs.Find(j => j.InstanceID == id);
                if (job != null)
                {
                    return job;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// A job list shared by every company name in CompanysName.
    /// </summary>
    public class Company
    {
        public List<string> CompanysName;
        public List<Job> Jobs;
    }

    public class Job
    {
        public int InstanceID;
        public string Name;
        /// <summary>
        /// Required major; empty when none is required.
        /// </summary>
        public string Major = string.Empty;
        public int SalaryMin;
        public int SalaryMax;
        /// <summary>
        /// Years of JobTime needed.
        /// </summary>
        public int ExperienceRequirement;
        public List<Function<bool>> Conditions = new List<Function<bool>>();

        public Vector2Int Salary => new Vector2Int(SalaryMin, SalaryMax);
        public Sprite Icon => Resources.Load<Sprite>("UI/Job/" + Name);
    }
}
