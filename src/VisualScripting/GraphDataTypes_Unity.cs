using System;
using UnityEngine;
using System.Reflection;
using System.IO;
using System.Linq;
using Object = UnityEngine.Object;

namespace VisualScripting
{
    //===================
    // ENUM
    //===================

    public class EnumDataType : ObjectDataType
    {
        //===========================================
        // INPUT VISUALS
        //===========================================

        public override void DrawSlotInput(string label, bool forceWidth)
        {
            // Only the force-width path draws the enum combo; otherwise drawing falls back to the
            // base object slot input.
            if (forceWidth)
            {
                // The value is stored boxed and cast back to int, so this assumes an int-backed
                // enum.
                m_value = Enum.ToObject(baseDataType.SystemType, StartEnum(label, baseDataType.SystemType, (int)m_value));
            }
            else
            {
                base.DrawSlotInput(label, forceWidth);
            }
        }

        /// <summary>
        /// Draws a combo of the enum's names and returns the picked value, or the passed value when
        /// the combo stays closed or nothing is clicked.
        /// </summary>
        public static int StartEnum(string label, Type type, int value, ImGuiComboFlags flags = ImGuiComboFlags.None, int[] ignore = null)
        {
            // The preview text comes from the current value; a value with no matching name gives a
            // null label.
            if(ImGui.BeginNodeCombo(label, System.Enum.GetName(type, value), flags))
            {
                string[] names = System.Enum.GetNames(type);

                System.Array values = System.Enum.GetValues(type);
                // Names and values share the same index, so skipping by index keeps the two arrays
                // in step.
                for(int i = 0; i < names.Length; ++i)
                {
                    // The ignore list holds positions in the declaration order, not enum values.
                    if(ignore != null && ignore.Contains(i))
                    {
                        continue;
                    }

                    // Unboxing to int throws for enums backed by any other integer type.
                    int v = (int)values.GetValue(i);
                    bool selected = value == v;
                    // Several entries may report selected in one frame; the last one in order
                    // wins.
                    ImGui.Selectable(names[i], ref selected, ImGuiSelectableFlags.None);
                    if (selected)
                    {
                        value = v;
                    }
                }

                ImGui.EndNodeCombo();
            }

            return value;
        }

        /// <summary>
        /// Enums link to raw objects or to the exact same enum type only; flow slots and null never
        /// link.
        /// </summary>
        public override bool IsCompatible(GraphDataType type)
        {
            if(type == null || type.GetType() == typeof(FlowDataType))
            {
                return false;
            }

            //connecting enums to objects is allowed
            if (type.GetType() == typeof(RawObjectDataType))
            {
                return true;
            }

            //enums only connect to the exact same enum type
            return baseDataType.SystemType == type.baseDataType.SystemType;
        }

        //===========================================
        // SAVE / LOAD
        //===========================================
        public override string SaveToString()
        {
            return m_value.ToString();
        }

        public override void LoadFromString(string data)
        {
            try
            {
                // Parse accepts a name or a numeric string; on failure the old value is kept and
                // only an error is logged.
                m_value = Enum.Parse(baseDataType.SystemType, data);
            }
            catch (Exception e)
            {
                Debug.LogError("failed loading enum : " + e.Message);
            }
        }
    }


    //=====================
    // STRUCT
    //=======================

    public class StructDataType : ObjectDataType
    {
        private static float charWidth = 8.5f;
        private static float padding = 30; //to account for the - buttons for int. because ints ar no longer a field data type

        /// <summary>
        /// Combines per-axis counts by taking the largest, so all fields of a vector can share one
        /// width.
        /// </summary>
        private void GetFigures(Vector2 vec2, out int fractionLength, out int decimalLength)
        {
            CountNumberOfSignificantFigures(vec2.x, out int xf, out int xd);
            CountNumberOfSignificantFigures(vec2.y, out int yf, out int yd);
            fractionLength = Mathf.Max(xf, yf);
            decimalLength = Mathf.Max(xd, yd);
        }

        private void GetFigures(Vector3 vec3, out int fractionLength, out int decimalLength)
        {
            CountNumberOfSignificantFigures(vec3.x, out int xf, out int xd);
            CountNumberOfSignificantFigures(vec3.y, out int yf, out int yd);
            CountNumberOfSignificantFigures(vec3.z, out int zf, out int zd);
            fractionLength = Mathf.Max(xf, yf, zf);
            decimalLength = Mathf.Max(xd, yd, zd);
        }

