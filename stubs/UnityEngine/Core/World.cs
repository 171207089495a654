// Stand-in for the Unity engine's object world: loaded scenes and their root objects, the list of live
// MonoBehaviours in execution order, the lifecycle messages (Awake/OnEnable/Start/Update/LateUpdate/
// OnDisable/OnDestroy), creation batches and the end-of-frame destruction of objects.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        static int s_nextHandle;

        internal readonly string Name;
        internal readonly int Handle;
        internal bool Loaded = true;
        internal readonly List<GameObject> Roots = new List<GameObject>();

        internal SceneData(string name)
        {
            Name = name;
            Handle = ++s_nextHandle;
        }
    }

    internal static class World
    {
        // Loaded scenes in load order; the DontDestroyOnLoad scene, once made, stays last.
        internal static readonly List<SceneData> Scenes = new List<SceneData>();
        internal static SceneData Active;
        // Scene whose builder is running: objects made meanwhile belong to it.
        internal static SceneData Building;
        static SceneData s_dontDestroy;

        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static MonoBehaviour[] s_snapshot;

        static int s_batchDepth;
        static readonly List<Component> s_batch = new List<Component>();

        static readonly List<Object> s_toDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> s_delayed = new List<KeyValuePair<Object, double>>();

        // ---- scenes ----

        internal static SceneData SceneForNewObject()
        {
            return Building ?? EnsureActive();
        }

        internal static SceneData EnsureActive()
        {
            if (Active != null && Active.Loaded) return Active;
            Active = Scenes.FirstOrDefault(s => s.Loaded && s != s_dontDestroy) ?? AddScene("Untitled");
            return Active;
        }

        internal static SceneData AddScene(string name)
        {
            var s = new SceneData(name);
            int index = s_dontDestroy != null ? Scenes.IndexOf(s_dontDestroy) : Scenes.Count;
            Scenes.Insert(index, s);
            return s;
        }

        internal static SceneData DontDestroyScene()
        {
            if (s_dontDestroy == null)
            {
                s_dontDestroy = new SceneData("DontDestroyOnLoad");
                Scenes.Add(s_dontDestroy);
            }
            return s_dontDestroy;
        }

        internal static bool IsDontDestroy(SceneData s)
        {
            return s != null && s == s_dontDestroy;
        }

        // Destroys a scene's objects at once (with OnDisable/OnDestroy) and forgets the scene.
        internal static void UnloadScene(SceneData s)
        {
            foreach (var root in s.Roots.ToArray()) DestroyGameObject(root);
            s.Loaded = false;
            Scenes.Remove(s);
            if (Active == s) Active = null;
        }

        internal static IEnumerable<GameObject> LiveRoots()
        {
            foreach (var s in Scenes.ToArray())
            {
                if (!s.Loaded) continue;
                foreach (var go in s.Roots.ToArray()) yield return go;
            }
        }

        internal static List<Object> FindLive(Type type)
        {
            var found = new List<Object>();
            foreach (var root in LiveRoots()) CollectLive(root, type, found);
            return found;
        }

        static void CollectLive(GameObject go, Type type, List<Object> into)
        {
            if (!go.activeInHierarchy || go._destroyed) return;
            if (type.IsInstanceOfType(go)) into.Add(go);
            foreach (var c in go._components)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed) into.Add(c);
            }
            foreach (var child in go._transform._children.ToArray()) CollectLive(child._gameObject, type, into);
        }

        // Moves a root object (and its subtree) to another scene's roots.
        internal static void MoveToScene(GameObject go, SceneData scene)
        {
            if (go._scene == scene) return;
            go._scene?.Roots.Remove(go);
            scene.Roots.Add(go);
            MoveSubtreeToScene(go, scene);
        }

        // Sets the scene of a subtree; a template subtree that enters a scene comes alive.
        internal static void MoveSubtreeToScene(GameObject go, SceneData scene)
        {
            bool wasInert = go._scene == null;
            var all = new List<GameObject>();
            CollectSubtree(go, all);
            foreach (var g in all) g._scene = scene;
            if (wasInert && scene != null)
            {
                BeginBatch();
                try
                {
                    foreach (var g in all)
                    {
                        foreach (var c in g._components) OnComponentAdded(c);
                    }
                }
                finally
                {
                    EndBatch();
                }
            }
            else if (!wasInert && scene == null)
            {
                foreach (var g in all)
                {
                    foreach (var c in g._components)
                    {
                        if (c is MonoBehaviour mb) Unregister(mb);
                    }
                }
            }
        }

        internal static void CollectSubtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var child in go._transform._children) CollectSubtree(child._gameObject, into);
        }

        // ---- behaviours in execution order ----

        static void Register(MonoBehaviour mb)
        {
            int order = Messages.ExecutionOrder(mb.GetType());
            int lo = 0, hi = s_behaviours.Count;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                var m = s_behaviours[mid];
                int o = Messages.ExecutionOrder(m.GetType());
                // Behaviours with equal execution order are kept sorted by ascending _id, which
                // gives them a fixed order here; Unity does not define the order among them.
                if (o < order || (o == order && m._id < mb._id)) lo = mid + 1;
                else hi = mid;
            }
            s_behaviours.Insert(lo, mb);
            s_snapshot = null;
        }

        static void Unregister(MonoBehaviour mb)
        {
            if (s_behaviours.Remove(mb)) s_snapshot = null;
        }

        static MonoBehaviour[] Snapshot()
        {
            return s_snapshot ?? (s_snapshot = s_behaviours.ToArray());
        }

        // ---- creation batches: placeholders, then Awake/OnEnable in execution order ----

        internal static void BeginBatch()
        {
            s_batchDepth++;
        }

        internal static void EndBatch()
        {
            if (--s_batchDepth > 0) return;
            var all = new List<Component>();
            s_batchDepth++;
            try
            {
                // Filling placeholders adds components (to this batch) that are filled in turn.
                for (int i = 0; i < s_batch.Count; i++)
                {
                    var c = s_batch[i];
                    all.Add(c);
                    if (!c._destroyed) Placeholders.Fill(c);
                }
            }
            finally
            {
                s_batch.Clear();
                s_batchDepth--;
            }
            foreach (var c in all) c._pending = false;
            foreach (var mb in all.OfType<MonoBehaviour>().OrderBy(m => Messages.ExecutionOrder(m.GetType())))
            {
                Refresh(mb);
            }
        }

        // A component joins the world: it waits in the current batch for placeholders and Awake.
        internal static void OnComponentAdded(Component c)
        {
            if (c._gameObject._scene == null) return;
            c._pending = true;
            s_batch.Add(c);
            if (c is MonoBehaviour mb) Register(mb);
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object and enabled flag.
        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb._destroyed || mb._pending) return;
            var go = mb._gameObject;
            if (go == null || go._scene == null) return;
            bool active = go.activeInHierarchy;
            if (active && !mb._awoken)
            {
                mb._awoken = true;
                Messages.Send(mb, "Awake");
                if (mb._destroyed) return;
                active = go.activeInHierarchy;
            }
            bool want = active && mb._enabled && mb._awoken;
            if (want && !mb._onEnabled)
            {
                mb._onEnabled = true;
                Messages.Send(mb, "OnEnable");
            }
            else if (!want && mb._onEnabled)
            {
                mb._onEnabled = false;
                Messages.Send(mb, "OnDisable");
            }
            // Deactivating the object (not disabling the behaviour) stops its coroutines.
            if (!active && mb._awoken) CoroutineRunner.StopAll(mb);
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go._scene == null || go._destroyed) return;
            foreach (var c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb) Refresh(mb);
            }
            foreach (var child in go._transform._children.ToArray()) RefreshTree(child._gameObject);
        }

        internal static RectTransform EnsureRectTransform(GameObject go)
        {
            if (go._transform is RectTransform existing) return existing;
            var old = go._transform;
            var r = new RectTransform { _gameObject = go };
            r._parent = old._parent;
            if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = r;
            r._children.AddRange(old._children);
            foreach (var child in r._children) child._parent = r;
            r._localRotation = old._localRotation;
            r._localScale = old._localScale;
            r.SetLocalPosition(old._localPosition);
            go._components[0] = r;
            go._transform = r;
            old._destroyed = true;
            return r;
        }

        // ---- frame steps ----

        internal static void RunStarts()
        {
            foreach (var mb in Snapshot())
            {
                if (!mb._onEnabled || mb._started || mb._destroyed) continue;
                mb._started = true;
                if (Messages.Send(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
            }
        }

        internal static void RunUpdates(string message)
        {
            foreach (var mb in Snapshot())
            {
                if (mb._onEnabled && mb._started && !mb._destroyed && Messages.Has(mb, message)) Messages.Send(mb, message);
            }
        }

        // Sends a message to every awake behaviour on an active object (OnApplicationPause/Quit).
        internal static void SendToAll(string message, params object[] args)
        {
            foreach (var mb in Snapshot())
            {
                if (mb._awoken && !mb._destroyed && mb._gameObject.activeInHierarchy) Messages.Send(mb, message, args);
            }
        }

        // Sends a message to the enabled behaviours of one object (Camera's OnPostRender).
        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            foreach (var c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb && mb._onEnabled && !mb._destroyed) Messages.Send(mb, message, args);
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0f) s_delayed.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + t));
            else s_toDestroy.Add(obj);
        }

        internal static void FlushDestroys()
        {
            for (int i = 0; i < s_delayed.Count; i++)
            {
                if (s_delayed[i].Value <= Time.timeAsDouble)
                {
                    s_toDestroy.Add(s_delayed[i].Key);
                    s_delayed.RemoveAt(i--);
                }
            }
            while (s_toDestroy.Count > 0)
            {
                var obj = s_toDestroy[0];
                s_toDestroy.RemoveAt(0);
                if (Object.IsAlive(obj)) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Component c) DestroyComponent(c);
            else obj._destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go._destroyed || go._destroying) return;
            var all = new List<GameObject>();
            CollectSubtree(go, all);
            foreach (var g in all) g._destroying = true;
            if (go._scene != null)
            {
                foreach (var g in all)
                {
                    foreach (var c in g._components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb._onEnabled)
                        {
                            mb._onEnabled = false;
                            Messages.Send(mb, "OnDisable");
                        }
                    }
                }
                foreach (var g in all)
                {
                    foreach (var c in g._components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed) Messages.Send(mb, "OnDestroy");
                    }
                }
            }
            var t = go._transform;
            if (t._parent != null) t._parent._children.Remove(t);
            else go._scene?.Roots.Remove(go);
            foreach (var g in all)
            {
                g._destroyed = true;
                foreach (var c in g._components)
                {
                    c._destroyed = true;
                    c._pending = false;
                    if (c is MonoBehaviour mb)
                    {
                        Unregister(mb);
                        CoroutineRunner.StopAll(mb);
                    }
                }
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            var mb = c as MonoBehaviour;
            if (mb != null && c._gameObject._scene != null)
            {
                if (mb._onEnabled)
                {
                    mb._onEnabled = false;
                    Messages.Send(mb, "OnDisable");
                }
                if (mb._awoken && !mb._destroyed) Messages.Send(mb, "OnDestroy");
            }
            c._gameObject._components.Remove(c);
            c._destroyed = true;
            c._pending = false;
            if (mb != null)
            {
                Unregister(mb);
                CoroutineRunner.StopAll(mb);
            }
        }

        // Destroys every object of every scene (OnDisable/OnDestroy are sent) and forgets all state.
        internal static void Reset()
        {
            foreach (var s in Scenes.ToArray())
            {
                foreach (var root in s.Roots.ToArray()) DestroyGameObject(root);
            }
            Scenes.Clear();
            Active = null;
            Building = null;
            s_dontDestroy = null;
            s_behaviours.Clear();
            s_snapshot = null;
            s_batch.Clear();
            s_batchDepth = 0;
            s_toDestroy.Clear();
            s_delayed.Clear();
        }
    }
}
