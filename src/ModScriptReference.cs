using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ModSystem.Logic;
using UnityEngine;

[ModSerialized(typeof(ModScriptReference), "Script", "\uF15C", false, ModBehaviourLoadPriority.Default, ComponentIconColor.White, "Default", PummelModTypeFlags.All, true)]
public class ModScriptReference : ModBehaviour
{
    // Repeats the scriptType enum from the scriptable object but this enum can be set by the modder
    public ModScriptReferenceType ScriptType { 
        get { return m_scriptType; } 
        set { m_scriptType = value; } }

    [UnityEngine.SerializeField]
    private ModScriptReferenceType m_scriptType;
    // Determines the scriptable object we'll use to create or override the dataset on the gameObject with
    public SerializableGuid guidRef { 
        get { return (string)null; } 
        set { } }


    /// <summary>
    /// These are the fields captured from the script type, and their order matches the byte layout
    /// of scriptValues. Changing the list invalidates bytes that were written earlier.
    /// </summary>
    public List<ReflectedProperty> m_reflectedProperties = new List<ReflectedProperty>();

    //    Don't disable this one, if you do, the duplicate code breaks.
    public SerializableGuid m_guidRef = SerializableGuid.Empty;

    [UnityEngine.SerializeField]
    public byte[] m_scriptValues;

    public PummelVisualScript VisualScript
    {
        //Scriptable object that we store / compare / grab the type of and apply onto the gameObject
        get { return m_visualScriptReference; }
        set
        {
            // Static scripts ignore assignment, so neither the reference nor m_guidRef changes.
            if (ScriptType == ModScriptReferenceType.Static)
                return;

            // This used to check if the values were the same, but in the case of prefab instance changes, the values
            // would be the same, yet the script wouldn't be persisted when spawned.
            if ((value != null))
            {
                // A new component is only built when the script changes or m_forceUpdate is set.
                // Assigning the same script again keeps the existing component and its values.
                if (m_forceUpdate || (m_visualScriptReference == null || m_visualScriptReference != value))
                {
                    m_visualScriptReference = value;
                    ResetScript();
                    Setup(value.name);
                }
                    
            }
            if (value != null)
            {
                m_guidRef = value.guid;
            }
            m_visualScriptReference = value;
        }
    }
    private bool m_forceUpdate = false;
    private PummelVisualScript m_visualScriptReference;
    // Script object is the monobehaviour (instansiated class) that has all the custom values set by the modder. 
    // Can be used in the unity editor
    // ScriptValues are the serialized values of scriptObject
    public byte[] scriptValues
    {
        //We serialize the values from the visualScriptObject to what's shown in the inspector, then return that
        get
        {


            // The bytes are produced fresh from scriptObject on every read, using the order in
            // m_reflectedProperties. They are not the cached m_scriptValues.
            using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
            {
                writer.WriteTypes(m_reflectedProperties.ToArray(), scriptObject);
                return ((MemoryStream)writer.BaseStream).ToArray();
            }
        }
        //When we set this in the editor we write to the class we grab with scriptableObject
        set
        {
            // A copy is cached first, so the values can be reapplied once a failed compile is
            // later fixed.
            m_scriptValues = value;
            using (BinaryReader reader = new BinaryReader(new MemoryStream(value)))
            {

                var tempProperties = m_reflectedProperties.ToArray();
                reader.ReadTypes(scriptObject, tempProperties);
            }

        }
    }
    public Component scriptObject;
    public bool compilationFailure = false;

    private void ResetScript()
    {
        m_forceUpdate = false;
        m_reflectedProperties.Clear();
    }

