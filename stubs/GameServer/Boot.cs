// Stand-in for the game's HTTP server: the boot addresses (version table, shop switch, stop-support
// text, push registration), the screen-capture upload and the progress saves (PUT/GET by path).
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        void RegisterBoot()
        {
            // SceneInit: ZSResponse with status, showversion, android/ios {open, vc[], update}.
            paths["/services_v1/forceupdate2.php"] = r => Json(cat["version"].DeepClone());
            // SceneInit.ContinueStartup: a plain integer (2 = stop support).
            paths["/services_v1/disableshop.php"] = r => Text(N(cat, "disableshop").ToString());
            // SceneInit.ContinueStartup when disableshop is 2: data.en / data.th.
            cmds["stopsupport"] = r => Ok(new JObject { ["en"] = Str(cat["stop_support"], "en"), ["th"] = Str(cat["stop_support"], "th") });
            paths["/services/push_set.php"] = PushSet;
            // ScreenCapture.cs (all_config.player_char_upload): multipart field "file".
            paths["/source_code/cloudinary/samples/basic/PlayerCharacter.php"] = CaptureUpload;
            // The address the game shares on Facebook and Line.
            paths["/services_v1/sharelink.php"] = r => Text("<html><body><h1>Match-3</h1><p>Play the game and earn real items.</p></body></html>", "text/html; charset=utf-8");
        }

        /// <summary>Keeps the push registration per device; the caller only logs the text.</summary>
        Reply PushSet(Req r)
        {
            string device = r.Form.TryGetValue("deviceid", out var d) ? d : "";
            if (device == "") throw new Fail(1, "missing_device", "deviceid is required", "ต้องระบุ deviceid");
            pushRegs[device] = new Dictionary<string, string>(r.Form);
            var reg = new JObject();
            foreach (var kv in r.Form) reg[kv.Key] = kv.Value;
            return Ok(new JObject { ["push"] = reg });
        }

        Reply CaptureUpload(Req r)
        {
            if (!r.Files.TryGetValue("file", out var f) || f.Bytes.Length == 0)
                throw new Fail(1, "no_file", "No file was uploaded", "ไม่มีไฟล์ที่อัปโหลด");
            string path = "/uploads/capture/" + Safe(f.FileName) + "_" + (r.Form.TryGetValue("frameCount", out var fc) ? fc : "0") + ".png";
            uploads[path] = f.Bytes;
            return Ok(new JObject { ["url"] = r.Base + path.TrimStart('/'), ["bytes"] = f.Bytes.Length });
        }

        static string Safe(string name)
        {
            var sb = new StringBuilder();
            foreach (char c in name ?? "") sb.Append(char.IsLetterOrDigit(c) || c == '-' || c == '_' || c == '.' ? c : '_');
            return sb.Length == 0 ? "file" : sb.ToString();
        }

        /// <summary>
        /// Progress saves (UserProgressData through BestHTTP, Firebase style): PUT keeps the body under
        /// its path and answers it; GET answers what is kept, or "null".
        /// </summary>
        Reply Saves(Req r, string path)
        {
            if (r.Method == "PUT")
            {
                string body = Encoding.UTF8.GetString(r.Body);
                saves[path] = body;
                return Text(body, "application/json; charset=utf-8");
            }
            if (r.Method == "GET" && (saves.ContainsKey(path) || path.EndsWith(".json", StringComparison.OrdinalIgnoreCase)))
                return Text(saves.TryGetValue(path, out var s) ? s : "null", "application/json; charset=utf-8");
            if (r.Method == "DELETE" && saves.Remove(path)) return Text("null", "application/json; charset=utf-8");
            return NotFound();
        }
    }
}
