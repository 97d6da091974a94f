using UnityEngine;

namespace MyLife
{
    /// <summary>
    /// Scene singleton: the one live instance of T, found again when the cached one is gone.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T m_Instance;

        public static T Instance()
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType<T>(true);
            }
            return m_Instance;
        }
    }
}
