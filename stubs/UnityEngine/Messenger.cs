// Stand-in for Unity's message sending (GameObject.SendMessage) and SendMessageOptions:
// calls the named method by reflection on every script of an active object.
using System;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    static class Messenger
    {
        internal static bool Send(GameObject go, string methodName, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool found = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                MethodInfo m = Receiver(c.GetType(), methodName, value);
                if (m == null) continue;
                found = true;
                EngineLoop.Invoke(m, c, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            return found;
        }

        static MethodInfo Receiver(Type type, string name, object value)
        {
            MethodInfo none = null;
            for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && none == null) none = m;
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
                }
            return none;
        }
    }
}