    private void Setup(string className)
    {
        // Nothing is attached when the compile failed, had errors, or the class name is not found.
        // In that case compilationFailure is set, so a later successful Setup restores the cached
        // values.
        var compileResult = WorkshopController.CurrentActiveMod.CompileResult;
        if (compileResult != null && compileResult.errors == null)
        {
            Type type = WorkshopController.CurrentActiveMod.CompileResult.assembly.GetType(className);
            if (type != null)
            {
                var newComponent = gameObject.AddComponent(type);
                // In the editor the script's own logic must not run, so the component is added
                // disabled.
                if (WorkshopController.CurrentActiveMod.IsEditor)
                {
                    if (newComponent.GetType().IsSubclassOf(typeof(MonoBehaviour)))
                    {
                        (newComponent as MonoBehaviour).enabled = false;
                    }
                }
                // The name is compared, not the type, because a recompile produces a new Type
                // object for the same class.
                var isSameComponent = scriptObject != null && scriptObject.GetType().Name == type.Name;


                FieldInfo[] propertiesOnClass = type.GetFields();
                for (int i = 0; i < propertiesOnClass.Length; i++)
                {
                    object[] ignoreAttributes = propertiesOnClass[i].GetCustomAttributes(typeof(ModIgnore), true);
                    ReflectedProperty curProperty = new ReflectedProperty()
                    {
                        name = propertiesOnClass[i].Name,
                    };

                    curProperty.Initialize(type);


                    var systemType = curProperty.IsArray ? curProperty.ElementType : curProperty.SystemType;

                    // Only fields without ModIgnore whose type, or element type for arrays, can be
                    // reflected, or that are enums or flags, are kept for serialization.
                    if (ignoreAttributes.Length == 0 && (ModReflectionTypes.GetReflectionType(systemType) != 0 || curProperty.IsEnum || curProperty.IsFlags))
                    {
                        var property = new ReflectedProperty()
                        {
                            name = propertiesOnClass[i].Name,
                        };

                        property.Initialize(type);

                        m_reflectedProperties.Add(property);

                        if (isSameComponent)
                        {
                            var oldField = scriptObject.GetType().GetField(property.name);
                            var field = newComponent.GetType().GetField(property.name);
                            // An old value is copied across only when the field still exists with
                            // the same type. Renamed or retyped fields start from their defaults.
                            if (oldField != null && field != null && oldField.FieldType == field.FieldType)
                            {
                                field.SetValue(newComponent, oldField.GetValue(scriptObject));
                            }
                        }


                    }
                }
                if (scriptObject != null && scriptObject != newComponent)
                {
                    UnityEngine.Object.Destroy(scriptObject);
                }
                scriptObject = newComponent;

                // This restores the bytes saved before compilation failed, using the newly built
                // property list.
                if (compilationFailure)
                {
                    scriptValues = m_scriptValues;
                }
                compilationFailure = false;
            }
            else
            {
                compilationFailure = true;
            }
        }
        else
        {
            compilationFailure = true;
        }
    }

    protected override void Start()
    {
        SetupRuntimeComponent();
    }

    private void SetupRuntimeComponent()
    {
        // Only Visual scripts get runtime initialization. Other types stop here without logging.
        if (m_scriptType != ModScriptReferenceType.Visual)
            return;
        if (scriptObject == null)
        {
            Debug.LogError("Couldn't setup script on gameobject $" + gameObject.name + ", scriptObject is null");
            return;
        }

        if (!WorkshopController.CurrentActiveMod.IsEditor)
        {
            if (ScriptType == ModScriptReferenceType.Visual)
            {
                // The reference is not persisted, so at run time it is looked up again from the
                // mod assets by the saved guid.
                if (m_visualScriptReference == null)
                    m_visualScriptReference = (PummelVisualScript)WorkshopController.CurrentActiveMod.Assets.GetAssetWithGuid(m_guidRef);
                var component = (IVisualScriptComponent)scriptObject;
                if (component != null)
                {
                    component.Initialize(m_visualScriptReference);
                    component.CustomAwake();
                }
            }
        }
    }
    /// <summary>
    /// The live values are snapshotted into the serialized field, so the duplicate inherits them.
    /// </summary>
    private void OnPreDuplicate()
    {
        m_scriptValues = scriptValues;
    }

}
