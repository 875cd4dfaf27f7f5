// Stand-in for the Unity engine: WWW and WWWForm, doing real HTTP (and file://) requests through System.Net.Http on a background task.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// HttpClient's default 100-second timeout applies here, so a server slower than that to
        /// send headers ends in an error; Unity's WWW sets no timeout.
        /// </summary>
        static readonly HttpClient client = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        float loaded;
        byte[] data;
        string err;
        Dictionary<string, string> headersIn = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, new Dictionary<string, string>()) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Task.Run(() => Load(url, postData, headers ?? new Dictionary<string, string>()));
        }

        async Task Load(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = new Uri(url).LocalPath;
                    if (File.Exists(path)) data = File.ReadAllBytes(path);
                    else err = "Couldn't open file " + path;
                    return;
                }
                var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null) req.Content = new ByteArrayContent(postData) { Headers = { { "Content-Type", "application/x-www-form-urlencoded" } } };
                foreach (var h in headers)
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) { req.Content?.Headers.Remove(h.Key); req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value); }
                    else if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                using (HttpResponseMessage res = await client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                {
                    var rh = new Dictionary<string, string>
                    {
                        ["STATUS"] = "HTTP/" + res.Version.ToString(2) + " " + (int)res.StatusCode + " " + res.ReasonPhrase
                    };
                    foreach (var h in res.Headers.Concat(res.Content.Headers)) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    headersIn = rh;
                    long? length = res.Content.Headers.ContentLength;
                    var ms = new MemoryStream();
                    using (Stream s = await res.Content.ReadAsStreamAsync(cancel.Token))
                    {
                        var buf = new byte[81920];
                        int n;
                        while ((n = await s.ReadAsync(buf, 0, buf.Length, cancel.Token)) > 0)
                        {
                            ms.Write(buf, 0, n);
                            if (length > 0) loaded = Math.Min(0.99f, ms.Length / (float)length.Value);
                        }
                    }
                    data = ms.ToArray();
                    if ((int)res.StatusCode >= 400) err = (int)res.StatusCode + " " + res.ReasonPhrase;
                }
            }
            catch (Exception e) { err = e.Message; }
            finally { done = true; }
        }

        public bool isDone => done;
        public override bool keepWaiting => !done;
        public float progress => done ? 1f : loaded;
        public string error => done ? err : null;
        public byte[] bytes => done ? data ?? new byte[0] : null;
        public string text => done && data != null ? TextAsset.Utf8(data) : "";
        public Dictionary<string, string> responseHeaders => done ? headersIn : new Dictionary<string, string>();
        /// <summary>
        /// Stored only and read by nothing, while Unity uses it as the priority of the asset-bundle
        /// decompression thread.
        /// </summary>
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
        public void Dispose() { if (!done) cancel.Cancel(); }

        public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));
    }

    public class WWWForm
    {
        readonly StringBuilder body = new StringBuilder();
        public void AddField(string fieldName, string value)
        {
            if (body.Length > 0) body.Append('&');
            body.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value ?? ""));
        }
        public byte[] data => Encoding.UTF8.GetBytes(body.ToString());
    }
}
