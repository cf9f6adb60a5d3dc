using System;
using UnityEngine;

namespace VisualScripting
{
    public class GraphUtility
    {
        /// <summary>
        /// Takes in a guid for the datatype and returns an instance of the datatype initialized correctly.
        /// </summary>
        /// <param name="dataTypeGuid">guid of the datatype sort of like id but longer</param>
        /// <returns>returns a new instance of the datatype initialized correctly</returns>
        public static GraphDataType CreateDataType(string dataTypeGuid)
        {
            // Throws a format exception when the string is not a valid GUID.
            SerializableGuid guid = new SerializableGuid(new Guid(dataTypeGuid));
            BaseDataType bdt = GraphDefinitionSystem.instance.GetDataTypeFromGUID(guid);
            if (bdt == null)
            {
                Debug.LogError("failed finding base type with guid {" + (string)guid + "}");
                return null;
            }

            GraphDataType data = null;
            //create the correct type
            switch (bdt.typeClass)
            {
                case DataTypeClass.Primitive:
                    data = new PrimitiveDataType();
                    break;

                case DataTypeClass.Struct:
                    data = new StructDataType();
                    break;

                case DataTypeClass.Enum:
                    data = new EnumDataType();
                    break;

                case DataTypeClass.Object:
                    data = new RawObjectDataType();
                    break;

                case DataTypeClass.UnityComponent:
                    data = new UnityComponentDataType();
                    break;

                case DataTypeClass.UnityObject:
                    data = new UnityObjectDataType();
                    break;
            }

            // The base type must be set before Initialize, which reads it.
            data.baseDataType = bdt;
            data.Initialize();

            return data;
        }
    }
}
