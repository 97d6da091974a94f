namespace MyLife
{
    /// <summary>
    /// Static access point for a plain singleton, created on first use.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T m_Instance;

        public static T Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new T();
                }
                return m_Instance;
            }
        }

        public static bool HasInstance()
        {
            return m_Instance != null;
        }

        /// <summary>
        /// Replaces the instance (a loaded save); null clears it.
        /// </summary>
        public static void SetInstance(T instance)
        {
            m_Instance = instance;
        }
    }
}
