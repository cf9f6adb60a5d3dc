/*
 * Defines the value types a graph slot can carry. The base class does nothing and has a null
 * value; FlowDataType is compatible only with another exact FlowDataType. ObjectDataType stores a
 * boxed value of its base data type's system type, draws an ImGui editor for it and serializes it
 * through ModReflectionTypes. PrimitiveDataType narrows compatibility to matching system types.
 * Initialize must run before the value is used, since it sets the default from baseDataType.
 */
using System;
using System.IO;
using UnityEngine;

namespace VisualScripting
{
    public class GraphDataType
    {
        /// <summary>
        /// ObjectDataType reads SystemType from this field in Initialize, when drawing and when
        /// serializing.
        /// </summary>
        public BaseDataType baseDataType;

        public virtual void Serialize(BinaryWriter stream)
        {

        }

        public virtual void Deserialize(BinaryReader stream)
        {

        }

        public virtual string SaveToString()
        {
            return "";
        }

        public virtual void LoadFromString(string data)
        {

        }

        public virtual void DrawSlotInput(string label, bool forceWidth = false)
        {

        }

        public virtual bool IsCompatible(GraphDataType type)
        {
            return false;
        }

        public virtual void Initialize()
        {

        }

        /// <summary>
        /// Logs an error and hands the stream to ModReflectionTypes.SkipType with the same size
        /// setting used for writing.
        /// </summary>
        public static void SkipReadingType(BinaryReader stream)
        {
            Debug.LogError("Skipping reading type");

            ModReflectionTypes.SkipType(stream, SafeSerialization.Size);
        }

        /// <summary>
        /// The base value is always null, and writes to it are ignored.
        /// </summary>
        public virtual object Value
        {
            get { return null; }
            set { }
        }
    }

    public class FlowDataType : GraphDataType
    {
        public override bool IsCompatible(GraphDataType type)
        {
            if (type == null) return false;
            // An exact type match is required, so a subclass of FlowDataType would not count.
            return type.GetType() == typeof(FlowDataType);
        }
    }

    public class ObjectDataType : GraphDataType
    {
        protected object m_value;

        public override void Initialize()
        {
            // Sets the default value for the system type.
            m_value = TypeHelper.GetDefaultValue(baseDataType.SystemType);
        }

        /// <summary>
        /// This property is passed by name to DrawValue, WriteType and ReadType together with
        /// typeof(ObjectDataType), so its name must stay in step with those calls.
        /// </summary>
        public override object Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        public override void DrawSlotInput(string label, bool forceWidth = false)
        {
            // A plain object type has no editor.
            if (baseDataType.SystemType == typeof(object))
            {
                return;
            }

            if(baseDataType.SystemType == typeof(Color) || baseDataType.SystemType == typeof(Color32))
            {
                var isColor32 = baseDataType.SystemType == typeof(Color32);
                // Color32 is converted to Color for the picker and back afterward, so the stored
                // value keeps its boxed type.
                var col = isColor32 ? (Color)(Color32)m_value : (Color)m_value;
                ImGui.ColorEdit4("##hidelabel_" + label, ref col, ImGuiColorEditFlags.NoInputs | ImGuiColorEditFlags.NoSidePreview | ImGuiColorEditFlags.AlphaPreviewHalf);
                if (isColor32)
                {
                    m_value = (Color32)col;
                }
                else
                {
                    m_value = col;
                }
                return;
            }

            // forceWidth fixes the field width at 100 and puts the label on the right; the label
            // flag and the width are reset after drawing.
            if (forceWidth)
            {
                ModEditorGui.StartLabelAlign(this);
                ModEditorGui.forceRightSideLabel = true;
                ModEditorGui.StartForceItemWidth(100f);
            }

            if (baseDataType != null && baseDataType.SystemType != null)
            {
                ModEditorGui.DrawValue(this, "Value", typeof(ObjectDataType), baseDataType.SystemType, label);
            }

            if (forceWidth)
            {
                ModEditorGui.forceRightSideLabel = false;
                ModEditorGui.EndForceItemWidth();
            }
        }

        public override void Serialize(BinaryWriter stream)
        {
            // Nothing is written for a plain object type, and Deserialize reads nothing for one,
            // which keeps the stream aligned.
            if (baseDataType.SystemType == typeof(object))
            {
                return;
            }

            ModReflectionTypes.WriteType(stream, this, "Value", typeof(ObjectDataType), baseDataType.SystemType, SafeSerialization.Size);
        }

        public override void Deserialize(BinaryReader stream)
        {
            if (baseDataType.SystemType == typeof(object))
            {
                return;
            }

            ModReflectionTypes.ReadType(stream, this, "Value", typeof(ObjectDataType), baseDataType.SystemType, SafeSerialization.Size);
        }

        public override bool IsCompatible(GraphDataType type)
        {
            // Any non-null type except flow is accepted.
            if (type == null || type.GetType() == typeof(FlowDataType))
            {
                return false;
            }

            return true;
        }

        public override string SaveToString()
        {
            return m_value.ToString();
        }

        public override void LoadFromString(string data)
        {
            // Initialize first puts the system type's default into m_value, so the switch below
            // picks its parser by that default's type. Example: an int system type gives 0, and
            // "42" is then parsed to 42. Types not listed keep their default.
            Initialize();

            try
            {
                switch (m_value)
                {
                    case bool b:
                        m_value = bool.Parse(data);
                        break;
                    case short s:
                        m_value = short.Parse(data);
                        break;
                    case int i:
                        m_value = int.Parse(data);
                        break;
                    case float f:
                        m_value = float.Parse(data);
                        break;
                    case string s:
                        m_value = data;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                // A parse failure is logged, and m_value stays at its default.
                Debug.LogError("Failed loading primitive data type" + e.Message);
            }
        }
    }

    public class PrimitiveDataType : ObjectDataType
    {
        public override bool IsCompatible(GraphDataType type)
        {
            // Flow never matches and a plain ObjectDataType always does; otherwise both system
            // types must be equal. Example: int with int is compatible, int with float is not.
            if (type == null || type.GetType() == typeof(FlowDataType))
            {
                return false;
            }

            if(type.GetType() == typeof(ObjectDataType))
            { 
                return true;
            }

            return baseDataType.SystemType == type.baseDataType.SystemType;
        }
    }
}
