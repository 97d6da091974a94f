/*
 * Each Panel registers itself on Awake in a static dictionary keyed by its runtime type. Other
 * code can then fetch a panel by type or hide every active one, and showing and hiding are both
 * handed to Anim.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyLife
{
    public class Panel : MonoBehaviour
    {
        private static Dictionary<Type, Panel> s_Panels = new Dictionary<Type, Panel>();

        public void Awake()
        {
            // Dictionary.Add throws if a second panel with the same concrete type wakes, so only
            // one instance per type can register.
            s_Panels.Add(this.GetType(), this);
        }

        public static Panel GetPanel<T>()
        {
            // The lookup uses the exact type T, and a panel is stored under its own runtime type,
            // not under a base class.
            if (s_Panels.TryGetValue(typeof(T), out var panel))
            {
                return panel;
            }

            Debug.LogError("Not found panel");
            return null;
        }
        
        public static void HideAllPanel()
        {
            foreach (var keyValuePair in s_Panels)
            {
                var panel = keyValuePair.Value;
                if (panel.isActiveAndEnabled)
                {
                    keyValuePair.Value.HidePanel();
                }
            }
        }

        public void ShowPanel()
        {
            Anim.ShowPanel(gameObject);
        }

        public void HidePanel()
        {
            Anim.HidePanel(gameObject);
        }
    }
}
