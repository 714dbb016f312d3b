// Stand-in for UnityEngine.AssetBundle. Form: a bundle is a folder (at the path that the WWW url
// names, e.g. .../FileList.t3lk/); its assets are the files in it, in the forms that AssetFiles
// reads (as under Resources: FileList.asset, Login.prefab, a.txt...). The main asset is the one
// named like the folder without its extension.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly string m_Folder;
        readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

        internal AssetBundle(string folder)
        {
            m_Folder = folder;
            name = Path.GetFileName(folder);
        }

        public Object mainAsset { get { return Load(Path.GetFileNameWithoutExtension(m_Folder)); } }

        public Object Load(string name)
        {
            Object asset;
            if (m_Destroyed) return null;
            if (!m_Loaded.TryGetValue(name, out asset)) m_Loaded[name] = asset = AssetFiles.Load(Path.Combine(m_Folder, name));
            return asset;
        }

        public Object[] LoadAll()
        {
            List<Object> all = new List<Object>();
            foreach (string file in Directory.GetFiles(m_Folder))
            {
                Object o = Load(Path.GetFileNameWithoutExtension(file));
                if (o != null && !all.Contains(o)) all.Add(o);
            }
            return all.ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in m_Loaded.Values) if (o != null) DestroyImmediate(o);
            m_Loaded.Clear();
            m_Destroyed = true;
        }
    }
}
