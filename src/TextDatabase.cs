/*
 * Asset-held name lists; NewLife draws the birth city from Cities and leaves it empty when the
 * list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyLife
{
    public class TextDatabase : ScriptableObject
    {
        /// <summary>
        /// Bar names.
        /// </summary>
        public List<string> Clubs;
        public List<string> Movies;
        public List<string> Cities;
    }
}
