// The engine stand-in's driver: what the engine's player loop does, called by the host and the tests.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static partial class Runtime
    {
        private static readonly List<Assembly> s_gameAssemblies = new List<Assembly>();
        private static bool s_initMethodsBeforeRan;
        private static bool s_initMethodsAfterRan;
        private static bool s_inStep;
        private static bool s_quitHandled;

        // Remembers the game's assemblies for [RuntimeInitializeOnLoadMethod] and type look-ups.
        public static void Boot(params Assembly[] gameAssemblies)
        {
            if (gameAssemblies != null)
            {
                foreach (Assembly a in gameAssemblies)
                {
                    if (a != null && !s_gameAssemblies.Contains(a))
                        s_gameAssemblies.Add(a);
                }
            }
        }

        // build() creates the scene's objects in code when the scene loads.
        public static void RegisterScene(string name, Action build)
        {
            SceneRegistry.Register(name, build);
        }

        // Runs build() with the components it adds waiting to wake, as in a scene being built, so that the
        // prefabs it registers never wake: prefabs built in code.
        public static void BuildAssets(Action build)
        {
            ObjectLifecycle.BeginDefer();
            try { build(); }
            finally { ObjectLifecycle.EndDefer(); }
        }

        // An asset for Resources.Load and Addressables; a GameObject registered here becomes a prefab (no life cycle).
        public static void RegisterAsset(string key, object asset)
        {
            AssetStore.Register(key, asset);
        }

        // Loads the scene (Single) with the BeforeSceneLoad init methods run before its objects wake, then runs the
        // AfterSceneLoad ones.
        public static void LoadFirstScene(string name)
        {
            Action beforeSceneLoad = null;
            if (!s_initMethodsBeforeRan)
            {
                s_initMethodsBeforeRan = true;
                RunInitMethods(RuntimeInitializeLoadType.SubsystemRegistration);
                RunInitMethods(RuntimeInitializeLoadType.AfterAssembliesLoaded);
                RunInitMethods(RuntimeInitializeLoadType.BeforeSplashScreen);
                beforeSceneLoad = () => RunInitMethods(RuntimeInitializeLoadType.BeforeSceneLoad);
            }
            // As in the engine, BeforeSceneLoad methods run once the scene's objects exist, before their Awake.
            SceneRegistry.LoadNow(name, SceneManagement.LoadSceneMode.Single, beforeSceneLoad);
            if (!s_initMethodsAfterRan)
            {
                s_initMethodsAfterRan = true;
                RunInitMethods(RuntimeInitializeLoadType.AfterSceneLoad);
            }
        }

        // One frame: time advances, Start, FixedUpdate, Update, coroutines, LateUpdate, end-of-frame coroutines,
        // deferred destroys, scene load progress.
        public static void Step()
        {
            if (s_inStep)
                throw new InvalidOperationException("Runtime.Step called from inside a frame.");
            s_inStep = true;
            try
            {
                Time.s_frameCount++;
                float unscaled = Time.FrameStep;
                Time.s_unscaledDeltaTime = unscaled;
                Time.s_unscaledTime += unscaled;
                float scaled = Math.Min(unscaled, Time.s_maximumDeltaTime) * Time.s_timeScale;
                Time.s_deltaTime = scaled;
                Time.s_time += scaled;

                ObjectLifecycle.RunStarts();

                while (Time.s_fixedDeltaTime > 0f && Time.s_fixedTime + Time.s_fixedDeltaTime <= Time.s_time + 1e-6f)
                {
                    Time.s_fixedTime += Time.s_fixedDeltaTime;
                    Time.s_inFixedTimeStep = true;
                    try
                    {
                        ObjectLifecycle.RunMessage("FixedUpdate");
                        CoroutineScheduler.ResumeFixedPhase();
                    }
                    finally
                    {
                        Time.s_inFixedTimeStep = false;
                    }
                }

                ObjectLifecycle.RunMessage("Update");
                AsyncOperationRunner.RunDeferredActions();
                InvokeScheduler.Run();
                CoroutineScheduler.ResumeUpdatePhase();
                ObjectLifecycle.RunMessage("LateUpdate");
                CoroutineScheduler.ResumeEndOfFramePhase();
                ObjectLifecycle.ProcessDestroys();
                AsyncOperationRunner.Tick();
                SceneRegistry.ProcessPendingLoads();
            }
            finally
            {
                s_inStep = false;
            }
        }

        // Steps until Application.Quit() was called or maxFrames ran; returns the frames run.
        public static int Run(int maxFrames)
        {
            int frames = 0;
            while (frames < maxFrames && !QuitRequested)
            {
                Step();
                frames++;
            }
            if (QuitRequested && !s_quitHandled)
            {
                s_quitHandled = true;
                ObjectLifecycle.Broadcast("OnApplicationQuit");
                try { Application.RaiseQuitting(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return frames;
        }

        public static bool QuitRequested { get { return Application.s_quitRequested; } }

        // For tests: destroys every object and forgets scenes, assets, the quit flag and time.
        public static void Reset()
        {
            s_inStep = false;
            ObjectLifecycle.DestroyAll();
            CoroutineScheduler.Clear();
            InvokeScheduler.Clear();
            AsyncOperationRunner.Clear();
            SceneRegistry.Clear();
            AssetStore.Clear();
            AddressableAssets.Addressables.ClearState();
            SceneManagement.SceneManager.ClearEvents();
            Application.ResetState();
            Time.ResetClock();
            s_gameAssemblies.Clear();
            s_initMethodsBeforeRan = false;
            s_initMethodsAfterRan = false;
            s_quitHandled = false;
        }

        internal static bool InStep { get { return s_inStep; } }

        // Finds a type by name (full or short) in the game's assemblies, then the stand-ins.
        internal static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            List<Assembly> assemblies = new List<Assembly>(s_gameAssemblies);
            assemblies.Add(typeof(Object).Assembly);
            foreach (Assembly a in assemblies)
            {
                Type t = a.GetType(name, false);
                if (t != null)
                    return t;
            }
            foreach (Assembly a in assemblies)
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t != null && t.Name == name)
                        return t;
                }
            }
            return null;
        }

        private static void RunInitMethods(RuntimeInitializeLoadType loadType)
        {
            foreach (Assembly a in s_gameAssemblies)
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t == null)
                        continue;
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        RuntimeInitializeOnLoadMethodAttribute attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>(false);
                        if (attr == null || attr.loadType != loadType || m.GetParameters().Length != 0 || m.ContainsGenericParameters)
                            continue;
                        MessageDispatcher.InvokeMethod(m, null, null);
                    }
                }
            }
        }
    }
}
