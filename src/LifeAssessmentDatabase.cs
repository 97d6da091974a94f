using System.Collections.Generic;
using UnityEngine;

namespace MyLife
{
    /// <summary>
    /// Tombstone texts and life profiles, in priority order: the first whose conditions pass is
    /// used, and the last of each list has none.
    /// </summary>
    public class LifeAssessmentDatabase : ScriptableObject
    {
        public List<Assessment> LifeAssessments;
        public List<Assessment> LifeProfile;
    }

    public class Assessment
    {
        public string Content;
        public List<Function<bool>> AssessmentConditions = new List<Function<bool>>();
    }
}
