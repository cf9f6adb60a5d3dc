/*
 * MonoBehaviour holding a string dictionary; GetUniqueVariable returns an empty string for any
 * type.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScriptGeneratorContext : MonoBehaviour {
    private Dictionary<string, string> m_variables;

    public string GetUniqueVariable (VisualScripting.BaseDataType type) {
        return "";
    }
}
