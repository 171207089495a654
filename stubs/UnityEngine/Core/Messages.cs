// Stand-in for Unity's message dispatch (Unity engine): MonoBehaviour methods such as Awake, Update or
// OnDestroy are found by name - the most derived declaration, any visibility, only that one - and cached
// per type; the DefaultExecutionOrder of a type is cached the same way.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        sealed class Handler
        {
            internal MethodInfo Method;
            internal int ParameterCount;
        }

        static readonly Dictionary<Type, Dictionary<string, Handler>> s_methods = new Dictionary<Type, Dictionary<string, Handler>>();
        static readonly Dictionary<Type, int> s_order = new Dictionary<Type, int>();

        static Handler Find(Type type, string message)
        {
            if (!s_methods.TryGetValue(type, out var byName)) s_methods[type] = byName = new Dictionary<string, Handler>();
            if (byName.TryGetValue(message, out var found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(flags))
                {
                    if (m.Name == message && !m.IsGenericMethodDefinition)
                    {
                        found = new Handler { Method = m, ParameterCount = m.GetParameters().Length };
                        break;
                    }
                }
            }
            byName[message] = found;
            return found;
        }

        internal static bool Has(MonoBehaviour target, string message)
        {
            return Find(target.GetType(), message) != null;
        }

        // Calls the message if the type declares it; an exception is logged and the caller goes on.
        internal static object Send(MonoBehaviour target, string message, params object[] args)
        {
            var h = Find(target.GetType(), message);
            if (h == null) return null;
            object[] callArgs = null;
            if (h.ParameterCount > 0)
            {
                if (args == null || args.Length != h.ParameterCount) return null;
                callArgs = args;
            }
            try
            {
                return h.Method.Invoke(target, callArgs);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
                return null;
            }
        }

        internal static int ExecutionOrder(Type type)
        {
            if (s_order.TryGetValue(type, out var order)) return order;
            var attr = type.GetCustomAttribute<DefaultExecutionOrder>(true);
            order = attr != null ? attr.order : 0;
            s_order[type] = order;
            return order;
        }
    }
}
