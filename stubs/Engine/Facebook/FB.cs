// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity). No Facebook here: sign-in
// succeeds only as the user named by the settings FB_USER_ID and FB_USER_NAME (else it is
// cancelled), the Graph API answers "/me" and "/me/friends" (no friends) from those settings, a
// share calls back as posted by FB_USER_ID (else it is cancelled) and an invite as sent. Callbacks run on the engine's main thread, in the
// next frame, as the SDK's do after its dialogs.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    /// <summary>
    /// Only GET exists here; the SDK's HttpMethod also has POST and DELETE.
    /// </summary>
    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IShareResult : IResult { string PostId { get; } }
    public interface IAppInviteResult : IResult { }

    internal class FBResult : ILoginResult, IGraphResult, IShareResult, IAppInviteResult
    {
        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; private set; }
        public string PostId { get; private set; }

        public static FBResult Success(Dictionary<string, object> data, string postId = null)
        {
            return new FBResult { ResultDictionary = data, RawResult = JsonConvert.SerializeObject(data), PostId = postId };
        }

        public static FBResult Fail(string error)
        {
            Dictionary<string, object> data = new Dictionary<string, object> { { "error", error } };
            return new FBResult { Error = error, ResultDictionary = data, RawResult = JsonConvert.SerializeObject(data) };
        }

        public static FBResult Cancel()
        {
            Dictionary<string, object> data = new Dictionary<string, object> { { "cancelled", true } };
            return new FBResult { Cancelled = true, ResultDictionary = data, RawResult = JsonConvert.SerializeObject(data) };
        }
    }

    public static class FB
    {
        private static int postCount;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        private static string UserId { get { return Environment.GetEnvironmentVariable("FB_USER_ID"); } }
        private static string UserName { get { return Environment.GetEnvironmentVariable("FB_USER_NAME"); } }

        private static void Later<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            if (callback != null)
                EngineHost.RunOnMainThread(() => callback(result));
        }

        /// <summary>
        /// No app id is read, onHideUnity is never called and authResponse is ignored; the SDK's
        /// Init sets itself up from the app's Facebook settings.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            EngineHost.RunOnMainThread(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null)
                    onInitComplete();
            });
        }

        /// <summary>
        /// This only logs; the SDK reports an app activation event to Facebook.
        /// </summary>
        public static void ActivateApp()
        {
            Debug.Log("FB: app activated");
        }

        /// <summary>
        /// This only clears the flag, while the SDK also drops its current access token.
        /// </summary>
        public static void LogOut()
        {
            IsLoggedIn = false;
        }

        /// <summary>
        /// The permissions are only echoed back in granted_permissions and are never checked. The
        /// access_token is "token_" followed by the id, not a token issued by Facebook.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            string id = UserId, name = UserName;
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(name))
            {
                Debug.Log("FB: sign-in cancelled (FB_USER_ID / FB_USER_NAME not set)");
                Later<ILoginResult>(callback, FBResult.Cancel());
                return;
            }
            IsLoggedIn = true;
            Debug.Log("FB: signed in as " + id + " (" + name + ")");
            Later<ILoginResult>(callback, FBResult.Success(new Dictionary<string, object>
            {
                { "user_id", id },
                { "access_token", "token_" + id },
                { "granted_permissions", string.Join(",", permissions ?? new string[0]) },
            }));
        }

        // Graph API reads: "/me[?fields=...]" gives the signed-in user's id, name and first_name
        // (FB_USER_NAME), "/me/friends[?fields=...]" an empty "data" list.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Later<IGraphResult>(callback, Graph(query ?? "", method));
        }

        private static FBResult Graph(string query, HttpMethod method)
        {
            if (!IsLoggedIn)
                return FBResult.Fail("An active access token must be used to query information about the current user.");
            if (method != HttpMethod.GET)
                return FBResult.Fail("Unsupported request: " + method + " " + query);
            string path = query, fields = null;
            int q = query.IndexOf('?');
            if (q >= 0)
            {
                path = query.Substring(0, q);
                foreach (string pair in query.Substring(q + 1).Split('&'))
                    if (pair.StartsWith("fields=", StringComparison.Ordinal))
                        fields = Uri.UnescapeDataString(pair.Substring(7));
            }
            path = "/" + path.Trim('/');
            if (path == "/me")
            {
                Dictionary<string, object> profile = new Dictionary<string, object>
                {
                    { "id", UserId }, { "name", UserName }, { "first_name", UserName },
                };
                if (fields == null)
                    fields = "id,name";
                Dictionary<string, object> data = new Dictionary<string, object>();
                foreach (string f in fields.Split(','))
                    if (profile.ContainsKey(f.Trim()))
                        data[f.Trim()] = profile[f.Trim()];
                return FBResult.Success(data);
            }
            if (path == "/me/friends")
                return FBResult.Success(new Dictionary<string, object> { { "data", new List<object>() } });
            return FBResult.Fail("Unsupported request: " + query);
        }

        /// <summary>
        /// This opens no dialog and ignores every argument except link, which is only logged. Post
        /// ids count up per run: with FB_USER_ID set to 42, the first share gives "42_1" and the
        /// second "42_2".
        /// </summary>
        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "",
            string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            if (string.IsNullOrEmpty(UserId))
            {
                Debug.Log("FB: share cancelled (FB_USER_ID not set)");
                Later<IShareResult>(callback, FBResult.Cancel());
                return;
            }
            postCount++;
            string postId = UserId + "_" + postCount;
            Debug.Log("FB: shared " + link + " as post " + postId);
            Later<IShareResult>(callback, FBResult.Success(new Dictionary<string, object> { { "postId", postId } }, postId));
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                Debug.Log("FB: app invite sent for " + appLinkUrl);
                Later<IAppInviteResult>(callback, FBResult.Success(new Dictionary<string, object> { { "didComplete", true } }));
            }
        }
    }
}
