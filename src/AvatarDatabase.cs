using System.Collections.Generic;
using UnityEngine;

namespace MyLife
{
    public class AvatarDatabase : ScriptableObject
    {
        public List<AvatarEntry> Avatars;

        /// <summary>
        /// Portrait of the avatar with this id, or null for an unknown id.
        /// </summary>
        public Sprite GetSprite(int id)
        {
            return Avatars.Exists(a => a.InstanceID == id) ? Resources.Load<Sprite>("UI/Avatar/" + id) : null;
        }

        /// <summary>
        /// Id of the first avatar for this gender whose age band holds the age, or -1.
        /// </summary>
        public int GetAvatarId(Gender gender, int age)
        {
            var avatar = Avatars.Find(a => a.Gender == gender && a.MinAge <= age && age <= a.MaxAge);
            return avatar == null ? -1 : avatar.InstanceID;
        }
    }

    public class AvatarEntry
    {
        public int InstanceID;
        public Gender Gender;
        public int MinAge;
        public int MaxAge;
    }
}
