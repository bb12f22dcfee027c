// Stand-in for UnityEngine.WWW and WWWForm: real HTTP GET/POST on a background task, whose progress and result the
// frame loop publishes (NextFrame): as the engine's, a WWW's state changes only between frames, on the main thread.
// Hosts are first looked up in Engine.HostMap ("host" or "host:port" -> "127.0.0.1:port"); a URL that does not end
// up on this machine fails with an error instead of being called; a mapped request names the URL's own host in
// X-Forwarded-Host, as a proxy does. file:// URLs read the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        private readonly StringBuilder _body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (_body.Length > 0) _body.Append('&');
            _body.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value ?? ""));
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(_body.ToString()); } }
    }

    public sealed class WWW : IDisposable
    {
        private static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        private static readonly List<WWW> running = new List<WWW>();
        private volatile bool _fetched;
        private volatile float _fetchProgress;
        private string _fetchError;
        private byte[] _fetchBytes = new byte[0];
        private bool _isDone;
        private string _error;
        private float _progress;
        private byte[] _bytes = new byte[0];
        private Texture2D _texture;

        public WWW(string url) : this(url, (byte[])null) { }

        public WWW(string url, WWWForm form) : this(url, form.data) { }

        public WWW(string url, byte[] postData)
        {
            this.url = url;
            lock (running) running.Add(this);
            Task.Run(() => Fetch(url, postData));
        }

        /// <summary>At the start of a frame (main thread): each request's progress, and a finished one's result at once.</summary>
        internal static void NextFrame()
        {
            lock (running)
                foreach (WWW w in running.ToArray())
                {
                    if (!w._fetched) { w._progress = w._fetchProgress; continue; }
                    w._bytes = w._fetchBytes;
                    w._error = w._fetchError;
                    w._progress = 1f;
                    w._isDone = true;
                    running.Remove(w);
                }
        }

        public string url { get; private set; }
        public bool isDone { get { return _isDone; } }
        public string error { get { return _error; } }
        public float progress { get { return _progress; } }
        public byte[] bytes { get { return _bytes; } }
        /// <summary>
        /// This stub always decodes as UTF-8, while Unity uses a charset named in the response's
        /// Content-Type header when one is given.
        /// </summary>
        public string text { get { return Encoding.UTF8.GetString(_bytes); } }

        public Texture2D texture
        {
            get
            {
                // The stub never decodes the downloaded bytes: it hands out one blank 2x2 texture
                // named after the URL's file name. Unity instead builds the texture from the
                // received PNG or JPG data.
                if (_texture == null) { _texture = new Texture2D(2, 2); _texture.name = Path.GetFileNameWithoutExtension(url); }
                return _texture;
            }
        }

        /// <summary>
        /// Disposing does nothing in this stub, so the request keeps running and still finishes on
        /// a later frame. Unity's Dispose aborts the request and frees it.
        /// </summary>
        public void Dispose() { }

        /// <summary>The URL that is really called: the host map applied; null when it would leave this machine.</summary>
        public static string MapUrl(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) return null;
            if (uri.IsFile) return url;
            string target;
            if (!Engine.HostMap.TryGetValue(uri.Host + ":" + uri.Port, out target) && !Engine.HostMap.TryGetValue(uri.Host, out target))
                target = uri.Authority;
            UriBuilder b = new UriBuilder(uri);
            string[] hp = target.Split(':');
            b.Host = hp[0];
            if (hp.Length > 1) b.Port = int.Parse(hp[1]);
            string host = b.Host;
            if (host != "127.0.0.1" && host != "localhost" && host != "[::1]") return null;
            return b.Uri.ToString();
        }

        private async Task Fetch(string url, byte[] postData)
        {
            try
            {
                string real = MapUrl(url);
                if (real == null) throw new Exception("Cannot resolve destination host");
                Uri uri = new Uri(real);
                if (uri.IsFile)
                {
                    _fetchBytes = File.ReadAllBytes(uri.LocalPath);
                    return;
                }
                HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                Uri asked = new Uri(url);
                if (asked.Authority != uri.Authority) req.Headers.TryAddWithoutValidation("X-Forwarded-Host", asked.Authority);
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                using (HttpResponseMessage resp = await http.SendAsync(req, HttpCompletionOption.ResponseHeadersRead))
                {
                    if (!resp.IsSuccessStatusCode) throw new Exception((int)resp.StatusCode + " " + resp.ReasonPhrase);
                    long total = resp.Content.Headers.ContentLength ?? 0;
                    MemoryStream ms = new MemoryStream();
                    using (Stream s = await resp.Content.ReadAsStreamAsync())
                    {
                        byte[] buf = new byte[16384];
                        int n;
                        while ((n = await s.ReadAsync(buf, 0, buf.Length)) > 0)
                        {
                            ms.Write(buf, 0, n);
                            if (total > 0) _fetchProgress = Math.Min(0.99f, (float)ms.Length / total);
                        }
                    }
                    _fetchBytes = ms.ToArray();
                }
            }
            catch (Exception e)
            {
                _fetchError = e.Message;
            }
            finally
            {
                _fetched = true;
            }
        }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
        public static string EscapeURL(string s, Encoding e) { return System.Web.HttpUtility.UrlEncode(s, e); }
        public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
    }
}
