// Stand-in for Unity's Object.Instantiate (Unity engine): a GameObject (or a component's GameObject) is
// copied with its whole subtree - active flags, layer, tag, transforms, components with their serialized
// fields; references into the copied tree point at the copies, others stay. The copy joins the parent's
// scene (or the active one), gets its placeholders, then Awake/OnEnable once the whole tree exists.
// The copy is named "<name>(Clone)", except while a scene builder runs: the builder stands in for a scene
// file, whose prefab instances keep the prefab's name.
// A ScriptableObject copy deep-copies its serialized fields; other assets are copied field by field.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject || original is Component) return InstantiateTree(original, parent, worldStays, position, rotation);
            var name = original.name + "(Clone)";
            Object copy;
            if (original is ScriptableObject)
            {
                copy = (Object)SerializedFields.Construct(original.GetType());
                var map = new Dictionary<Object, Object>(new SerializedFields.ReferenceComparer()) { { original, copy } };
                SerializedFields.BeforeSerialize(original);
                SerializedFields.CopyFields(original, copy, map, 0);
                SerializedFields.AfterDeserialize(copy);
            }
            else
            {
                copy = original.CloneShallow();
            }
            copy.name = name;
            return copy;
        }

        static Object InstantiateTree(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            var source = original as GameObject ?? ((Component)original)._gameObject;
            var map = CopyTreeInert(source);
            var root = (GameObject)map[source];
            if (World.Building == null) root.name = source.name + "(Clone)";
            var t = root._transform;
            var scene = parent != null ? parent._gameObject._scene : World.SceneForNewObject();
            World.BeginBatch();
            try
            {
                if (parent != null)
                {
                    t.Attach(parent);
                    World.MoveSubtreeToScene(root, scene);
                }
                else
                {
                    World.MoveToScene(root, scene);
                }
                var st = source._transform;
                if (position.HasValue)
                {
                    t.position = position.Value;
                    t.rotation = rotation ?? Quaternion.identity;
                }
                else if (parent == null || worldStays)
                {
                    t.position = st.position;
                    t.rotation = st.rotation;
                    var ps = parent != null ? parent.lossyScale : Vector3.one;
                    var s = st.lossyScale;
                    t._localScale = new Vector3(ps.x == 0f ? 0f : s.x / ps.x, ps.y == 0f ? 0f : s.y / ps.y, ps.z == 0f ? 0f : s.z / ps.z);
                }
            }
            finally
            {
                World.EndBatch();
            }
            return map[original];
        }

        // Copies a tree into new inert objects (no scene); returns the original-to-copy map.
        internal static Dictionary<Object, Object> CopyTreeInert(GameObject source)
        {
            var map = new Dictionary<Object, Object>(new SerializedFields.ReferenceComparer());
            var pairs = new List<KeyValuePair<Component, Component>>();
            CopyNode(source, null, map, pairs);
            foreach (var pair in pairs)
            {
                try
                {
                    SerializedFields.BeforeSerialize(pair.Key);
                    SerializedFields.CopyFields(pair.Key, pair.Value, map, 0);
                    SerializedFields.AfterDeserialize(pair.Value);
                }
                catch (Exception e)
                {
                    Debug.LogException(e, pair.Key);
                }
            }
            return map;
        }

        static void CopyNode(GameObject s, Transform parentCopy, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var st = s._transform;
            var g = new GameObject(s.name, null, st is RectTransform);
            g._activeSelf = s._activeSelf;
            g.layer = s.layer;
            g.tag = s.tag;
            var gt = g._transform;
            gt._localPosition = st._localPosition;
            gt._localRotation = st._localRotation;
            gt._localScale = st._localScale;
            if (st is RectTransform sr) ((RectTransform)gt).CopyLayout(sr);
            if (parentCopy != null) gt.Attach(parentCopy);
            map[s] = g;
            map[st] = gt;
            foreach (var c in s._components)
            {
                if (c is Transform || c._destroyed) continue;
                Component copy;
                try
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e, c);
                    continue;
                }
                copy._gameObject = g;
                if (c is Behaviour b) ((Behaviour)copy)._enabled = b._enabled;
                g._components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in st._children.ToArray())
            {
                if (!child._gameObject._destroyed) CopyNode(child._gameObject, gt, map, pairs);
            }
        }
    }
}
