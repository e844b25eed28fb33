// Stand-in for the Unity engine's web part: WWW and WWWForm (UnityEngine), over one static HttpClient,
// and UnityWebRequest (UnityEngine.Networking), which the game imports but does not call.
// Every http(s) URL is sent to the base address in env GAME_SERVER_URL when it is set, keeping path and query.
// The request runs on a thread-pool task that only sets fields; the game's main thread polls isDone/keepWaiting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<string> m_Names = new List<string>();
        private readonly List<byte[]> m_Data = new List<byte[]>();
        private readonly List<string> m_FileNames = new List<string>();
        private readonly List<string> m_Types = new List<string>();
        private readonly byte[] m_Boundary;
        private bool m_ContainsFiles;

        public WWWForm()
        {
            // Unity's boundary: 40 random letters and digits.
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            var rnd = new System.Random();
            m_Boundary = new byte[40];
            for (int i = 0; i < m_Boundary.Length; i++) m_Boundary[i] = (byte)chars[rnd.Next(chars.Length)];
        }

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }

        public void AddField(string fieldName, string value, Encoding e)
        {
            m_Names.Add(fieldName);
            m_Data.Add(e.GetBytes(value ?? string.Empty));
            m_FileNames.Add(null);
            m_Types.Add("text/plain; charset=\"" + e.WebName + "\"");
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_ContainsFiles = true;
            bool isPng = contents != null && contents.Length > 8 && contents[0] == 0x89 && contents[1] == 0x50 && contents[2] == 0x4e
                         && contents[3] == 0x47 && contents[4] == 0x0d && contents[5] == 0x0a && contents[6] == 0x1a && contents[7] == 0x0a;
            if (fileName == null) fileName = fieldName + (isPng ? ".png" : ".dat");
            if (mimeType == null) mimeType = isPng ? "image/png" : "application/octet-stream";
            m_Names.Add(fieldName);
            m_Data.Add(contents ?? new byte[0]);
            m_FileNames.Add(fileName);
            m_Types.Add(mimeType);
        }

        public Dictionary<string, string> headers
        {
            get
            {
                var h = new Dictionary<string, string>();
                h["Content-Type"] = m_ContainsFiles
                    ? "multipart/form-data; boundary=" + Encoding.ASCII.GetString(m_Boundary)
                    : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                if (m_ContainsFiles)
                {
                    byte[] dDash = Encoding.ASCII.GetBytes("--");
                    byte[] crlf = Encoding.ASCII.GetBytes("\r\n");
                    for (int i = 0; i < m_Names.Count; i++)
                    {
                        Write(ms, crlf); Write(ms, dDash); Write(ms, m_Boundary); Write(ms, crlf);
                        Write(ms, Encoding.UTF8.GetBytes("Content-Type: " + m_Types[i]));
                        Write(ms, crlf);
                        string disposition = "Content-disposition: form-data; name=\"" + m_Names[i] + "\"";
                        if (m_FileNames[i] != null) disposition += "; filename=\"" + m_FileNames[i] + "\"";
                        Write(ms, Encoding.UTF8.GetBytes(disposition));
                        Write(ms, crlf); Write(ms, crlf);
                        Write(ms, m_Data[i]);
                    }
                    Write(ms, crlf); Write(ms, dDash); Write(ms, m_Boundary); Write(ms, dDash); Write(ms, crlf);
                }
                else
                {
                    for (int i = 0; i < m_Names.Count; i++)
                    {
                        if (i > 0) ms.WriteByte((byte)'&');
                        Write(ms, Encoding.ASCII.GetBytes(WWW.EscapeURL(m_Names[i])));
                        ms.WriteByte((byte)'=');
                        Write(ms, Encoding.ASCII.GetBytes(WWW.EscapeBytes(m_Data[i])));
                    }
                }
                return ms.ToArray();
            }
        }

        private static void Write(MemoryStream ms, byte[] b) { ms.Write(b, 0, b.Length); }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        private volatile bool m_IsDone;
        private byte[] m_Bytes;
        private string m_Error;
        private Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data, form == null ? null : form.headers) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var h = headers == null ? new Dictionary<string, string>() : new Dictionary<string, string>(headers);
            if (postData != null && !h.ContainsKey("Content-Type")) h["Content-Type"] = "application/x-www-form-urlencoded";
            byte[] body = postData == null ? null : (byte[])postData.Clone();
            Web.Begin();
            // Its own thread, as Run blocks while waiting: blocked pool threads would starve the replies.
            new System.Threading.Thread(() => Run(url, body, h)) { IsBackground = true }.Start();
        }

        public bool isDone { get { return m_IsDone; } }
        public override bool keepWaiting { get { return !m_IsDone; } }

        // null while running and on success.
        public string error { get { return m_IsDone ? m_Error : null; } }
        public byte[] bytes { get { return m_IsDone && m_Bytes != null ? m_Bytes : new byte[0]; } }

        public string text
        {
            get
            {
                if (!m_IsDone || m_Bytes == null) return string.Empty;
                Encoding enc = Encoding.UTF8;
                string ct;
                if (m_ResponseHeaders.TryGetValue("CONTENT-TYPE", out ct))
                {
                    int i = ct.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
                    if (i >= 0)
                    {
                        try { enc = Encoding.GetEncoding(ct.Substring(i + 8).Trim().Trim('"', '\'', ';')); } catch (Exception) { enc = Encoding.UTF8; }
                    }
                }
                string s = enc.GetString(m_Bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        // A new texture from the downloaded image each time (Unity); an 8x8 one when the data is no image.
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                // If the bytes are not an image, this gives an 8x8 texture in the initial grey;
                // Unity instead gives a small question-mark image.
                if (!t.LoadImage(bytes)) t.Resize(8, 8);
                return t;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (texture == null) throw new ArgumentNullException("texture");
            if (!texture.LoadImage(bytes)) texture.Resize(8, 8);
        }

        /// <summary>
        /// Does nothing, so a request still running goes on and later sets its fields; Unity's
        /// Dispose aborts it.
        /// </summary>
        public void Dispose() { }

        // --- the request, on a worker thread ---
        private void Run(string url, byte[] body, Dictionary<string, string> headers)
        {
            try
            {
                if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) ReadFile(url);
                else Fetch(url, body, headers);
            }
            catch (Exception e)
            {
                m_Error = e is HttpRequestException || e is TaskCanceledException ? "Cannot connect to destination host" : e.Message;
            }
            finally
            {
                m_IsDone = true;
                Web.End();
            }
        }

        private void ReadFile(string url)
        {
            string path = url.Substring("file://".Length);
            while (path.StartsWith("//")) path = path.Substring(1);
            if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1); // file:///C:/...
            if (!File.Exists(path))
            {
                string unescaped = Uri.UnescapeDataString(path);
                if (File.Exists(unescaped)) path = unescaped;
                else { m_Error = "Couldn't open file " + path; return; }
            }
            m_Bytes = File.ReadAllBytes(path);
        }

        private void Fetch(string url, byte[] body, Dictionary<string, string> headers)
        {
            Uri uri;
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(Web.Redirect(url), UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            {
                m_Error = "<url> malformed";
                return;
            }
            var req = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, uri);
            if (body != null) req.Content = new ByteArrayContent(body);
            foreach (var kv in headers)
            {
                if (string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase) || kv.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                {
                    if (req.Content != null) { req.Content.Headers.Remove(kv.Key); req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value); }
                }
                else req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
            }
            using (HttpResponseMessage resp = s_Client.SendAsync(req).GetAwaiter().GetResult())
            {
                var rh = new Dictionary<string, string>();
                rh["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                foreach (var h in resp.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                foreach (var h in resp.Content.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                m_Bytes = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                m_ResponseHeaders = rh;
                int code = (int)resp.StatusCode;
                if (code < 200 || code > 299) m_Error = code + " " + resp.ReasonPhrase;
            }
        }

        // --- escaping (Unity's WWWTranscoder: '+' for space, lower-case %xx for the rest) ---
        private const string Forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";

        internal static string EscapeBytes(byte[] data)
        {
            var sb = new StringBuilder(data.Length);
            const string hex = "0123456789abcdef";
            foreach (byte b in data)
            {
                if (b == (byte)' ') sb.Append('+');
                else if (b < 32 || b > 126 || Forbidden.IndexOf((char)b) >= 0) { sb.Append('%').Append(hex[b >> 4]).Append(hex[b & 15]); }
                else sb.Append((char)b);
            }
            return sb.ToString();
        }

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }

        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            if (s == string.Empty) return string.Empty;
            return EscapeBytes(e.GetBytes(s));
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
    }
}