        /// <summary>
        /// Counts characters up to and including the decimal point as decimalLength, and fraction
        /// digits up to the last non-zero one. For "12.50", decimalLength is 3 and fractionLength
        /// is 1.
        /// </summary>
        private void CountNumberOfSignificantFigures(float x, out int fractionLength, out int decimalLength)
        {
            //surely theres a better way
            char[] str = x.ToString("R17").ToCharArray();
            bool decimalFound = false;
            fractionLength = 0;
            decimalLength = 0;
            for(int i=0; i < str.Length; ++i)
            {
                if (!decimalFound)
                {
                    ++decimalLength;
                    if(str[i] == '.')
                    {
                        decimalFound = true;
                    }
                }
                else
                {
                    if(str[i] != '0')
                    {
                        // The index is shifted by the characters before and including the point,
                        // giving the position of the last non-zero digit after it.
                        fractionLength = i - decimalLength + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Same linking rule as enums: raw objects or the exact same system type.
        /// </summary>
        public override bool IsCompatible(GraphDataType type)
        {
            if (type == null || type.GetType() == typeof(FlowDataType))
            {
                return false;
            }

            //connecting structs to objects is allowed. 
            //this is where the issue of incompatible unitytypes would arise from.
            //should probably need a check for similar unitytypes
            if (type.GetType() == typeof(RawObjectDataType))
            {
                return true;
            }

            return baseDataType.SystemType == type.baseDataType.SystemType;
        }

        //===========================================
        // SAVE / LOAD
        //===========================================
        public override string SaveToString()
        {
            // JsonUtility only writes serializable fields, so a struct without them saves as an
            // empty object.
            return JsonUtility.ToJson(m_value);
        }

        public override void LoadFromString(string data)
        {
            // The result replaces the whole value; a failed parse throws here, unlike the enum
            // loader.
            m_value = JsonUtility.FromJson(data, baseDataType.SystemType);
        }
    }

    //======================================
    // RAW OBJECT
    //===========================================

    //datatype which serves as a mere reference, input is not possible
    //connects to any other types and allows for highly volatile and potentially
    //volatile code
    public class RawObjectDataType : ObjectDataType
    {
        /// <summary>
        /// Writes a placeholder int so the stream layout matches other slot types; Deserialize must
        /// read it back.
        /// </summary>
        public override void Serialize(BinaryWriter stream)
        {
            stream.Write(0);
        }

        public override void Deserialize(BinaryReader stream)
        {
            stream.ReadInt32();
        }

        //===========================================
        // INPUT VISUALS
        //===========================================

        //unused, never shold be able to get input, but gone with
        //drawing something as a fallback.
        public override void DrawSlotInput(string label, bool forceWidth = false)
        {
            ImGui.Text("object");
        }

        //===========================================
        // SAVE / LOAD
        //===========================================
        public override string SaveToString()
        {
            return "";
        }

        public override void LoadFromString(string data)
        {

        }
    }

    /// <summary>
    /// Engine object slots hold no value; they only take one through a link.
    /// </summary>
    public class UnityObjectDataType : ObjectDataType
    {
        private string input = "self";

        //===========================================
        // INPUT VISUALS
        //===========================================

        //looks and behaves a bit off. drawing as input but always disabled. 
        //feel like it would've been better without input field at all.
        //however connection require the input space
        public override void DrawSlotInput(string label, bool forceWidth = false)
        {
            // The field is drawn disabled so it only keeps the space a link needs, and the text
            // never changes.
            ImGui.PushItemFlag(ImGuiItemFlags.Disabled, true);
            ImGui.InputTextField("##hide_label", ref input, "");
            ImGui.PopItemFlag();
        }

        /// <summary>
        /// Links to raw objects, the same type, or a target type this type can be assigned to, such
        /// as a base class or interface.
        /// </summary>
        public override bool IsCompatible(GraphDataType type)
        {
            if (type == null || type.GetType() == typeof(FlowDataType))
            {
                return false;
            }
            //Unity Objects can connect with objects. This is obviously rather volatile
            //since any object put here might not result in the same step each time.
            //User did need to connect actual object to get it however. 
            if (type.GetType() == typeof(RawObjectDataType))
            {
                return true;
            }

            Type me = baseDataType.SystemType;
            Type other = type.baseDataType.SystemType;

            // Direction matters: a derived-type output feeds a base-type input, not the other way
            // round.
            return other == me || other.IsAssignableFrom(me);
        }

        //===========================================
        // SAVE / LOAD
        //===========================================
        public override void Serialize(BinaryWriter stream)
        {
            stream.Write(0);
        }

        public override void Deserialize(BinaryReader stream)
        {
            stream.ReadInt32();
        }

        public override string SaveToString() { return ""; }
        public override void LoadFromString(string data) { }
    }

    public class UnityComponentDataType : UnityObjectDataType
    {
        /// <summary>
        /// Keeps the same single-int placeholder layout as the parent type.
        /// </summary>
        public override void Serialize(BinaryWriter stream)
        {
            stream.Write(0);
        }

        public override void Deserialize(BinaryReader stream)
        {
            stream.ReadInt32();
        }

        public override string SaveToString() { return ""; }
        public override void LoadFromString(string data) { }
    }
}
