// Stand-in for Unity's lookup of script classes by name (AddComponent(string), views, assets): searches
// every loaded assembly and the assemblies they reference.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class TypeFinder
    {
        static readonly Dictionary<string, Type> s_Found = new Dictionary<string, Type>();

        internal static Type Find(string name, Type baseType)
        {
            Type found;
            if (s_Found.TryGetValue(baseType.Name + ":" + name, out found)) return found;
            List<Assembly> all = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            HashSet<string> seen = new HashSet<string>();
            foreach (Assembly a in all) seen.Add(a.FullName);
            for (int i = 0; i < all.Count; i++)
            {
                if (!Scripts(all[i].GetName())) continue;
                foreach (AssemblyName r in all[i].GetReferencedAssemblies())
                    if (Scripts(r) && seen.Add(r.FullName))
                        try { all.Add(Assembly.Load(r)); } catch (Exception) { }
                Type[] types;
                try { types = all[i].GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                    if (t != null && (t.FullName == name || t.Name == name && found == null) && baseType.IsAssignableFrom(t) && !t.IsAbstract)
                        found = t;
            }
            if (found != null) s_Found[baseType.Name + ":" + name] = found;
            return found;
        }

        static bool Scripts(AssemblyName a)
        {
            return !a.Name.StartsWith("System") && !a.Name.StartsWith("Microsoft") && a.Name != "netstandard" && a.Name != "mscorlib";
        }
    }
}
