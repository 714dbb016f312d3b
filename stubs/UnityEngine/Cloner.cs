// Stand-in for Unity's Instantiate: a deep copy of an object tree. Components are copied field by
// field as Unity serializes them (public and [SerializeField] fields; arrays, lists and
// [Serializable] classes copied; other references kept out); references into the copied tree point
// to the copies. The copy wakes (Awake, OnEnable) once it is whole.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly object Skip = new object();
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original)
        {
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null) return original.CloneAsset();
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(go, null, map);
            copy.name = go.name + "(Clone)";
            copy.transform.localPosition = go.transform.position;
            copy.transform.localRotation = go.transform.rotation;
            foreach (KeyValuePair<Object, Object> p in map)
                if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map);
            foreach (Transform t in copy.transform.SelfAndDescendants())
            {
                t.gameObject.m_InScene = true;
                EngineLoop.s_Objects.Add(t.gameObject);
                foreach (Component c in t.gameObject.m_Components)
                    if (c is MonoBehaviour) EngineLoop.s_Behaviours.Add((MonoBehaviour)c);
            }
            if (copy.activeInHierarchy) EngineLoop.ActiveChanged(copy, true);
            return map[original];
        }

        static GameObject CopyTree(GameObject go, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(go.name, false);
            map[go] = copy;
            map[go.transform] = copy.transform;
            copy.m_ActiveSelf = go.m_ActiveSelf;
            copy.layer = go.layer;
            copy.tag = go.tag;
            if (parent != null) copy.transform.parent = parent;
            copy.transform.localPosition = go.transform.localPosition;
            copy.transform.localRotation = go.transform.localRotation;
            copy.transform.localScale = go.transform.localScale;
            foreach (Component c in go.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component cc = copy.NewComponent(c.GetType());
                copy.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in go.transform.m_Children) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                object v = Copy(f.GetValue(from), map, 0);
                if (v != Skip) f.SetValue(to, v);
            }
            if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
        }

        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] fields;
            if (s_Fields.TryGetValue(type, out fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || t.Assembly == typeof(Object).Assembly))
                        list.Add(f);
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            Object o = v as Object;
            if (o != null) { Object c; return map.TryGetValue(o, out c) ? c : o; }
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (depth > 7) return Skip;
            if (t.IsArray)
            {
                Array a = (Array)v, r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e = Copy(a.GetValue(i), map, depth + 1); r.SetValue(e == Skip ? null : e, i); }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList r = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) { object c = Copy(e, map, depth + 1); r.Add(c == Skip ? null : c); }
                return r;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace != null && t.Namespace.StartsWith("System")) return Skip;
            object copy;
            try { copy = Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
            foreach (FieldInfo f in Fields(t))
            {
                object e = Copy(f.GetValue(v), map, depth + 1);
                if (e != Skip) f.SetValue(copy, e);
            }
            return copy;
        }
    }
}
