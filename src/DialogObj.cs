/*
 * Holds a dialog game object together with the AnimType it was constructed with.
 */
using UnityEngine;

namespace MyLife
{
    public class DialogObj
    {
        public GameObject Dialog;
        public AnimType AnimType;

        public DialogObj(GameObject dialog, AnimType animType)
        {
            Dialog = dialog;
            AnimType = animType;
        }
    }
}
