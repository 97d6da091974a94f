// Stand-ins for the app-market SDK (ZenlelinMarkets) and the share SDK (Share): they log what they are asked.
using UnityEngine;

namespace ZenlelinMarkets
{
    public enum MarketsPlatform
    {
        Standalone,
        Oppo,
        Vivo
    }

    public sealed class ZenlelinMarketsManager
    {
        public static ZenlelinMarketsManager Instance { get; } = new ZenlelinMarketsManager();

        /// <summary>The market's exit: quits the application.</summary>
        public void Exit()
        {
            Debug.Log("ZenlelinMarkets: Exit");
            Application.Quit();
        }
    }
}

namespace Share
{
    public enum Platform
    {
        WEIXIN_CIRCLE
    }

    public sealed class ShareManager
    {
        public static ShareManager Instance { get; } = new ShareManager();

        public void Share(Platform platform)
        {
            Debug.Log("Share: " + platform);
        }
    }
}
