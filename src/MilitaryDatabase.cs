/*
 * Keeps military branches as asset data and looks them up by nullable id, as Person stores them:
 * GetMilitary finds a branch and GetMilitaryRank finds a rank within it. A null or unknown id
 * matches nothing, so either lookup returns null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyLife
{
    public class MilitaryDatabase : ScriptableObject
    {
        public List<Military> Militarys;

        public Military GetMilitary(int? id)
        {
            return Militarys.Find(m => m.InstanceID == id);
        }
    }

    public class Military
    {
        public int InstanceID;
        public string Name;
        /// <summary>
        /// Ranks from the lowest; [0] is the entry rank.
        /// </summary>
        public List<MilitaryRank> MilitaryRanks;
        public List<Function<bool>> ConditionMethods = new List<Function<bool>>();

        /// <summary>
        /// The sprite is loaded from Resources by Name each time Icon is read.
        /// </summary>
        public Sprite Icon => Resources.Load<Sprite>("UI/Military/" + Name);

        public MilitaryRank GetMilitaryRank(int? id)
        {
            return MilitaryRanks.Find(r => r.InstanceID == id);
        }
    }

    public class MilitaryRank
    {
        public int InstanceID;
        public string Name;
        public int Salary;
    }
}
