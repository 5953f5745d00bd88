// Stand-in for the Facebook SDK (Facebook.Unity): a local sign-in. The account is the file facebook.json in
// Application.persistentDataPath: {"id":"FB100","name":"Anna","friends":[{"id":"FB200","name":"Ben"}]}.
// With that file FB is initialised, login gives that user, "me/friends" lists the friends and a share is posted;
// without it FB is never initialised and login, Graph API and share calls answer with an error result. A sign-in is
// kept (facebook-token.txt) over a new start until LogOut, as the SDK keeps its access token.
// Every answer comes on the main loop.
using System;
using System.Collections.Generic;
using StandIns;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }

        public AccessToken(string tokenString, string userId, IEnumerable<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            Permissions = permissions;
        }
    }

    // A result that carries an error (or a cancel) and no data.
    internal class ErrorResult : ILoginResult, IGraphResult, IShareResult
    {
        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; private set; }
        public AccessToken AccessToken { get { return null; } }
        public string PostId { get { return null; } }

        public ErrorResult(string error, bool cancelled)
        {
            Error = error;
            Cancelled = cancelled;
            ResultDictionary = new Dictionary<string, object>();
            if (cancelled) ResultDictionary["cancelled"] = true;
            if (error != null) ResultDictionary["error"] = error;
            RawResult = Facebook.MiniJSON.Json.Serialize(ResultDictionary);
        }
    }

    // A result that carries data.
    internal class DataResult : ILoginResult, IGraphResult, IShareResult
    {
        public string Error { get { return null; } }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get { return false; } }
        public AccessToken AccessToken { get; private set; }
        public string PostId { get; private set; }

        public DataResult(Dictionary<string, object> data, AccessToken token = null, string postId = null)
        {
            ResultDictionary = data;
            RawResult = Facebook.MiniJSON.Json.Serialize(data);
            AccessToken = token;
            PostId = postId;
        }
    }

    public static class FB
    {
        private const string NotAvailable = "Facebook is not available";

        // The local account (facebook.json), or null.
        private static Dictionary<string, object> Account()
        {
            string file = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "facebook.json");
            return System.IO.File.Exists(file) ? Facebook.MiniJSON.Json.Deserialize(System.IO.File.ReadAllText(file)) as Dictionary<string, object> : null;
        }

        public static bool IsInitialized { get { return Account() != null; } }

        // The SDK keeps the access token on the device, so a sign-in lasts over a new start until LogOut: here the file
        // facebook-token.txt beside the account, holding the granted permissions.
        private static string TokenFile { get { return System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "facebook-token.txt"); } }

        public static bool IsLoggedIn
        {
            get
            {
                var account = AccessToken.CurrentAccessToken == null && System.IO.File.Exists(TokenFile) ? Account() : null;
                if (account != null)
                    AccessToken.CurrentAccessToken = new AccessToken("local-" + account["id"], account["id"].ToString(), System.IO.File.ReadAllText(TokenFile).Split(','));
                return AccessToken.CurrentAccessToken != null;
            }
        }

        private static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            if (callback == null) return;
            MainLoop.Ensure();
            MainLoop.Post(() => callback(result));
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var account = Account();
            if (account == null) { Answer<ILoginResult>(callback, new ErrorResult(NotAvailable, false)); return; }
            string id = account["id"].ToString();
            AccessToken.CurrentAccessToken = new AccessToken("local-" + id, id, new List<string>(permissions ?? new string[0]));
            System.IO.File.WriteAllText(TokenFile, string.Join(",", AccessToken.CurrentAccessToken.Permissions));
            var data = new Dictionary<string, object> { { "user_id", id }, { "access_token", AccessToken.CurrentAccessToken.TokenString } };
            Answer<ILoginResult>(callback, new DataResult(data, AccessToken.CurrentAccessToken));
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            System.IO.File.Delete(TokenFile);
        }

        // Graph API: "me" and "me/friends" of the signed-in local account.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            var account = IsLoggedIn ? Account() : null;
            string path = query.Split('?')[0].Trim('/');
            if (account == null || method != HttpMethod.GET || (path != "me" && path != "me/friends"))
            {
                Answer<IGraphResult>(callback, new ErrorResult(account == null ? NotAvailable : "unsupported query: " + query, false));
                return;
            }
            var data = path == "me"
                ? new Dictionary<string, object> { { "id", account["id"] }, { "name", account["name"] } }
                : new Dictionary<string, object> { { "data", account.ContainsKey("friends") ? account["friends"] : new List<object>() } };
            Answer<IGraphResult>(callback, new DataResult(data));
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            if (!IsLoggedIn || Account() == null) { Answer<IShareResult>(callback, new ErrorResult(NotAvailable, false)); return; }
            string postId = AccessToken.CurrentAccessToken.UserId + "_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Answer<IShareResult>(callback, new DataResult(new Dictionary<string, object> { { "id", postId } }, null, postId));
        }
    }
}
