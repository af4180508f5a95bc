// Stand-in for Facebook's Unity SDK: signs in the account that FB_USER_ID and FB_USER_NAME name; unset, the login is cancelled.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isGameShown);
    public delegate void FacebookDelegate(FBResult result);

    public enum HttpMethod { GET }

    public class FBResult
    {
        public FBResult(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }

    public static class FB
    {
        static string userName;

        public static string UserId { get; private set; }
        public static bool IsLoggedIn => !string.IsNullOrEmpty(UserId);

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse = null)
        {
            onInitComplete();
        }

        public static void Login(string scope, FacebookDelegate callback)
        {
            UserId = Environment.GetEnvironmentVariable("FB_USER_ID");
            userName = Environment.GetEnvironmentVariable("FB_USER_NAME");
            callback(new FBResult(JsonSerializer.Serialize(new Dictionary<string, object> { ["user_id"] = UserId, ["is_logged_in"] = IsLoggedIn })));
        }

        /// <summary>
        /// Ignores the query, method and form data and always answers with the signed-in id and
        /// name, whereas the SDK sends the query to the Graph API.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
        {
            callback(new FBResult(JsonSerializer.Serialize(new Dictionary<string, string> { ["id"] = UserId, ["name"] = userName })));
        }

        public static void Logout()
        {
            UserId = null;
        }
    }
}
