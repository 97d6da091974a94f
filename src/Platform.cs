using UnityEngine;

namespace MyLife
{
    /// <summary>
    /// Device feedback when a panel opens or closes; without a device it is logged.
    /// </summary>
    public static class Platform
    {
        public static void ShowPanelFeedback()
        {
            Debug.Log("ShowPanelFeedback");
        }

        public static void HidePanelFeedback()
        {
            Debug.Log("HidePanelFeedback");
        }
    }
}
