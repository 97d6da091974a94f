namespace Localization
{
    /// <summary>
    /// The game ships one language: the keys are the Chinese texts and come back unchanged.
    /// </summary>
    public static class L
    {
        public static string GetString(string key)
        {
            return key;
        }
    }
}
