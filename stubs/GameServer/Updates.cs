// Stands in for the game's update service: the data version that the server list names, its data list (FileList.ab) and its data files, under the list's data address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text.Json;

namespace GameServer
{
    /// <summary>
    /// The data of a version is the release's (the data list shipped in the client's package, its
    /// bundles in DataDir) with the bundles published for it over them. A bundle travels as one file:
    /// the zip of its folder. Only the current version is served; version 0 (none published) has no
    /// data list, so the client loads its local data.
    /// </summary>
    public static class Updates
    {
        static int sVersion = -1;
        // Published bundles of the current version by path (DataAndroid/x.ab): their file.
        static readonly Dictionary<string, byte[]> sPublished = new Dictionary<string, byte[]>();

        /// <summary>The current data version: the settings' until one is published.</summary>
        public static int Version { get { return sVersion < 0 ? World.Settings.DataVersion : sVersion; } }

        /// <summary>
        /// "version=N[&amp;bundle=DataAndroid/x.ab&amp;from=DIR]": makes N the current version; its
        /// bundle x.ab is the folder DIR (publishing again for N adds bundles). Answers the version.
        /// </summary>
        public static string Publish(NameValueCollection query)
        {
            if (!int.TryParse(query["version"], out int version) || version <= 0)
                return null;
            if (version != sVersion)
                sPublished.Clear();
            sVersion = version;
            string bundle = query["bundle"], from = query["from"];
            if (!string.IsNullOrEmpty(bundle))
            {
                if (string.IsNullOrEmpty(from) || !Directory.Exists(from))
                    return null;
                sPublished[bundle] = Pack(from);
            }
            return version.ToString();
        }

        /// <summary>/data/{version}/{path}: the data list or a bundle of the current version.</summary>
        public static byte[] Serve(string path)
        {
            string[] parts = path.Substring("/data/".Length).Split('/', 2);
            if (Version <= 0 || parts.Length < 2 || parts[0] != Version.ToString())
                return null;
            if (parts[1] == "DataAndroid/FileList.ab")
                return FileList();
            if (sPublished.TryGetValue(parts[1], out byte[] file))
                return file;
            string folder = Path.Combine(World.DataDir, parts[1].Substring("DataAndroid/".Length));
            return parts[1].StartsWith("DataAndroid/") && parts[1].EndsWith(".ab") && Directory.Exists(folder) ? Pack(folder) : null;
        }

        // The release's list with each published bundle's MD5 and size, as a bundle of one asset.
        static byte[] FileList()
        {
            string shipped = Path.Combine(World.DataDir, "FileList.ab", "data", "FileList.json");
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            foreach (JsonElement e in JsonDocument.Parse(File.ReadAllText(shipped)).RootElement.GetProperty("mDataList").EnumerateArray())
            {
                Dictionary<string, object> entry = JsonSerializer.Deserialize<Dictionary<string, object>>(e.GetRawText());
                string name = e.GetProperty("mDataPath").GetString();
                if (sPublished.TryGetValue(name, out byte[] file))
                {
                    entry["mDataMD5"] = Convert.ToHexString(MD5.HashData(file)).ToLowerInvariant();
                    entry["mSize"] = file.Length;
                }
                list.Add(entry);
            }
            foreach (KeyValuePair<string, byte[]> p in sPublished)
            {
                if (!list.Exists(entry => entry["mDataPath"].ToString() == p.Key))
                    list.Add(new Dictionary<string, object> { { "mType", 0 }, { "mDataPath", p.Key }, { "mDataMD5", Convert.ToHexString(MD5.HashData(p.Value)).ToLowerInvariant() }, { "mSize", p.Value.Length } });
            }
            using MemoryStream zip = new MemoryStream();
            using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                Write(archive, "FileList.asset", "TextFileHolder bin=<data/FileList.json\n");
                Write(archive, "data/FileList.json", JsonSerializer.Serialize(new { mDataList = list }));
            }
            return zip.ToArray();
        }

        static void Write(ZipArchive archive, string name, string text)
        {
            using StreamWriter w = new StreamWriter(archive.CreateEntry(name).Open());
            w.Write(text);
        }

        static byte[] Pack(string folder)
        {
            using MemoryStream zip = new MemoryStream();
            ZipFile.CreateFromDirectory(folder, zip);
            return zip.ToArray();
        }
    }
}
