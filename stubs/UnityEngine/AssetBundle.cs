// Stand-in for UnityEngine.AssetBundle. Form: a bundle is a folder (at the path that the WWW url
// names, e.g. .../FileList.t3lk/); its assets are the files in it, in the forms that AssetFiles
// reads (as under Resources: FileList.asset, Login.prefab, a.txt...). The main asset is the one
// named like the folder without its extension. A bundle that travels as one file (downloaded, or
// kept in local storage) is the zip of that folder; it is read unpacked into a temporary folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;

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

        /// <summary>The bundle in these bytes (named name), or null when they are not a packed bundle.</summary>
        internal static AssetBundle Unpack(byte[] bytes, string name)
        {
            if (bytes == null || bytes.Length < 4 || bytes[0] != 'P' || bytes[1] != 'K') return null;
            string folder = Path.Combine(Path.GetTempPath(), "unity-bundles", Convert.ToHexString(SHA1.HashData(bytes)), name);
            if (!Directory.Exists(folder))
            {
                string part = folder + "." + Guid.NewGuid().ToString("N");
                using (ZipArchive zip = new ZipArchive(new MemoryStream(bytes))) zip.ExtractToDirectory(part);
                try { Directory.Move(part, folder); } catch (IOException) { Directory.Delete(part, true); }
            }
            return new AssetBundle(folder);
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
