/*
 * Runs automated editor tests in an endless random loop on a persistent object loaded from
 * Addressables. RunTests replaces any existing runner and starts a coroutine. Each pass, the
 * coroutine picks one test at random, skips it for that frame if CanRun is false, and otherwise
 * runs the test's own coroutine to completion. Test classes are found by reflection over all
 * loaded assemblies and created through their parameterless constructors. Shared helpers give
 * tests random names and random editor transforms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AddressableAssets;

public class AutomatedTestSystem : MonoBehaviour
{
    public static bool IsEnabled
	{
		get
		{
			// True in the Unity editor and in development builds.
			return Application.isEditor || Debug.isDebugBuild;
		}
	}

	public static bool IsRunning
	{
		get
		{
			return AutomatedTestSystem.m_curSystem != null && AutomatedTestSystem.m_curSystem.Running;
		}
	}

	public bool Running
	{
		get
		{
			return this.m_running;
		}
	}

	public static void RunTests(List<IAutomatedTest> tests)
	{
		if (tests == null || tests.Count <= 0)
		{
			return;
		}
		// WaitForCompletion blocks until the runner prefab is loaded, so the rest of this method
		// runs synchronously.
		GameObject gameObject = Addressables.LoadAssetAsync<GameObject>("AutomatedTestSystem_Obj").WaitForCompletion();
		if (AutomatedTestSystem.m_curSystem != null)
		{
			// Only one runner is kept at a time; the previous runner's object, and with it its
			// running coroutines, is destroyed before the new one is created.
			UnityEngine.Object.Destroy(AutomatedTestSystem.m_curSystem.gameObject);
		}
		AutomatedTestSystem.m_curSystem = UnityEngine.Object.Instantiate<GameObject>(gameObject).GetComponent<AutomatedTestSystem>();
		// The runner must survive scene loads, because tests such as closing or opening the editor
		// switch scenes.
		UnityEngine.Object.DontDestroyOnLoad(AutomatedTestSystem.m_curSystem);
		AutomatedTestSystem.m_curSystem.Run(tests);
	}

	private void Run(List<IAutomatedTest> tests)
	{
		if (this.m_running)
		{
			Debug.LogWarning("The automated test system is already running");
			return;
		}
		this.m_running = true;
		this.m_tests = tests;
		base.StartCoroutine(this.RunTestsCoroutine());
	}

    private IEnumerator RunTestsCoroutine()
    {
        // A test that cannot run leaves m_curTest null; the loop then yields one frame and draws
        // again. Tests are therefore sampled uniformly until one whose CanRun is true comes up.
        while (this.m_running)
        {
            if (this.m_curTest == null)
            {
                this.GetNextTest();
            }
            
            if (this.m_curTest != null)
            {
                // Nesting the test's coroutine makes this loop wait until the test finishes before
                // it clears the current test.
                yield return base.StartCoroutine(this.m_curTest.Run());
                this.m_curTest = null;
            }
            yield return null;
        }
        yield break;
    }

    private void GetNextTest()
    {
        // Indices are drawn from 0 to Count - 1, with repeats allowed, so the same test can run
        // many times in a row.
        int index = UnityEngine.Random.Range(0, this.m_tests.Count);
        if (!this.m_tests[index].CanRun())
        {
            this.m_curTest = null;
            return;
        }

        this.m_curTest = this.m_tests[index];
        // Reset is called every time a test is picked, before it runs.
        this.m_curTest.Reset();
        Debug.Log("Running Automated Test : " + this.m_curTest.GetName());
    }

    public static List<IAutomatedTest> CreateTestInstances()
    {
        GetTestTypes();
        List<IAutomatedTest> result = new List<IAutomatedTest>();
        foreach (Type type in AutomatedTestSystem.m_testTypes)
        {
            if (type.IsInterface)
                continue;
            
            // Activator needs a public parameterless constructor on every discovered type.
            IAutomatedTest instance = (IAutomatedTest)Activator.CreateInstance(type);
            result.Add(instance);
        }
        return result;
    }

	/// <summary>
	/// Results are cached in m_testTypes, so assemblies loaded after the first call are not
	/// scanned.
	/// </summary>
	private static void GetTestTypes()
	{
		if (AutomatedTestSystem.m_testTypes != null)
		{
			return;
		}
		Type interfaceType = typeof(IAutomatedTest);
		// IsAssignableFrom is also true for IAutomatedTest itself, which is why
		// CreateTestInstances skips interfaces. The query is lazy, so GetTypes runs each time
		// m_testTypes is enumerated.
		AutomatedTestSystem.m_testTypes = from p in AppDomain.CurrentDomain.GetAssemblies().SelectMany((Assembly s) => s.GetTypes())
		where interfaceType.IsAssignableFrom(p)
		select p;
	}

	public static string GetRandomName()
	{
		string text = "";
		int minLength = 0;
		int maxLength = 32;
		// Length ranges from 0 to 31, so an empty name is possible.
		int length = UnityEngine.Random.Range(minLength, maxLength);
		// Half the time the name uses arbitrary character codes from 0 to 254, including control
		// characters. The other half it uses only letters, digits, dot, underscore, dash and
		// space.
		if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
		{
			for (int i = 0; i < length; i++)
			{
				int charCode = UnityEngine.Random.Range(0, 255);
				text += ((char)charCode).ToString();
			}
		}
		else
		{
			string str = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789._- ";
			for (int j = 0; j < length; j++)
			{
				int index = UnityEngine.Random.Range(0, str.Length);
				text += str[index].ToString();
			}
		}
		return text;
	}

	/// <summary>
	/// Returns null when no editor exists or nothing is found. Otherwise it picks uniformly among
	/// the editor root and all of its descendants, because GetComponentsInChildren includes the
	/// root's own Transform.
	/// </summary>
	public static Transform GetRandomEditorTransform()
	{
		if (EditorSystem.Instance == null)
		{
			return null;
		}
		Transform[] componentsInChildren = EditorSystem.Instance.Root().GetComponentsInChildren<Transform>();
		if (componentsInChildren == null || componentsInChildren.Length == 0)
		{
			return null;
		}
		int index = UnityEngine.Random.Range(0, componentsInChildren.Length);
		return componentsInChildren[index];
	}

#region Static members
	private static AutomatedTestSystem m_curSystem = null;
	private static IEnumerable<Type> m_testTypes = null;
#endregion

#region Member variables
	private List<IAutomatedTest> m_tests = null;
	private bool m_running = false;

	private IAutomatedTest m_curTest = null;
#endregion
}
