// Stand-in for the ad service: the reward video is always ready and plays at once; calls are logged.
using UnityEngine;

namespace MyLife
{
    public class Advertisement : Singleton<Advertisement>
    {
        public void Init()
        {
            Debug.Log("Advertisement: Init");
        }

        public bool IsRewardVideoReady()
        {
            return true;
        }

        public void ShowRewardVideo()
        {
            Debug.Log("Advertisement: ShowRewardVideo");
        }
    }
}
