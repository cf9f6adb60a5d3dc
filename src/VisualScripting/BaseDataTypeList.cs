/*
 * A Unity asset that lists base data types, serialized by reference, and offers a linear lookup
 * from a system type.
 */
using System;
using UnityEngine;

namespace VisualScripting
{
    [CreateAssetMenu(menuName = "VisualScripting/BaseAutomaticDataTypeList", fileName = "GraphBaseDataTypeList")]
    public class BaseDataTypeList : ScriptableObject
    {
        [SerializeReference]
        public BaseDataType[] baseDataTypes;

        public BaseDataType GetBaseTypeFromSystemType(Type type)
        {
            foreach (var baseType in baseDataTypes)
            {
                // Either the exact type or its by-ref form matches, so ref and out parameter types
                // resolve to the same entry; the first match is returned, or null if none.
                if(baseType.SystemType == type || baseType.systemType.MakeByRefType() == type)
                {
                    return baseType;
                }
            }
            return null;
        }
    }
}
