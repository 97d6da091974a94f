using UnityEngine;

namespace MyLife
{
    public class Database : Singleton<Database>
    {
        /// <summary>
        /// The database asset of type T from Resources/Database, or null when it is missing.
        /// </summary>
        public T GetDatabase<T>() where T : ScriptableObject
        {
            return Resources.Load<T>("Database/" + typeof(T).Name);
        }
    }
}
