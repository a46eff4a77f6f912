// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB): a plain sign-in with no network.
// Login answers success with the user id and token the settings give (SettingUserId/SettingToken,
// by default the environment variables FACEBOOK_USER_ID and FACEBOOK_TOKEN), an error result when
// SettingError (FACEBOOK_ERROR) is set, else "cancelled". App requests answer from the game
// server stand-in's reply file "facebook/apprequest.json". Callbacks run synchronously; each call
// prints one line "facebook: ...".
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public static class FB
    {
        public static string SettingUserId = Environment.GetEnvironmentVariable("FACEBOOK_USER_ID");
        public static string SettingToken = Environment.GetEnvironmentVariable("FACEBOOK_TOKEN");
        public static string SettingError = Environment.GetEnvironmentVariable("FACEBOOK_ERROR");

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>
        /// Marks the SDK ready at once and calls onInitComplete before returning, ignoring
        /// onHideUnity and authResponse, whereas the real SDK takes its app id from its settings
        /// and calls onHideUnity when its dialogs cover the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            Console.WriteLine("facebook: init");
            if (onInitComplete != null) onInitComplete();
        }

        /// <summary>
        /// No login dialog opens here, and the permissions only show up in the raw result, whereas
        /// the real SDK asks the user to grant them.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            FacebookResult result = new FacebookResult();
            AccessToken.CurrentAccessToken = null;
            if (!string.IsNullOrEmpty(SettingError))
            {
                result.Error = SettingError;
                result.RawResult = "{\"error\":" + JsonSerializer.Serialize(SettingError) + "}";
                Console.WriteLine("facebook: login error " + SettingError);
            }
            else if (!string.IsNullOrEmpty(SettingUserId) && !string.IsNullOrEmpty(SettingToken))
            {
                AccessToken.CurrentAccessToken = new AccessToken(SettingToken, SettingUserId);
                result.AccessToken = AccessToken.CurrentAccessToken;
                result.RawResult = "{\"user_id\":" + JsonSerializer.Serialize(SettingUserId)
                    + ",\"access_token\":" + JsonSerializer.Serialize(SettingToken)
                    + ",\"granted_permissions\":" + JsonSerializer.Serialize(permissions == null ? "" : string.Join(",", permissions)) + "}";
                Console.WriteLine("facebook: login ok " + SettingUserId);
            }
            else
            {
                result.Cancelled = true;
                result.RawResult = "{\"cancelled\":true}";
                Console.WriteLine("facebook: login cancelled (no FACEBOOK_USER_ID and FACEBOOK_TOKEN)");
            }
            if (callback != null) callback(result);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            Console.WriteLine("facebook: logout");
        }

        /// <summary>
        /// Opens no request dialog and ignores filters, excludeIds and maxRecipients, unlike the
        /// real SDK.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            Console.WriteLine("facebook: apprequest " + message + " to=" + (to == null ? "" : string.Join(",", to))
                + " data=" + data + " title=" + title);
            FacebookResult result = FromReply(Server.GameServer.Reply("facebook/apprequest"));
            if (callback != null) callback(result);
        }

        // A reply with "error" is an error result, one with "cancelled": true a cancelled one.
        static FacebookResult FromReply(string text)
        {
            FacebookResult result = new FacebookResult();
            result.RawResult = text;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(text))
                {
                    JsonElement value;
                    if (doc.RootElement.ValueKind != JsonValueKind.Object) return result;
                    if (doc.RootElement.TryGetProperty("error", out value))
                        result.Error = value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
                    else if (doc.RootElement.TryGetProperty("cancelled", out value) && value.ValueKind == JsonValueKind.True)
                        result.Cancelled = true;
                }
            }
            catch (JsonException e)
            {
                result.Error = "unreadable reply: " + e.Message;
            }
            return result;
        }
    }
}
