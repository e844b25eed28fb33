// Stand-in for the game's HTTP server (www.puzzle-app.example and the other hosts the game calls):
// an HttpListener on 127.0.0.1 answering the game's addresses from in-memory state and the
// catalogue file. This file: start/stop, the listener, request parsing, routing and reply helpers.
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 0;
            var server = Server.Start(port);
            Console.WriteLine("GameServer listening on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>A failure answered as ZSResponse status 0.</summary>
    internal class Fail : Exception
    {
        public int Code; public string Name, En, Th;
        public Fail(int code, string name, string en, string th) : base(en) { Code = code; Name = name; En = en; Th = th; }
    }

    /// <summary>One request: its address, its form fields and files, and the JSON of field "data".</summary>
    internal class Req
    {
        public string Method, Path, Cmd, Base;
        public byte[] Body = Array.Empty<byte>();
        public Dictionary<string, string> Form = new Dictionary<string, string>(StringComparer.Ordinal);
        public Dictionary<string, (string FileName, byte[] Bytes)> Files = new Dictionary<string, (string, byte[])>();
        public JObject Data = new JObject();

        public string S(string key) { var t = Data[key]; return t == null || t.Type == JTokenType.Null ? "" : t.ToString(); }
        public int I(string key) { int.TryParse(S(key), out int v); if (v == 0 && double.TryParse(S(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d)) v = (int)d; return v; }
    }

    /// <summary>A reply: status code, content type and body.</summary>
    internal class Reply
    {
        public int Code = 200; public string Type = "application/json; charset=utf-8"; public byte[] Body;
        public JToken Json;
    }

    public partial class Server
    {
        HttpListener listener;
        readonly object gate = new object();
        readonly Dictionary<string, Func<Req, Reply>> cmds = new Dictionary<string, Func<Req, Reply>>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Func<Req, Reply>> paths = new Dictionary<string, Func<Req, Reply>>(StringComparer.OrdinalIgnoreCase);

        public string Url { get; private set; }
        public int Port { get; private set; }

        /// <summary>Starts the server on 127.0.0.1:port (0: a free port).</summary>
        public static Server Start(int port)
        {
            var s = new Server();
            s.LoadCatalogue();
            s.RegisterBoot(); s.RegisterAccount(); s.RegisterPlay(); s.RegisterShop(); s.RegisterAds(); s.RegisterSocial();
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                var l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try { l.Start(); }
                catch (HttpListenerException) when (port == 0 && attempt < 10) { continue; }
                s.listener = l; s.Port = p; s.Url = "http://127.0.0.1:" + p + "/";
                break;
            }
            Task.Run(s.Loop);
            return s;
        }

        public void Stop()
        {
            try { listener?.Stop(); listener?.Close(); } catch (ObjectDisposedException) { }
        }

        static int FreePort()
        {
            var t = new TcpListener(IPAddress.Loopback, 0);
            t.Start();
            int p = ((IPEndPoint)t.LocalEndpoint).Port;
            t.Stop();
            return p;
        }

        async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { break; }
                _ = Task.Run(() => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            Reply reply;
            Req r = null;
            try
            {
                r = Parse(ctx.Request);
                lock (gate) reply = Route(r);
            }
            catch (Fail f) { reply = FailReply(f); }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer error: " + e);
                reply = new Reply { Code = 500, Type = "text/plain", Body = Encoding.UTF8.GetBytes(e.Message) };
            }
            if (reply.Json != null)
                reply.Body = Encoding.UTF8.GetBytes(reply.Json.ToString(Formatting.None).Replace("{server}", r?.Base ?? Url));
            try
            {
                ctx.Response.StatusCode = reply.Code;
                ctx.Response.ContentType = reply.Type;
                ctx.Response.ContentLength64 = reply.Body.Length;
                ctx.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        Reply Route(Req r)
        {
            string p = r.Path.TrimEnd('/');
            if (r.Cmd != null && (p == "/services_v1" || p == ""))
            {
                if (cmds.TryGetValue(r.Cmd, out var h)) return h(r);
                throw new Fail(404, "unknown_cmd", "Unknown command " + r.Cmd, "ไม่รู้จักคำสั่ง " + r.Cmd);
            }
            if (paths.TryGetValue(p, out var ph)) return ph(r);
            if (p.StartsWith("/img/", StringComparison.OrdinalIgnoreCase)) return Bytes(Png(p), "image/png");
            if (p.StartsWith("/video/", StringComparison.OrdinalIgnoreCase)) return Bytes(new byte[] { 0, 0, 0, 8, 0x66, 0x74, 0x79, 0x70 }, "video/mp4");
            if (p.StartsWith("/uploads/", StringComparison.OrdinalIgnoreCase))
                return uploads.TryGetValue(p, out var f) ? Bytes(f, "image/png") : NotFound();
            return Saves(r, p);
        }

        // ---------------------------------------------------------------- request parsing
        static Req Parse(HttpListenerRequest hr)
        {
            var r = new Req { Method = hr.HttpMethod, Path = hr.Url.AbsolutePath, Base = "http://" + (hr.UserHostName ?? hr.Url.Authority) + "/" };
            using (var ms = new MemoryStream()) { hr.InputStream.CopyTo(ms); r.Body = ms.ToArray(); }
            foreach (var kv in UrlFields(hr.Url.Query.TrimStart('?'))) r.Form[kv.Key] = kv.Value;
            string ct = hr.ContentType ?? "";
            if (ct.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                foreach (var kv in UrlFields(Encoding.UTF8.GetString(r.Body))) r.Form[kv.Key] = kv.Value;
            else if (ct.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
                Multipart(r, ct);
            r.Form.TryGetValue("cmd", out r.Cmd);
            if (r.Form.TryGetValue("data", out string data) && !string.IsNullOrWhiteSpace(data))
            {
                try { r.Data = JObject.Parse(data); }
                catch (JsonException) { throw new Fail(400, "bad_request", "The request data is not valid JSON", "ข้อมูลคำขอไม่ถูกต้อง"); }
            }
            return r;
        }

        static IEnumerable<KeyValuePair<string, string>> UrlFields(string s)
        {
            foreach (var pair in s.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int i = pair.IndexOf('=');
                string k = WebUtility.UrlDecode(i < 0 ? pair : pair.Substring(0, i));
                string v = i < 0 ? "" : WebUtility.UrlDecode(pair.Substring(i + 1));
                yield return new KeyValuePair<string, string>(k, v);
            }
        }

        static void Multipart(Req r, string contentType)
        {
            string boundary = null;
            foreach (var part in contentType.Split(';'))
            {
                var t = part.Trim();
                if (t.StartsWith("boundary=", StringComparison.OrdinalIgnoreCase)) boundary = t.Substring(9).Trim('"');
            }
            if (boundary == null) return;
            byte[] b = r.Body, delim = Encoding.ASCII.GetBytes("--" + boundary);
            int pos = IndexOf(b, delim, 0);
            while (pos >= 0)
            {
                int start = pos + delim.Length;
                if (start + 1 < b.Length && b[start] == '-' && b[start + 1] == '-') break;
                start += 2; // CRLF after the boundary
                int headEnd = IndexOf(b, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                if (headEnd < 0) break;
                int next = IndexOf(b, delim, headEnd + 4);
                if (next < 0) break;
                int end = next - 2; // CRLF before the next boundary
                string head = Encoding.UTF8.GetString(b, start, headEnd - start);
                string name = HeaderParam(head, "name"), file = HeaderParam(head, "filename");
                byte[] content = b.AsSpan(headEnd + 4, Math.Max(0, end - headEnd - 4)).ToArray();
                if (name != null)
                {
                    if (file != null) r.Files[name] = (file, content);
                    else r.Form[name] = Encoding.UTF8.GetString(content);
                }
                pos = next;
            }
        }

        static string HeaderParam(string head, string key)
        {
            foreach (var line in head.Split("\r\n"))
            {
                if (!line.StartsWith("Content-Disposition", StringComparison.OrdinalIgnoreCase)) continue;
                foreach (var part in line.Split(';'))
                {
                    var t = part.Trim();
                    if (t.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase)) return t.Substring(key.Length + 1).Trim('"');
                }
            }
            return null;
        }

        static int IndexOf(byte[] hay, byte[] needle, int from)
        {
            for (int i = Math.Max(0, from); i <= hay.Length - needle.Length; i++)
            {
                int j = 0;
                while (j < needle.Length && hay[i + j] == needle[j]) j++;
                if (j == needle.Length) return i;
            }
            return -1;
        }

        // ---------------------------------------------------------------- replies
        static Reply Ok(JObject data) => new Reply { Json = new JObject { ["status"] = 1, ["data"] = data ?? new JObject() } };
        static Reply Json(JToken json) => new Reply { Json = json };
        static Reply Text(string text, string type = "text/plain; charset=utf-8") => new Reply { Type = type, Body = Encoding.UTF8.GetBytes(text) };
        static Reply Bytes(byte[] bytes, string type) => new Reply { Type = type, Body = bytes };
        static Reply NotFound() => new Reply { Code = 404, Type = "text/plain", Body = Encoding.UTF8.GetBytes("not found") };
        static Reply FailReply(Fail f) => new Reply
        {
            Json = new JObject
            {
                ["status"] = 0, ["friendly_msg_en"] = f.En, ["friendly_msg_th"] = f.Th,
                ["error_code"] = f.Code, ["error_name"] = f.Name, ["debug_desc"] = f.Name
            }
        };

        // ---------------------------------------------------------------- images
        /// <summary>A small valid PNG (16x16, one colour picked from the path).</summary>
        static byte[] Png(string path)
        {
            int h = 0; foreach (char c in path) h = h * 31 + c;
            byte cr = (byte)(80 + (h & 0x7f)), cg = (byte)(80 + ((h >> 7) & 0x7f)), cb = (byte)(80 + ((h >> 14) & 0x7f));
            const int W = 16;
            var raw = new MemoryStream();
            for (int y = 0; y < W; y++) { raw.WriteByte(0); for (int x = 0; x < W; x++) { raw.WriteByte(cr); raw.WriteByte(cg); raw.WriteByte(cb); } }
            var z = new MemoryStream();
            using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", new byte[] { 0, 0, 0, W, 0, 0, 0, W, 8, 2, 0, 0, 0 });
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] t = Encoding.ASCII.GetBytes(type);
            s.Write(BigEndian((uint)data.Length));
            s.Write(t); s.Write(data);
            uint crc = 0xffffffff;
            foreach (byte x in t.Concat(data))
            {
                crc ^= x;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xedb88320 : crc >> 1;
            }
            s.Write(BigEndian(crc ^ 0xffffffff));
        }

        static byte[] BigEndian(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
    }
}
