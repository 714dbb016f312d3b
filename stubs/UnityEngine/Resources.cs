// Stand-in for UnityEngine.Resources: assets under Application.dataPath/Resources in the forms that
// AssetFiles reads; a loaded asset is kept, so a second load gives the same object.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object asset;
            if (s_Loaded.TryGetValue(path, out asset) && asset != null) return asset;
            asset = AssetFiles.Load(Path.Combine(Application.dataPath, "Resources", path));
            if (asset != null) s_Loaded[path] = asset;
            return asset;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> p in new List<KeyValuePair<string, Object>>(s_Loaded))
                if (p.Value == assetToUnload) s_Loaded.Remove(p.Key);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            s_Loaded.Clear();
            return new AsyncOperation { isDone = true };
        }
    }
}
