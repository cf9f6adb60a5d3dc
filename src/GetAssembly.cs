using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GetAssembly : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        //get the version of a particular dll
        Assembly assembly = Assembly.GetAssembly(typeof(MinigameController));
        // Logs which assembly holds MinigameController and where it was loaded from.
        Debug.Log("Name: " + assembly.FullName);
        Debug.Log("CodeBase: " + assembly.CodeBase);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
