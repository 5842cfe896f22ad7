// Stand-in for the engine's player loop: the host runs frames with EngineLoop.Frame(); scripts get Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable and OnDestroy in Unity's order.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        private static bool inFrame;

        public static int FrameCount { get; private set; }

        // Runs one frame: posted actions, scene loads, Start, FixedUpdate, Start, Update, coroutines,
        // Invoke, LateUpdate, end-of-frame coroutines, then the objects destroyed this frame go.
        public static void Frame()
        {
            if (inFrame)
            {
                Debug.LogError("EngineLoop.Frame called from inside a frame.");
                return;
            }
            inFrame = true;
            try
            {
                FrameCount++;
                Time.BeginFrame();
                int n = posted.Count;
                Action action;
                while (n-- > 0 && posted.TryDequeue(out action))
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                SceneManager.RunPending();
                Input.BeginFrame();
                Engine.RunStarts();
                // FixedUpdate runs exactly once per frame in this stub, unlike Unity, which runs
                // it zero or more times a frame to keep pace with its fixed timestep.
                Engine.RunMessage(m => m.FixedUpdate);
                // As Unity's delayed start after the fixed step: what FixedUpdate enabled starts
                // before this frame's Update, not a frame later.
                Engine.RunStarts();
                Engine.RunMessage(m => m.Update);
                CoroutineRunner.RunFrame();
                Engine.RunInvokes();
                Engine.RunMessage(m => m.LateUpdate);
                CoroutineRunner.RunEndOfFrame();
                Engine.RunDestroys();
                Engine.Compact();
                Input.EndFrame();
            }
            finally
            {
                inFrame = false;
            }
        }

        // Thread-safe: a runs on the main thread at the start of the next frame.
        public static void Post(Action a)
        {
            if (a != null)
            {
                posted.Enqueue(a);
            }
        }

        // Destroys every object of every scene, and forgets scenes, invokes, coroutines and posted actions.
        public static void Reset()
        {
            Action dropped;
            while (posted.TryDequeue(out dropped))
            {
            }
            Engine.Reset();
            FrameCount = 0;
            Time.Reset();
            Input.Reset();
            Application.QuitRequested = false;
        }
    }

    // The message methods a script type declares, found once per type.
    internal sealed class Messages
    {
        internal MethodInfo Awake;
        internal MethodInfo OnEnable;
        internal MethodInfo Start;
        internal MethodInfo FixedUpdate;
        internal MethodInfo Update;
        internal MethodInfo LateUpdate;
        internal MethodInfo OnDisable;
        internal MethodInfo OnDestroy;

        private static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();

        internal static Messages For(Type type)
        {
            Messages m;
            if (!cache.TryGetValue(type, out m))
            {
                m = new Messages();
                m.Awake = Find(type, "Awake");
                m.OnEnable = Find(type, "OnEnable");
                m.Start = Find(type, "Start");
                m.FixedUpdate = Find(type, "FixedUpdate");
                m.Update = Find(type, "Update");
                m.LateUpdate = Find(type, "LateUpdate");
                m.OnDisable = Find(type, "OnDisable");
                m.OnDestroy = Find(type, "OnDestroy");
                cache[type] = m;
            }
            return m;
        }

        private static MethodInfo Find(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo mi = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (mi != null)
                {
                    return mi;
                }
            }
            return null;
        }
    }

    // The engine's bookkeeping: live scripts, their lifecycle, Invoke and Destroy.
    internal static class Engine
    {
        private sealed class InvokeEntry
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due;
            internal float rate;
            internal bool cancelled;
        }

        private sealed class PendingDestroy
        {
            internal Object target;
            internal float due;
        }

        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<PendingDestroy> destroyQueue = new List<PendingDestroy>();
        private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        // ---- creation and lifecycle ----

        internal static void Register(MonoBehaviour b, bool deferred)
        {
            b.messages = Messages.For(b.GetType());
            b.deferred = deferred || SceneManager.IsLoading;
            behaviours.Add(b);
            pendingStart.Add(b);
            if (SceneManager.IsLoading)
            {
                SceneManager.DeferUntilLoaded(b);
            }
        }

        internal static void ComponentAdded(MonoBehaviour b)
        {
            Register(b, false);
            Wake(b);
        }

        // Instantiate's copies: their Awake and OnEnable come once the whole copy is made
        // (or when the scene being loaded is complete).
        internal static void FinishCreation(List<MonoBehaviour> created)
        {
            if (SceneManager.IsLoading)
            {
                return;
            }
            WakeAll(created);
        }

        internal static void WakeAll(List<MonoBehaviour> list)
        {
            foreach (MonoBehaviour b in list)
            {
                b.deferred = false;
            }
            foreach (MonoBehaviour b in list)
            {
                Wake(b);
            }
        }

        // Awake once the object is active, then OnEnable if the script is enabled.
        private static void Wake(MonoBehaviour b)
        {
            if (b.destroyed || b.deferred || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, b.messages.Awake);
                if (b.destroyed || !b.gameObject.activeInHierarchy)
                {
                    return;
                }
            }
            if (b.enabled && !b.enableSent)
            {
                b.enableSent = true;
                Call(b, b.messages.OnEnable);
            }
        }

        private static void Disable(MonoBehaviour b)
        {
            if (b.enableSent)
            {
                b.enableSent = false;
                Call(b, b.messages.OnDisable);
            }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (nowActive)
            {
                ActivateTree(go);
            }
            else
            {
                DeactivateTree(go);
            }
        }

        private static void ActivateTree(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.ComponentList.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    Wake(b);
                }
            }
            foreach (Transform child in go.transform.ChildList.ToArray())
            {
                ActivateTree(child.gameObject);
            }
        }

        // OnDisable for the scripts that had OnEnable, and their coroutines stop.
        private static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.ComponentList.ToArray())
            {
                if (c is MonoBehaviour b && !b.deferred)
                {
                    Disable(b);
                    CoroutineRunner.StopAll(b);
                }
            }
            foreach (Transform child in go.transform.ChildList.ToArray())
            {
                DeactivateTree(child.gameObject);
            }
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (b.deferred)
            {
                return;
            }
            if (b.enabled)
            {
                Wake(b);
            }
            else
            {
                Disable(b);
            }
        }

        internal static void Call(MonoBehaviour b, MethodInfo m)
        {
            if (m == null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
                if (result is IEnumerator routine && m.Name == "Start")
                {
                    CoroutineRunner.Start(b, routine, null);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e, b);
            }
        }

        // ---- the frame's phases ----

        internal static void RunStarts()
        {
            foreach (MonoBehaviour b in pendingStart.ToArray())
            {
                if (b.destroyed || b.started || b.deferred || !b.awoken || !b.isActiveAndEnabled)
                {
                    continue;
                }
                b.started = true;
                Call(b, b.messages.Start);
            }
            pendingStart.RemoveAll(b => b.started || b.destroyed);
        }

        internal static void RunMessage(Func<Messages, MethodInfo> pick)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                MethodInfo m = pick(b.messages);
                if (m == null || b.destroyed || !b.started || !b.isActiveAndEnabled)
                {
                    continue;
                }
                Call(b, m);
            }
        }

        // ---- Invoke ----

        // A method without parameters, of any access, declared by the type or a base type.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + ":" + name;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && mi.GetParameters().Length == 0)
                    {
                        found = mi;
                        break;
                    }
                }
            }
            methodCache[key] = found;
            return found;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            if (owner.destroyed)
            {
                return;
            }
            InvokeEntry e = new InvokeEntry();
            e.owner = owner;
            e.method = method;
            e.due = Time.time + Math.Max(0f, time);
            e.rate = rate > 0f ? rate : -1f;
            invokes.Add(e);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in invokes)
            {
                if (e.owner == owner && (method == null || e.method == method))
                {
                    e.cancelled = true;
                }
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in invokes)
            {
                if (!e.cancelled && e.owner == owner && (method == null || e.method == method))
                {
                    return true;
                }
            }
            return false;
        }

        internal static void RunInvokes()
        {
            float now = Time.time;
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled || e.owner.destroyed)
                {
                    e.cancelled = true;
                    continue;
                }
                if (now < e.due)
                {
                    continue;
                }
                if (e.rate > 0f)
                {
                    e.due += e.rate;
                }
                else
                {
                    e.cancelled = true;
                }
                MethodInfo m = FindMethod(e.owner.GetType(), e.method);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                    continue;
                }
                Call(e.owner, m);
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object target, float t)
        {
            PendingDestroy p = new PendingDestroy();
            p.target = target;
            p.due = t > 0f ? Time.time + t : float.NegativeInfinity;
            destroyQueue.Add(p);
        }

        internal static void RunDestroys()
        {
            // Objects destroyed from OnDestroy during this step go in the same frame.
            for (int round = 0; round < 100; round++)
            {
                float now = Time.time;
                List<PendingDestroy> due = destroyQueue.FindAll(p => p.due <= now);
                if (due.Count == 0)
                {
                    return;
                }
                destroyQueue.RemoveAll(p => p.due <= now);
                foreach (PendingDestroy p in due)
                {
                    DestroyNow(p.target);
                }
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (target is null || target.destroyed)
            {
                return;
            }
            if (target is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (target is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (target is Component c)
            {
                DestroyComponent(c);
            }
            else
            {
                target.destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            DeactivateTree(go);
            SendOnDestroy(go);
            go.transform.Detach();
            MarkDestroyed(go);
        }

        private static void SendOnDestroy(GameObject go)
        {
            foreach (Component c in go.ComponentList.ToArray())
            {
                if (c is MonoBehaviour b && b.awoken && !b.destroyed)
                {
                    Call(b, b.messages.OnDestroy);
                }
            }
            foreach (Transform child in go.transform.ChildList.ToArray())
            {
                SendOnDestroy(child.gameObject);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.ComponentList)
            {
                c.destroyed = true;
                if (c is MonoBehaviour b)
                {
                    CoroutineRunner.StopAll(b);
                    CancelInvoke(b, null);
                }
            }
            foreach (Transform child in go.transform.ChildList)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                Disable(b);
                CoroutineRunner.StopAll(b);
                if (b.awoken)
                {
                    Call(b, b.messages.OnDestroy);
                }
                CancelInvoke(b, null);
            }
            c.gameObject.RemoveComponent(c);
            c.destroyed = true;
        }

        // ---- finding ----

        // Active objects of every scene, depth first, roots in order.
        internal static IEnumerable<GameObject> EnumerateActiveGameObjects()
        {
            return EnumerateGameObjects(false);
        }

        private static IEnumerable<GameObject> EnumerateGameObjects(bool includeInactive)
        {
            foreach (SceneData scene in SceneManager.AllScenes())
            {
                foreach (GameObject root in scene.roots.ToArray())
                {
                    foreach (GameObject go in Tree(root, includeInactive))
                    {
                        yield return go;
                    }
                }
            }
        }

        private static IEnumerable<GameObject> Tree(GameObject go, bool includeInactive)
        {
            if (go.destroyed || (!includeInactive && !go.activeSelf))
            {
                yield break;
            }
            yield return go;
            foreach (Transform child in go.transform.ChildList.ToArray())
            {
                foreach (GameObject g in Tree(child.gameObject, includeInactive))
                {
                    yield return g;
                }
            }
        }

        internal static IEnumerable<Object> EnumerateObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in EnumerateGameObjects(includeInactive))
            {
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                    continue;
                }
                foreach (Component c in go.ComponentList.ToArray())
                {
                    if (type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        // ---- reset ----

        internal static void Reset()
        {
            foreach (SceneData scene in SceneManager.AllScenes())
            {
                foreach (GameObject root in scene.roots.ToArray())
                {
                    DestroyNow(root);
                }
            }
            SceneManager.Reset();
            behaviours.Clear();
            pendingStart.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            CoroutineRunner.Reset();
        }

        // Forgets destroyed scripts; called at the end of each frame's destroy step.
        internal static void Compact()
        {
            behaviours.RemoveAll(b => b.destroyed);
        }
    }
}
