/*
 * Shows and hides panels by toggling their active flag; DialogAnim adds a DOTween growth effect to
 * popups that are already active.
 */
using DG.Tweening;
using UnityEngine;

namespace MyLife
{
    public static class Anim
    {
        /// <summary>
        /// Plays the show animation of an already active popup.
        /// </summary>
        public static void DialogAnim(GameObject dialog, AnimType type, float duration)
        {
            switch (type)
            {
                case AnimType.Scale:
                    // Resetting to zero first makes each show grow from nothing, even after an
                    // earlier tween left it full size; a type with no case plays nothing.
                    dialog.transform.localScale = Vector3.zero;
                    dialog.transform.DOScale(Vector3.one, duration);
                    break;
            }
        }

        public static void ShowPanel(GameObject panel)
        {
            panel.SetActive(true);
        }

        public static void HidePanel(GameObject panel)
        {
            panel.SetActive(false);
        }
    }
}
