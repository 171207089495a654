// Stand-in for Unity's serialization rules (Unity engine), used by Instantiate, the asset loader and the
// placeholder fill: which fields are serialized (public or [SerializeField], base classes' too, not
// [NonSerialized], not static/const/readonly; on the engine's own types every such field), which field
// types serialize, and the deep copy of serialized values with references remapped.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        // Unity stops at this depth of nested [Serializable] objects.
        internal const int MaxDepth = 10;

        static readonly Assembly s_stubs = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsStubType(Type t)
        {
            return t.Assembly == s_stubs;
        }

        static bool IsEngineBase(Type t)
        {
            return t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component)
                || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject)
                || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject);
        }

        // Serialized fields, base class first.
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_fields.TryGetValue(type, out var cached)) return cached;
            var chain = new List<Type>();
            for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType) chain.Insert(0, t);
            var list = new List<FieldInfo>();
            foreach (var t in chain)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) && !IsStubType(t)) continue;
                    if (!IsSerializableType(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            cached = list.ToArray();
            s_fields[type] = cached;
            return cached;
        }

        internal static FieldInfo FindField(Type type, string name)
        {
            foreach (var f in Fields(type))
            {
                if (f.Name == name) return f;
            }
            return null;
        }

        internal static bool IsSerializableType(Type t)
        {
            // This stub counts decimal fields as serialized, unlike Unity, which does not
            // serialize decimal.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            if (IsList(t)) return IsElementType(t.GetGenericArguments()[0]);
            return IsPlainSerializable(t);
        }

        static bool IsElementType(Type e)
        {
            return !e.IsArray && !IsList(e) && IsSerializableType(e);
        }

        internal static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        // A [Serializable] class or struct of the game or of the stand-ins (the engine's structs such as
        // Vector3 count too); not the base library's types, delegates, interfaces or abstract classes.
        internal static bool IsPlainSerializable(Type t)
        {
            if (t.IsInterface || t.IsAbstract || t.IsPointer || t.ContainsGenericParameters) return false;
            if (typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t)) return false;
            var ns = t.Namespace ?? "";
            if (ns == "System" || ns.StartsWith("System.") || ns.StartsWith("Microsoft.") || ns.StartsWith("Newtonsoft.")) return false;
            if (t.IsValueType && IsStubType(t)) return true;
            return t.IsSerializable;
        }

        // A new instance through the parameterless constructor (any visibility), else uninitialized.
        internal static object Construct(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null)
            {
                try
                {
                    return ctor.Invoke(null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
            var o = FormatterServices.GetUninitializedObject(t);
            if (o is Object uo)
            {
                uo.AssignId();
                uo.name = "";
            }
            return o;
        }

        internal static void BeforeSerialize(object o)
        {
            if (!(o is ISerializationCallbackReceiver r)) return;
            try
            {
                r.OnBeforeSerialize();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void AfterDeserialize(object o)
        {
            if (!(o is ISerializationCallbackReceiver r)) return;
            try
            {
                r.OnAfterDeserialize();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Copies the serialized fields of `from` into `to` (same type), remapping Object references.
        internal static void CopyFields(object from, object to, IDictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            }
        }

        // Deep copy of a serialized value: Object references are remapped through `map` (else kept),
        // arrays, lists and [Serializable] objects are copied.
        internal static object CopyValue(object value, IDictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map != null && map.TryGetValue(o, out var mapped) ? mapped : o;
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal) return value;
            if (t.IsValueType && IsStubType(t)) return value;
            if (depth > MaxDepth) return t.IsValueType ? value : null;
            if (value is Array src)
            {
                var dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), map, depth + 1), i);
                return dst;
            }
            if (IsList(t))
            {
                var dst = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value) dst.Add(CopyValue(item, map, depth + 1));
                return dst;
            }
            if (!IsPlainSerializable(t)) return value;
            BeforeSerialize(value);
            var copy = Construct(t);
            CopyFields(value, copy, map, depth + 1);
            AfterDeserialize(copy);
            return copy;
        }

        internal sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            public bool Equals(Object x, Object y) { return ReferenceEquals(x, y); }

            public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
        }
    }
}
