/*
 * A ScriptableObject list of illnesses looked up by exact name. Each entry holds a severity, a
 * cure chance, a treatment price range and an icon loaded by its name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyLife
{
    public class SickDatabase : ScriptableObject
    {
        public List<Sick> Sicks;

        public Sick GetSick(string name)
        {
            // List.Find returns the first match, or null when no illness has that name.
            return Sicks.Find(s => s.Name == name);
        }
    }

    public class Sick
    {
        public string Name;
        public Severity Severity;
        /// <summary>
        /// Cure chance in percent.
        /// </summary>
        public int CureProbability;
        public int PriceMin;
        public int PriceMax;

        /// <summary>
        /// Treatment price range.
        /// </summary>
        public Vector2 RangePrice => new Vector2(PriceMin, PriceMax);
        public Sprite Icon => Resources.Load<Sprite>("UI/Sick/" + Name);
    }
}
