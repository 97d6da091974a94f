/*
 * Two plain value types: JobInfo pairs a salary with a job and company name, and JobInstance pairs
 * a salary with a UI Transform. Both are copied on assignment.
 */
using UnityEngine;

namespace MyLife
{
    public struct JobInfo
    {
        public int Salary;

        public Job Job;

        public string Company;
        
        public JobInfo(int salary, Job job, string company)
        {
            Salary = salary;
            Job = job;
            Company = company;
        }
    }

    public struct JobInstance
    {
        public int Salary;

        public Transform Transform;

        public JobInstance(int salary, Transform transform)
        {
            Salary = salary;
            Transform = transform;
        }
    }
}
