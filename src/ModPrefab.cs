using Unity.Profiling;
using UnityEngine;
using ModSystem;
using System.Linq;
#if UNITY_EDITOR
using UnityEditor;
using ModSystem.Logic;
#endif

public class ModPrefab : MonoBehaviour
{
    public PummelPrefab targetPrefab;

    private void OnPostDuplicate()
    {
        // We don't know if the user has collider components etc. so just destroy the component since it seems to successfully remove it from the duplicate
        Destroy(this);
    }
}
public class ModPreviouslySerializedAs : System.Attribute
{
    private string m_typeName;

    public string TypeName
    {
        get { return m_typeName; }
    }

    public ModPreviouslySerializedAs(string typeName)
    {
        m_typeName = typeName;
    }
}
