// Stand-in for what the Unity editor gives a scene or prefab object (Unity engine): "missing art is a
// blank placeholder". When a game component joins the world (AddComponent, Instantiate, a scene build),
// before its Awake, each serialized field it leaves null gets:
//   GameObject             -> a blank child GameObject named after the field;
//   Transform / a concrete Component type -> a child named after the field holding that component
//                             (filled the same way, up to MaxDepth placeholder levels);
//   Sprite, Material, Texture(2D), AudioClip, Mesh -> a blank asset named after the field;
//   string -> "", array/List -> empty, [Serializable] class -> a new instance (Unity never leaves these null).
// Other references (ScriptableObjects, abstract types) stay null. Arrays and lists keep what they hold.
// A placeholder child gets a RectTransform if its parent has one, the field is a RectTransform, or the
// component requires one. The engine's own component types (UI, colliders...) are not filled.
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        internal const int MaxDepth = 4;

        internal static void Fill(Component c)
        {
            if (SerializedFields.IsStubType(c.GetType())) return;
            try
            {
                FillObject(c, c, 0);
            }
            catch (Exception e)
            {
                Debug.LogException(e, c);
            }
        }

        // Unity's never-null rule only (loaded assets and prefab templates): no objects are made.
        internal static void FillDefaults(object target)
        {
            if (SerializedFields.IsStubType(target.GetType())) return;
            FillObject(target, null, 0);
        }

        static void FillObject(object target, Component owner, int nest)
        {
            foreach (var f in SerializedFields.Fields(target.GetType()))
            {
                if (SerializedFields.IsStubType(f.DeclaringType)) continue;
                var value = f.GetValue(target);
                var filled = FillValue(value, f.FieldType, f.Name, owner, nest);
                if (!ReferenceEquals(filled, value)) f.SetValue(target, filled);
            }
        }

        static object FillValue(object value, Type t, string name, Component owner, int nest)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                return !ReferenceEquals(value, null) || owner == null ? value : Placeholder(t, name, owner);
            }
            if (value != null && !(value is Array) && !t.IsValueType && SerializedFields.IsPlainSerializable(t) && nest < SerializedFields.MaxDepth)
            {
                FillObject(value, owner, nest + 1);
                return value;
            }
            if (value != null) return value;
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (SerializedFields.IsList(t)) return Activator.CreateInstance(t);
            if (!t.IsValueType && SerializedFields.IsPlainSerializable(t) && nest < SerializedFields.MaxDepth)
            {
                var created = SerializedFields.Construct(t);
                FillObject(created, owner, nest + 1);
                SerializedFields.AfterDeserialize(created);
                return created;
            }
            return null;
        }

        static Object Placeholder(Type t, string name, Component owner)
        {
            if (BlankAssets.IsBlankable(t)) return BlankAssets.Create(t, name);
            bool isGameObject = t == typeof(GameObject);
            if (!isGameObject && (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract)) return null;
            if (owner._fillDepth >= MaxDepth) return null;
            var parent = owner.transform;
            bool rect = parent is RectTransform || t == typeof(RectTransform) || RequiresRect(t);
            var go = new GameObject(name, owner._gameObject._scene, rect);
            go._transform.Attach(parent);
            go.layer = owner._gameObject.layer;
            if (isGameObject) return go;
            if (typeof(Transform).IsAssignableFrom(t)) return go._transform;
            var c = go.AddComponent(t);
            foreach (var added in go._components) added._fillDepth = owner._fillDepth + 1;
            return c;
        }

        static bool RequiresRect(Type t)
        {
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (r.m_Type0 == typeof(RectTransform) || r.m_Type1 == typeof(RectTransform) || r.m_Type2 == typeof(RectTransform)) return true;
            }
            return false;
        }
    }
}
