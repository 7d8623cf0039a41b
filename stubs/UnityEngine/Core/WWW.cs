// Stand-in for Unity's WWW: fetches http:// (HttpClient, e.g. the CDN stand-in on 127.0.0.1) and file:// (or a
// plain path) in the background; a coroutine may yield it and resumes once isDone. text keeps a byte order
// mark as '\uFEFF', as Unity's does. error is null on success.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_client = CreateClient();

        private readonly object m_lock = new object();
        private string m_url;
        private byte[] m_bytes;
        private string m_error;
        private bool m_isDone;
        private bool m_disposed;

        private static HttpClient CreateClient()
        {
            HttpClient c = new HttpClient();
            c.Timeout = TimeSpan.FromSeconds(30);
            return c;
        }

        public WWW(string url)
        {
            m_url = url;
            Task.Run(() => Fetch(url));
        }

        private void Fetch(string url)
        {
            byte[] bytes = null;
            string error = null;
            try
            {
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    using (HttpResponseMessage r = s_client.GetAsync(url).GetAwaiter().GetResult())
                    {
                        bytes = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                        if (!r.IsSuccessStatusCode)
                        {
                            error = (int)r.StatusCode + " " + r.ReasonPhrase;
                        }
                    }
                }
                else
                {
                    string path = url;
                    if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    {
                        path = path.Substring(7);
                    }
                    int q = path.IndexOf('?');
                    if (q >= 0)
                    {
                        path = path.Substring(0, q);
                    }
                    path = Uri.UnescapeDataString(path);
                    if (File.Exists(path))
                    {
                        bytes = File.ReadAllBytes(path);
                    }
                    else
                    {
                        error = "Couldn't open file " + path;
                    }
                }
            }
            catch (Exception e)
            {
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            lock (m_lock)
            {
                m_bytes = bytes ?? new byte[0];
                m_error = error;
                m_isDone = true;
            }
        }

        public string url
        {
            get { return m_url; }
        }

        public bool isDone
        {
            get
            {
                lock (m_lock)
                {
                    return m_isDone;
                }
            }
        }

        /// <summary>
        /// Unity reports fractional progress during a download. This stub only gives 0 until the
        /// fetch completes and 1 after.
        /// </summary>
        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        public int bytesDownloaded
        {
            get { return bytes.Length; }
        }

        public string error
        {
            get
            {
                lock (m_lock)
                {
                    return m_isDone ? m_error : null;
                }
            }
        }

        public byte[] bytes
        {
            get
            {
                lock (m_lock)
                {
                    return m_isDone && m_bytes != null ? m_bytes : new byte[0];
                }
            }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>
        /// Each read makes a new blank 2x2 texture named after the URL. Unity decodes the
        /// downloaded image bytes into the texture.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.name = m_url;
                return t;
            }
        }

        public AssetBundle assetBundle
        {
            get { return AssetBundle.FromBytes(Path.GetFileNameWithoutExtension(m_url), bytes); }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        /// <summary>
        /// Only a flag is set: the background fetch keeps running and its result is still stored.
        /// Unity's Dispose aborts the download.
        /// </summary>
        public void Dispose()
        {
            m_disposed = true;
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s);
        }

        public static string UnEscapeURL(string s)
        {
            return Uri.UnescapeDataString(s);
        }
    }
}
