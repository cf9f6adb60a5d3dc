using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// Game-wide state and services shared by every scene.
/// </summary>
public static partial class GameManager
{
    /// <summary>
    /// The names of the 32 layers, as the project's layer settings give them.
    /// </summary>
    public static readonly string[] LayerNames = Enumerable.Range(0, 32).Select(LayerMask.LayerToName).ToArray();

    public const string MetaFileExtension = ".pmeta";

    /// <summary>
    /// The height of a player's character controller.
    /// </summary>
    public const float PlayerHeight = 1.75f;

    /// <summary>
    /// Set when the scene's lighting changed so that the environment lighting is updated.
    /// </summary>
    public static bool UpdateDynamicGIEnvironment;

    private static Shader s_decalShader;
    private static PostProcessResources s_ppResources;

    /// <summary>
    /// The shader that lets a material receive decals.
    /// </summary>
    public static Shader DecalShader => s_decalShader != null ? s_decalShader : (s_decalShader = Shader.Find("Standard Decal Receiver"));

    /// <summary>
    /// The resources a post-process layer is set up with.
    /// </summary>
    public static PostProcessResources PPResources => s_ppResources != null ? s_ppResources : (s_ppResources = ScriptableObject.CreateInstance<PostProcessResources>());

    public static bool DEBUGGING = Debug.isDebugBuild;
    public static bool QUICKMODE;
    public static bool ISDEBUIGGUIENABLED;
    public static bool SHOW_MULTIPLAYER_DEBUG_UI;

    /// <summary>
    /// The game's shared random numbers; seeded anew at every start.
    /// </summary>
    public static System.Random rand = new System.Random();

    private static int s_mainThreadId;
    private static GameManagerRunner s_runner;
    private static readonly Queue<Action> s_mainThreadActions = new Queue<Action>();

    public static bool IsMainThread => Thread.CurrentThread.ManagedThreadId == s_mainThreadId;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void CreateRunner()
    {
        s_mainThreadId = Thread.CurrentThread.ManagedThreadId;
        lock (s_mainThreadActions)
        {
            s_mainThreadActions.Clear();
        }
        GameObject runnerObject = new GameObject("GameManager");
        UnityEngine.Object.DontDestroyOnLoad(runnerObject);
        s_runner = runnerObject.AddComponent<GameManagerRunner>();
    }

    /// <summary>
    /// Runs the action on the main thread: at once when called there, otherwise in the next frame,
    /// and the calling thread waits until it has run.
    /// </summary>
    public static void RunOnMainThread(Action action)
    {
        if (IsMainThread)
        {
            action();
            return;
        }
        using (ManualResetEventSlim done = new ManualResetEventSlim(false))
        {
            lock (s_mainThreadActions)
            {
                s_mainThreadActions.Enqueue(() =>
                {
                    try { action(); }
                    finally { done.Set(); }
                });
            }
            done.Wait();
        }
    }

    public static Coroutine DoCoroutine(IEnumerator routine)
    {
        return s_runner.StartCoroutine(routine);
    }

    public static void StopCoroutine(Coroutine routine)
    {
        s_runner.StopCoroutine(routine);
    }

    public static void OpenScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// The object that lives for the whole run: it hosts the game-wide coroutines and runs the
    /// actions queued for the main thread.
    /// </summary>
    private class GameManagerRunner : MonoBehaviour
    {
        private void Update()
        {
            while (true)
            {
                Action action;
                lock (s_mainThreadActions)
                {
                    if (s_mainThreadActions.Count == 0)
                    {
                        return;
                    }
                    action = s_mainThreadActions.Dequeue();
                }
                action();
            }
        }
    }

    /// <summary>
    /// Game-wide setup that the bootstrap runs before the main menu loads. Progress is written
    /// into the loading text that the bootstrap shows.
    /// </summary>
    public static IEnumerator OnRuntimeMethodLoadAsync(Text loadingText)
    {
        loadingText.text = LocalizationManager.GetTranslation("Loading");
        ModReflectionSystem.Initialize();
        yield return null;
    }
}
