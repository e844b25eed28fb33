// Stand-in for the game's HTTP server: accounts (register, email and Facebook login, token
// check, guests) and the profile picture upload.
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        void RegisterAccount()
        {
            cmds["Registerg"] = Register;
            cmds["LoginWithEmail2"] = LoginWithEmail;
            cmds["LoginWithFBID2"] = LoginWithFBID;
            cmds["FBIDInSystem"] = r => Ok(new JObject { ["found"] = r.S("fbid") != "" && users.Values.Any(u => u.fbid == r.S("fbid")) });
            cmds["ValidateToken2"] = r => OkUser(Auth(r), r);
            cmds["createguest"] = CreateGuest;
            cmds["uploadprofilepicture"] = UploadProfilePicture;
        }

        /// <summary>
        /// RQRegister: an email account (email with @, password of 6 or more) or a Facebook account
        /// (fbid). A guest's token turns that guest into the member, keeping its progress.
        /// </summary>
        Reply Register(Req r)
        {
            string name = r.S("username").Trim(), email = r.S("email").Trim(), password = r.S("password"), fbid = r.S("fbid").Trim();
            if (name == "") throw new Fail(2, "wrong_name", "Please enter a display name", "กรุณาใส่ชื่อที่แสดง");
            if (fbid == "")
            {
                if (!email.Contains('@')) throw new Fail(2, "wrong_email", "Please enter a valid email", "กรุณาใส่อีเมลที่ถูกต้อง");
                if (password.Length < 6) throw new Fail(2, "wrong_password", "The password needs at least 6 characters", "รหัสผ่านต้องมีอย่างน้อย 6 ตัวอักษร");
                if (users.Values.Any(u => u.is_guest == 0 && string.Equals(u.email, email, StringComparison.OrdinalIgnoreCase)))
                    throw new Fail(3, "email_used", "This email is already registered", "อีเมลนี้ถูกใช้สมัครแล้ว");
            }
            else if (users.Values.Any(u => u.fbid == fbid))
                throw new Fail(3, "fbid_used", "This Facebook account is already registered", "บัญชี Facebook นี้สมัครแล้ว");

            var guest = FindToken(r.S("token"));
            var user = guest != null && guest.is_guest == 1 ? guest : NewUser(name, 0);
            user.username = name; user.is_guest = 0;
            user.email = fbid == "" ? email : ""; user.password = fbid == "" ? password : "";
            user.fbid = fbid; user.fbimg = fbid == "" ? user.fbimg : r.S("fbimg");
            user.gender = r.I("gender"); user.birthdate = r.I("birthdate");
            return Ok(new JObject { ["user"] = UserJson(user) });
        }

        Reply LoginWithEmail(Req r)
        {
            string email = r.S("email").Trim();
            var u = users.Values.FirstOrDefault(x => x.is_guest == 0 && x.email != "" && string.Equals(x.email, email, StringComparison.OrdinalIgnoreCase));
            if (u == null) throw new Fail(4, "email_not_found", "No account uses this email", "ไม่พบบัญชีที่ใช้อีเมลนี้");
            if (u.password != r.S("password")) throw new Fail(5, "wrong_password", "Wrong password", "รหัสผ่านไม่ถูกต้อง");
            Regen(u);
            return Ok(new JObject { ["user"] = UserJson(u), ["token"] = IssueToken(u) });
        }

        Reply LoginWithFBID(Req r)
        {
            string fbid = r.S("fbid");
            var u = fbid == "" ? null : users.Values.FirstOrDefault(x => x.fbid == fbid);
            if (u == null) throw new Fail(4, "fbid_not_found", "This Facebook account is not registered", "บัญชี Facebook นี้ยังไม่ได้สมัคร");
            Regen(u);
            return Ok(new JObject { ["user"] = UserJson(u), ["token"] = IssueToken(u) });
        }

        /// <summary>
        /// RQcreateguest: tokenerror 1 takes the guest back from its token (fails for an unknown or a
        /// member's token); tokenerror 0 makes a new guest of the given name with a new token.
        /// </summary>
        Reply CreateGuest(Req r)
        {
            if (r.I("tokenerror") == 1)
            {
                var g = FindToken(r.S("token"));
                if (g == null || g.is_guest != 1)
                    throw new Fail(6, "invalid_token", "This guest is not known. Please enter a guest name.", "ไม่พบผู้เล่นรับเชิญนี้ กรุณาใส่ชื่อ");
                Regen(g);
                return Ok(new JObject { ["user"] = UserJson(g), ["token"] = r.S("token").Trim() });
            }
            string name = r.S("username").Trim();
            if (name == "") throw new Fail(2, "wrong_name", "Please enter a guest name", "กรุณาใส่ชื่อผู้เล่นรับเชิญ");
            var u = NewUser(name, 1);
            return Ok(new JObject { ["user"] = UserJson(u), ["token"] = IssueToken(u) });
        }

        /// <summary>Multipart "theFile" with data {token}: keeps the PNG, serves it back, sets fbimg to it.</summary>
        Reply UploadProfilePicture(Req r)
        {
            var u = Auth(r);
            if (!r.Files.TryGetValue("theFile", out var f) || f.Bytes.Length == 0)
                throw new Fail(1, "no_file", "No picture was uploaded", "ไม่มีรูปที่อัปโหลด");
            string path = "/uploads/profile/" + u.userID + "_" + DateTime.Now.Ticks + "_" + Safe(f.FileName);
            uploads[path] = f.Bytes;
            u.fbimg = r.Base + path.TrimStart('/');
            return OkUser(u, r);
        }
    }
}
