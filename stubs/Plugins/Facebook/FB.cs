// Stand-in for the Facebook SDK (Facebook.Unity): no sign-in service exists here, so FB is never initialised
// and never logged in; login, Graph API and share calls answer on the main loop with an error result.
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

    public static class FB
    {
        private const string NotAvailable = "Facebook is not available";

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        private static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            if (callback == null) return;
            MainLoop.Ensure();
            MainLoop.Post(() => callback(result));
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Answer<ILoginResult>(callback, new ErrorResult(NotAvailable, false));
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Answer<IGraphResult>(callback, new ErrorResult(NotAvailable, false));
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Answer<IShareResult>(callback, new ErrorResult(NotAvailable, false));
        }
    }
}
