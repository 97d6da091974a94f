using System.Collections.Generic;
using UnityEngine;

namespace MyLife
{
    /// <summary>
    /// Question pools. A pool must hold more questions than one run asks: the callers redraw until
    /// an unused question comes.
    /// </summary>
    public class QuestionDatabase : ScriptableObject
    {
        public List<Question> JuniorHighSchool;
        public List<Question> CollegeEntrance;
        public List<Question> SuperBrain;

        public Question RandomTheAcademicTestForTheJuniorHighSchoolStudents()
        {
            return JuniorHighSchool[Utility.Random.GetRandom(JuniorHighSchool.Count)];
        }

        public Question RandomTheNationalCollegeEntranceExamination()
        {
            return CollegeEntrance[Utility.Random.GetRandom(CollegeEntrance.Count)];
        }

        public Question RandomSuperBrainQuestions()
        {
            return SuperBrain[Utility.Random.GetRandom(SuperBrain.Count)];
        }
    }

    public class Question
    {
        public string Content;
        /// <summary>
        /// The answers; [0] is the right one.
        /// </summary>
        public List<string> Answer;
        /// <summary>
        /// Resources path of the question's picture; empty when it has none.
        /// </summary>
        public string Picture;

        public Sprite Icon => string.IsNullOrEmpty(Picture) ? null : Resources.Load<Sprite>(Picture);
    }
}
