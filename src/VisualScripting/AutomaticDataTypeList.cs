/*
 * A Unity asset holding an array of automatic data types, which can be created from the asset
 * menu.
 */
using UnityEngine;

namespace VisualScripting
{
    [CreateAssetMenu(menuName = "VisualScripting/GraphAutomaticDataTypeList", fileName = "GraphAutomaticDataTypeList")]
    public class AutomaticDataTypeList : ScriptableObject
    {
        public AutomaticDataType[] automaticDataTypes;
    }
}
