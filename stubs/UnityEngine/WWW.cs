// Stand-in for UnityEngine.WWW: file:// urls, jar:file://<dataPath>!/assets/ urls (read from
// dataPath/StreamingAssets) and plain paths read local files; http(s) goes to 127.0.0.1/localhost
// only. A request runs in the background from the constructor; the first look at its result waits
// for it, so a coroutine that yields it resumes on the next frame, the same in every run. A bundle
// is a folder, or a file that packs one (AssetBundle).
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly string m_Url;
        readonly string m_Folder;
        Task<byte[]> m_Request;
        byte[] m_Bytes;
        string m_Error;
        AssetBundle m_Bundle;

        public WWW(string url)
        {
            m_Url = url;
            string path = url;
            if (url.StartsWith("jar:file://"))
            {
                string[] parts = url.Substring("jar:file://".Length).Split(new[] { "!/assets" }, 2, StringSplitOptions.None);
                path = parts[0] + "/StreamingAssets" + (parts.Length > 1 ? parts[1] : "");
            }
            else if (url.StartsWith("file://")) path = url.Substring("file://".Length);
            else if (url.Contains("://"))
            {
                Uri uri;
                if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https")
                    && (uri.Host == "127.0.0.1" || uri.Host == "localhost"))
                    m_Request = Fetch(uri);
                else m_Error = "Cannot resolve destination host";
                return;
            }
            if (Directory.Exists(path)) m_Folder = path;
            else if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
            else m_Error = "Couldn't open file " + path;
        }

        static async Task<byte[]> Fetch(Uri uri)
        {
            using (HttpResponseMessage r = await s_Http.GetAsync(uri).ConfigureAwait(false))
            {
                if (!r.IsSuccessStatusCode) throw new HttpRequestException((int)r.StatusCode + " " + r.ReasonPhrase);
                return await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            }
        }

        void Finish()
        {
            if (m_Request == null) return;
            try { m_Bytes = m_Request.GetAwaiter().GetResult(); }
            catch (Exception e) { m_Error = e is TaskCanceledException ? "Request timeout" : e.Message; }
            m_Request = null;
        }

        public string url { get { return m_Url; } }
        /// <summary>
        /// Always true after the blocking wait, where Unity reports false while a download runs.
        /// </summary>
        public bool isDone { get { Finish(); return true; } }
        public float progress { get { Finish(); return 1f; } }
        public string error { get { Finish(); return m_Error; } }
        public byte[] bytes { get { Finish(); return m_Bytes ?? new byte[0]; } }
        public string text { get { Finish(); return AssetFiles.Text(m_Bytes); } }

        public AssetBundle assetBundle
        {
            get
            {
                if ((object)m_Bundle == null && m_Folder != null) m_Bundle = new AssetBundle(m_Folder);
                else if ((object)m_Bundle == null) m_Bundle = AssetBundle.Unpack(bytes, Path.GetFileName(m_Url.Split('?')[0]));
                return m_Bundle;
            }
        }

        /// <summary>
        /// Holds only the url's file name and no pixels. Unity's texture holds the downloaded
        /// image.
        /// </summary>
        public Texture texture { get { Finish(); return new Texture { name = Path.GetFileNameWithoutExtension(m_Url) }; } }

        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            Finish();
            return new AudioClip { name = Path.GetFileNameWithoutExtension(m_Url), mReady = m_Error == null };
        }

        /// <summary>
        /// Only drops the task, so a running HTTP request goes on. Unity's Dispose aborts the
        /// download.
        /// </summary>
        public void Dispose() { m_Request = null; }

        public static string EscapeURL(string s) { return System.Web.HttpUtility.UrlEncode(s); }
    }
}
