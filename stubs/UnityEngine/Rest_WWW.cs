// Stand-in for the Unity engine: WWW and WWWForm (and the UnityEngine.Networking namespace,
// of which the game only imports the name).
// file:// URLs and plain file paths are read at once in the constructor (the game spins on
// `while (!www.isDone) {}` in three places); http:// and https:// URLs are fetched with
// HttpClient on a background task that sets isDone when the answer is in. error is null on
// success, else a message (missing file, HTTP status, network failure). Tests may route the
// HTTP requests through their own handler with WWW.HttpHandler.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly object s_ClientGate = new object();
        static HttpMessageHandler s_Handler;
        static HttpClient s_Client;

        /// <summary>The handler HTTP requests go through (null: the default network handler).</summary>
        public static HttpMessageHandler HttpHandler
        {
            get { lock (s_ClientGate) return s_Handler; }
            set { lock (s_ClientGate) { s_Handler = value; s_Client = null; } }
        }

        static HttpClient Client
        {
            get
            {
                lock (s_ClientGate)
                {
                    if (s_Client == null)
                        s_Client = s_Handler == null ? new HttpClient() : new HttpClient(s_Handler, false);
                    return s_Client;
                }
            }
        }

        readonly string m_Url;
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        volatile bool m_IsDone;
        volatile float m_Progress;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        Texture2D m_Texture;
        AssetBundle m_AssetBundle;
        bool m_BundleRead;

        public WWW(string url) : this(url, (byte[])null) { }

        public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data) { }

        /// <summary>With postData (not null) an http(s) request is a POST.</summary>
        public WWW(string url, byte[] postData)
        {
            m_Url = url;
            if (url == null)
            {
                Finish(null, "URL is null");
                return;
            }
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Task.Run(() => Fetch(url, postData));
                return;
            }
            ReadLocal(url);
        }

        void ReadLocal(string url)
        {
            string path = url;
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                Uri uri;
                path = Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile ? uri.LocalPath : url.Substring(5).TrimStart('/').Insert(0, "/");
            }
            else if (url.Contains("://"))
            {
                Finish(null, "Unsupported URL: " + url);
                return;
            }
            try
            {
                Finish(File.ReadAllBytes(path), null);
            }
            catch (Exception e)
            {
                Finish(null, "Couldn't open file " + path + ": " + e.Message);
            }
        }

        async Task Fetch(string url, byte[] postData)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                using (request)
                using (HttpResponseMessage response = await Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token).ConfigureAwait(false))
                {
                    long? total = response.Content.Headers.ContentLength;
                    MemoryStream ms = new MemoryStream();
                    using (Stream s = await response.Content.ReadAsStreamAsync(m_Cancel.Token).ConfigureAwait(false))
                    {
                        byte[] buffer = new byte[81920];
                        int n;
                        while ((n = await s.ReadAsync(buffer, 0, buffer.Length, m_Cancel.Token).ConfigureAwait(false)) > 0)
                        {
                            ms.Write(buffer, 0, n);
                            if (total.HasValue && total.Value > 0) m_Progress = Math.Min(0.99f, (float)ms.Length / total.Value);
                        }
                    }
                    if (response.IsSuccessStatusCode) Finish(ms.ToArray(), null);
                    else Finish(ms.ToArray(), (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            catch (OperationCanceledException)
            {
                Finish(null, "Request aborted");
            }
            catch (Exception e)
            {
                Exception inner = e;
                while (inner.InnerException != null) inner = inner.InnerException;
                Finish(null, inner.Message);
            }
        }

        void Finish(byte[] bytes, string error)
        {
            lock (this)
            {
                if (m_IsDone) return;
                m_Bytes = bytes ?? new byte[0];
                m_Error = error;
                m_Progress = 1f;
                m_IsDone = true;
            }
        }

        public override bool keepWaiting { get { return !m_IsDone; } }

        public string url { get { return m_Url; } }
        public bool isDone { get { return m_IsDone; } }
        public float progress { get { return m_Progress; } }

        /// <summary>Null on success, else what went wrong.</summary>
        public string error { get { lock (this) return m_IsDone ? m_Error : null; } }

        public byte[] bytes { get { lock (this) return m_IsDone ? m_Bytes : new byte[0]; } }

        public int bytesDownloaded { get { return bytes.Length; } }

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        /// <summary>A texture holding the downloaded image (the same one on every access).</summary>
        public Texture2D texture
        {
            get
            {
                lock (this)
                {
                    if (m_Texture == null)
                    {
                        m_Texture = new Texture2D(2, 2);
                        if (m_IsDone) m_Texture.LoadImage(m_Bytes);
                        m_Texture.name = "";
                    }
                    return m_Texture;
                }
            }
        }

        /// <summary>
        /// The downloaded bundle (see Rest_Assets.cs for the format); null, with an error logged,
        /// when the download failed or is not such a bundle. The same bundle on every access.
        /// </summary>
        public AssetBundle assetBundle
        {
            get
            {
                lock (this)
                {
                    if (!m_BundleRead && m_IsDone)
                    {
                        m_BundleRead = true;
                        if (m_Error == null) m_AssetBundle = AssetBundle.LoadFromMemory(m_Bytes, BundleName(m_Url));
                    }
                    return m_AssetBundle;
                }
            }
        }

        static string BundleName(string url)
        {
            string p = url ?? "";
            int q = p.IndexOfAny(new[] { '?', '#' });
            if (q >= 0) p = p.Substring(0, q);
            p = p.Replace('\\', '/');
            int slash = p.LastIndexOf('/');
            if (slash >= 0) p = p.Substring(slash + 1);
            int dot = p.LastIndexOf('.');
            return dot > 0 ? p.Substring(0, dot) : p;
        }

        public static string EscapeURL(string s) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }
        public static string UnEscapeURL(string s) { return s == null ? null : Uri.UnescapeDataString(s.Replace("+", " ")); }

        /// <summary>Aborts a download still running.</summary>
        public void Dispose()
        {
            if (!m_IsDone) m_Cancel.Cancel();
        }
    }

    public class WWWForm
    {
        readonly StringBuilder m_Body = new StringBuilder();

        public WWWForm() { }

        public void AddField(string fieldName, string value)
        {
            if (m_Body.Length > 0) m_Body.Append('&');
            m_Body.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value ?? ""));
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        /// <summary>The url-encoded body (application/x-www-form-urlencoded).</summary>
        public byte[] data { get { return Encoding.UTF8.GetBytes(m_Body.ToString()); } }
    }
}

namespace UnityEngine.Networking
{
    // A namespace needs a type in it for a using line to resolve.
    internal static class NamespaceMarker { }
}
