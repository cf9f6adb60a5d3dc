/*
 * Builds the C# source text of a mod component from a visual script asset. Callers set the script,
 * the base class or script type and any extra namespaces, then call Generate. Generate writes the
 * using lines, a class header, an Awake that registers the component, one field per graph
 * variable, an Initialize method and code for each graph, then reindents the text with
 * IndentString. In hybrid mode graphs are not compiled: each event becomes a stub that forwards
 * its arguments to a VisualScriptInstance, which runs the graph at runtime.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class ScriptGenerator {
    /// <summary>
    /// Source asset whose name becomes the generated class name and whose variables and graphs
    /// drive the class body.
    /// </summary>
    private PummelVisualScript m_script;
    /// <summary>
    /// Each entry becomes one using line, in insertion order; duplicates are not removed.
    /// </summary>
    private List<string> m_namespaces = new List<string>();
    private string m_baseClass = "";
    private string m_className = "DefaultClass";

    public string BaseClass {
        get {
            return m_baseClass;
        }
        set {
            m_baseClass = value;
        }
    }

    /// <summary>
    /// Write-only shortcut that replaces BaseClass with the mod base class for each script type; a
    /// value not listed leaves BaseClass unchanged.
    /// </summary>
    public VisualScriptType ScriptType {
        set {
            switch (value) {
            case VisualScriptType.Basic:
                m_baseClass = "MonoBehaviour";
                break;
            case VisualScriptType.MinigameController:
                m_baseClass = "MOD_MinigameController";
                break;
            case VisualScriptType.MinigamePlayer:
                m_baseClass = "MOD_MinigamePlayer";
                break;
            case VisualScriptType.Item:
                m_baseClass = "MOD_Item";
                break;
            case VisualScriptType.MovingMinigamePlayer:
                m_baseClass = "MOD_MovingPlayer";
                break;
            }
        }
    }

    public string ClassName {
        get {
            return m_className;
        }
        set {
            m_className = value;
        }
    }

    public PummelVisualScript Script {
        get {
            return m_script;
        }
        set {
            m_script = value;
        }
    }

    /// <summary>
    /// Namespaces every generated file gets, written before any added through AddNamespace.
    /// </summary>
    public ScriptGenerator () {
        m_namespaces.Add("UnityEngine");
        m_namespaces.Add("System.Collections");
        m_namespaces.Add("System.Collections.Generic");
        m_namespaces.Add("WELLAVIO.Net");
    }

    public void AddNamespace (string ns) {
        m_namespaces.Add(ns);
    }

    /// <summary>
    /// With hybridScript true, the generated Initialize has to be called with the script asset
    /// before events arrive; until then each forwarded event only logs an error from
    /// VisualScriptInstance.ExecuteEvent.
    /// </summary>
    public string Generate (bool hybridScript) {
        StringBuilder code = new StringBuilder("", 1024);
        foreach (string ns in m_namespaces) {
            code.AppendFormat("using {0};\n", ns);
        }

        code.Append("\n[ModScript]");
        // The class is named after the script asset: for example, an asset named Door with an Item
        // script type gives public class Door : MOD_Item, IVisualScriptComponent.
        code.AppendFormat("\npublic class {0} : {1}, IVisualScriptComponent", m_script.name, m_baseClass);
        code.Append("\n{\n");

        // Every non-MonoBehaviour base gets a PublishedFileID fixed at generation time to the
        // workshop item of the mod active at that moment.
        if (m_baseClass != "MonoBehaviour") {
            code.Append(string.Format("public ulong PublishedFileID => {0};\n\n", WorkshopController.CurrentActiveMod.workshopItem.publishedFileId));
        }

        if (hybridScript) {
            code.Append("VisualScriptInstance m_scriptInstance = new VisualScriptInstance();\n\n");
        }

        // The generated Awake only hands the component to its ModScriptReference. A graph's own
        // Awake event becomes CustomAwake below.
        code.Append("public void Awake()\n{\n");
        // The ModScriptReference on the same GameObject receives this component as its
        // scriptObject when Awake runs.
        code.Append("GetComponent<ModScriptReference>().scriptObject = this;\n\n");
        code.Append("}\n");

        if (m_script != null) {
            foreach (VisualScripting.GraphVariable variable in m_script.Variables) {
                if (variable.DataType == null || variable.DataType.baseDataType == null) {
                    continue;
                }

                Type systemType = variable.DataType.baseDataType.systemType;
                string typeName = variable.DataType.baseDataType.QualifiedTypeName;
                string variableName = variable.Name;
                string initialValue = GenerateConstantString(variable.DataType, variable.Value);
                // Public or private matters in hybrid mode: VisualScriptInstance finds variables
                // by public instance field lookup, so variables written as private are not
                // reachable through its GetVariable and SetVariable.
                string access = variable.IsPublic ? "public" : "private";

                // A synced variable is wrapped in a network type and tagged with NetSend. For
                // example, a public Vector3 named pos with value (1, 2, 3), owner Owner and
                // AlwaysSend gives [NetSend(-1, NetSendOwner.OWNER, NetSendFlags.ALWAYS_SEND)]
                // followed by public NetVec3 pos = new NetVec3(new Vector3(1, 2, 3));.
                if (variable.NetworkSync) {
                    string netTypeName = "";
                    string sendFlags = variable.AlwaysSend ? "ALWAYS_SEND" : "NONE";
                    string sendOwner = variable.Owner == VisualScripting.GraphVariableNetworkOwner.Owner ? "OWNER" : "SERVER";

                    if (systemType == typeof(Vector2)) {
                        netTypeName = "NetVec2";
                        initialValue = "new NetVec2(" + initialValue + ")";
                    } else if (systemType == typeof(Vector3)) {
                        netTypeName = "NetVec3";
                        initialValue = "new NetVec3(" + initialValue + ")";
                    } else {
                        // Types other than Vector2 and Vector3 use the generic NetVar, with the
                        // qualified type name as argument and the literal passed to its
                        // constructor.
                        netTypeName = "NetVar<" + typeName + ">";
                        initialValue = "new " + netTypeName + "(" + initialValue + ")";
                    }

                    code.AppendFormat("[NetSend(-1, NetSendOwner.{0}, NetSendFlags.{1})]\n", sendOwner, sendFlags);
                    code.AppendFormat("{0} {1} {2} = {3};\n", access, netTypeName, variableName, initialValue);
                } else {
                    // An empty literal, as for types GenerateConstantString does not handle,
                    // leaves the field without an initializer. Otherwise a private float of 1.5,
                    // for example, gives private, the type name, the variable name and = 1.5f.
                    code.AppendFormat(initialValue == "" ? "{0} {1} {2};\n" : "{0} {1} {2} = {3};\n", access, typeName, variableName, initialValue);
                }
            }

            code.Append("\n");
            code.Append("public void Initialize(PummelVisualScript scriptReference)\n{\n");
            // In hybrid mode Initialize builds the runtime graphs on m_scriptInstance; otherwise
            // its body is empty.
            code.Append(hybridScript ? "m_scriptInstance.InitializeFromScript(scriptReference, this); \n}\n\n" : "}\n\n");

            foreach (VisualScripting.Graph graph in m_script.Graphs) {
                if (hybridScript) {
                    // Only Event and ModEvent nodes are emitted in hybrid mode; all other nodes
                    // stay in the graph that VisualScriptInstance runs.
                    List<VisualScripting.GraphNode> eventNodes = new List<VisualScripting.GraphNode>();
                    foreach (VisualScripting.GraphNode node in graph.Nodes) {
                        if (node.BaseNode.nodeType == VisualScripting.NodeType.Event || node.BaseNode.nodeType == VisualScripting.NodeType.ModEvent) {
                            eventNodes.Add(node);
                        }
                    }

                    bool hasCustomAwake = false;
                    foreach (VisualScripting.GraphNode eventNode in eventNodes) {
                        string methodName = eventNode.BaseNode.targetMemberName;
                        // The method is renamed, but the forwarded event name stays Awake, which
                        // is the key RuntimeGraph registers the event node under.
                        if (eventNode.BaseNode.targetMemberName == "Awake") {
                            methodName = "CustomAwake";
                            hasCustomAwake = true;
                        }

                        // ModEvent methods are emitted with override, so the base class needs a
                        // virtual or abstract member of that name for the output to compile.
                        if (eventNode.BaseNode.nodeType == VisualScripting.NodeType.ModEvent) {
                            code.AppendFormat("public override void {0} (", methodName);
                        } else {
                            code.AppendFormat("public void {0} (", methodName);
                        }

                        bool firstParameter = true;
                        string arguments = "";
                        foreach (VisualScripting.GraphSlot slot in eventNode.Slots) {
                            // Each non-flow output slot becomes one parameter, in slot order, and
                            // the same names are passed on as event arguments. For example, an
                            // OnTriggerEnter event with a Collider output named other gives a
                            // method taking the collider type and other, which calls
                            // m_scriptInstance.ExecuteEvent("OnTriggerEnter", other).
                            if (!slot.BaseSlot.isFlow && slot.BaseSlot.slotType == VisualScripting.SlotType.Output) {
                                if (!firstParameter) {
                                    code.Append(",");
                                    arguments += ",";
                                }
                                code.AppendFormat("{0} {1}", slot.DataType.baseDataType.QualifiedTypeName, slot.BaseSlot.name);
                                arguments += slot.BaseSlot.name;
                                firstParameter = false;
                            }
                        }

                        code.Append(")\n{\n");
                        if (arguments != "") {
                            code.AppendFormat("m_scriptInstance.ExecuteEvent(\"{0}\", {1});\n", eventNode.BaseNode.targetMemberName, arguments);
                        } else {
                            code.AppendFormat("m_scriptInstance.ExecuteEvent(\"{0}\");\n", eventNode.BaseNode.targetMemberName);
                        }
                        code.Append("}\n\n");
                    }

                    // The class graph always ends up with exactly one CustomAwake, so callers can
                    // invoke it without checking.
                    if (graph.GraphType == VisualScripting.VisualScriptingGraphType.Class && !hasCustomAwake) {
                        code.Append("public void CustomAwake() { }\n\n");
                    }
                } else {
                    // SetTemporaryLinks is called before any node of this graph generates code.
                    graph.SetTemporaryLinks();
                    List<VisualScripting.GraphNode> rootNodes = new List<VisualScripting.GraphNode>();
                    foreach (VisualScripting.GraphNode node in graph.Nodes) {
                        // Function inputs are also roots in this mode, so function graphs produce
                        // code from their entry node.
                        if (node.BaseNode.nodeType == VisualScripting.NodeType.Event || node.BaseNode.nodeType == VisualScripting.NodeType.ModEvent || node.BaseNode.nodeType == VisualScripting.NodeType.FunctionInput) {
                            rootNodes.Add(node);
                        }
                    }

                    foreach (VisualScripting.GraphNode rootNode in rootNodes) {
                        StringBuilder nodeCode = new StringBuilder();
                        rootNode.GenerateCode(graph, nodeCode, ExecutionPath.Flow);
                        code.Append(nodeCode.ToString());
                    }
                }
            }
        } else {
            Debug.LogError("m_script == null");
        }

        code.Append("\n}\n");
        return IndentString(code.ToString());
    }

    /// <summary>
    /// Adds one tab per open brace after each newline and drops a tab at the character just before
    /// a closing brace, so the line holding } sits at the outer level. For a\n{\nb\n}\n, the {
    /// raises the level to one tab, and the newline before b gets a tab. At the newline just before
    /// }, the level falls back to zero, so } stays at column 0.
    /// </summary>
    private string IndentString (string codeStr) {
        string indent = "";
        for (int i = 0; i < codeStr.Length; i++) {
            char c = codeStr[i];
            if (c == '{') {
                indent += "\t";
            }
            // Checked before the newline test on the same character, so the newline right before a
            // } already gets the reduced indent.
            if (indent.Length > 0 && i + 1 <= codeStr.Length - 1 && codeStr[i + 1] == '}') {
                indent = indent.Substring(0, indent.Length - 1);
            }
            if (indent.Length > 0 && c == '\n') {
                codeStr = codeStr.Insert(i + 1, indent);
                // Steps over the inserted tabs so they are not scanned again.
                i += indent.Length;
            }
        }
        return codeStr;
    }

    /// <summary>
    /// Returns a C# literal for a stored value, or an empty string when no literal applies. The
    /// branch depends on whether dataType.Value is set: primitive and enum literals come from the
    /// value argument, and struct literals come from dataType.Value itself. With dataType.Value
    /// null, Unity component and object types give null and everything else gives an empty string.
    /// </summary>
    public static string GenerateConstantString (VisualScripting.GraphDataType dataType, object value) {
        if (dataType == null) {
            Debug.LogError("cannot generate constant string, datatype or value is null");
            return "";
        }

        if (dataType.Value != null) {
            Type systemType = dataType.baseDataType.systemType;
            if (dataType.baseDataType.typeClass == VisualScripting.DataTypeClass.Primitive) {
                if (systemType == typeof(bool)) {
                    return (bool)value ? "true" : "false";
                }
                // Floats use the invariant culture plus an f suffix: 0.5 gives 0.5f even where the
                // system culture writes 0,5.
                if (systemType == typeof(float)) {
                    return string.Format("{0}{1}", ((float)value).ToString(CultureInfo.InvariantCulture), "f");
                }
                if (systemType == typeof(int)) {
                    return ((int)value).ToString();
                }
                if (systemType == typeof(uint)) {
                    return ((uint)value).ToString();
                }
                if (systemType == typeof(long)) {
                    return ((long)value).ToString();
                }
                if (systemType == typeof(ulong)) {
                    return ((ulong)value).ToString();
                }
                if (systemType == typeof(short)) {
                    return ((short)value).ToString();
                }
                if (systemType == typeof(ushort)) {
                    return ((ushort)value).ToString();
                }
                // Strings are quoted after EscapeString, so quotes, backslashes and line breaks
                // inside the value are written as escape sequences.
                if (systemType == typeof(string)) {
                    return string.Format("\"{0}\"", EscapeString((string)value));
                }
                if (systemType == typeof(double)) {
                    return string.Format("{0}", ((double)value).ToString(CultureInfo.InvariantCulture));
                }
                if (systemType == typeof(byte)) {
                    return ((byte)value).ToString();
                }
                if (systemType == typeof(char)) {
                    return string.Format("'{0}'", ((char)value).ToString());
                }
            } else if (dataType.baseDataType.typeClass == VisualScripting.DataTypeClass.Struct) {
                if (systemType == typeof(Vector2)) {
                    Vector2 vector2 = (Vector2)dataType.Value;
                    // Struct components are formatted in the invariant culture, so decimals use a
                    // dot whatever the system culture.
                    return string.Format(CultureInfo.InvariantCulture, "new Vector2({0}, {1})", vector2.x, vector2.y);
                }
                if (systemType == typeof(Vector3)) {
                    Vector3 vector3 = (Vector3)dataType.Value;
                    return string.Format(CultureInfo.InvariantCulture, "new Vector3({0}, {1}, {2})", vector3.x, vector3.y, vector3.z);
                }
                if (systemType == typeof(Vector4)) {
                    Vector4 vector4 = (Vector4)dataType.Value;
                    return string.Format(CultureInfo.InvariantCulture, "new Vector4({0}, {1}, {2}, {3})", vector4.x, vector4.y, vector4.z, vector4.w);
                }
                if (systemType == typeof(Color)) {
                    Color color = (Color)dataType.Value;
                    return string.Format(CultureInfo.InvariantCulture, "new Color({0}, {1}, {2}, {3})", color.r, color.g, color.b, color.a);
                }
                if (systemType == typeof(Color32)) {
                    Color32 color32 = (Color32)dataType.Value;
                    // Color32 components are bytes, so they are written as whole numbers.
                    return string.Format("new Color32({0}, {1}, {2}, {3})", color32.r, color32.g, color32.b, color32.a);
                }
                if (systemType == typeof(Rect)) {
                    Rect rect = (Rect)dataType.Value;
                    return string.Format(CultureInfo.InvariantCulture, "new Rect({0},{1},{2},{3})", rect.x, rect.y, rect.width, rect.height);
                }
                if (systemType == typeof(Quaternion)) {
                    Quaternion quaternion = (Quaternion)dataType.Value;
                    return string.Format(CultureInfo.InvariantCulture, "new Quaternion({0}, {1}, {2}, {3})", quaternion.x, quaternion.y, quaternion.z, quaternion.w);
                }
            } else if (dataType.baseDataType.typeClass == VisualScripting.DataTypeClass.Enum) {
                // Enums are written as the full type name, a dot and the member name GetEnumName
                // finds for the value.
                return string.Format("{0}.{1}", systemType.ToString(), systemType.GetEnumName(value));
            }
        } else if (dataType.baseDataType.typeClass == VisualScripting.DataTypeClass.UnityComponent || dataType.baseDataType.typeClass == VisualScripting.DataTypeClass.UnityObject) {
            // Reached only when dataType.Value is null, so Unity object and component fields start
            // as null.
            return "null";
        }

        return "";
    }

    /// <summary>
    /// Backslashes are escaped first, so the backslashes added for quotes and control characters
    /// are not doubled; a null string gives an empty one.
    /// </summary>
    private static string EscapeString (string s) {
        if (s == null) {
            return "";
        }
        return s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t");
    }
}
