/*
 * Supplies random names from three asset lists. Person.Init takes a last name from here unless a
 * father supplies one, and a first name by gender.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyLife
{
    public class NameDatabase : ScriptableObject
    {
        public List<string> MaleNames;
        public List<string> FemaleNames;
        public List<string> LastNames;

        /// <summary>
        /// GetRandom's result is used directly as the index, so it has to stay below Count; an
        /// empty list has no valid index at all.
        /// </summary>
        public string GetRandomMaleName()
        {
            return MaleNames[Utility.Random.GetRandom(MaleNames.Count)];
        }

        public string GetRandomFemaleName()
        {
            return FemaleNames[Utility.Random.GetRandom(FemaleNames.Count)];
        }

        public string GetRandomLastName()
        {
            return LastNames[Utility.Random.GetRandom(LastNames.Count)];
        }
    }
}
