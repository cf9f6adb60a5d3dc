/*
 * A Unity asset holding an array of automatic classes, which can be created from the asset menu.
 */
using UnityEngine;

namespace VisualScripting
{
    [CreateAssetMenu(menuName = "VisualScripting/BaseAutomaticClassList", fileName = "GraphAutomaticClassList")]
    public class AutomaticClassList : ScriptableObject
    {
        public AutomaticClass[] automaticClasses;
    }
}
