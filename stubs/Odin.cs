// Stand-in for Odin Inspector's SerializedScriptableObject (Sirenix.OdinInspector).
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public class SerializedScriptableObject : ScriptableObject
    {
    }
}
