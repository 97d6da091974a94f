using UnityEngine;
using ZenlelinMarkets;

namespace MyLife
{
    public static class AppConfigure
    {
        /// <summary>
        /// The app market of this build.
        /// </summary>
        public static MarketsPlatform Platform => MarketsPlatform.Standalone;

        /// <summary>
        /// Switches the logger on or off.
        /// </summary>
        public static void LogEnable()
        {
            Debug.unityLogger.logEnabled = !Debug.unityLogger.logEnabled;
        }
    }
}
