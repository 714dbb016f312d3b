// Stand-in for UnityEngine.SystemInfo: what the machine running the stand-in has.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        const string ModelFile = "/sys/devices/virtual/dmi/id/product_name";

        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

        public static string deviceModel
        {
            get { return File.Exists(ModelFile) ? File.ReadAllText(ModelFile).Trim() : "n/a"; }
        }

        public static int systemMemorySize
        {
            // This counts the memory the GC may use, which a heap limit can cap below RAM.
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }
    }
}
