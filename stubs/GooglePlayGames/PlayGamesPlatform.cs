// Stand-in for the Google Play Games plugin for Unity: a plain sign-in answer. IsAuthenticated()
// answers the Signed setting: true when the environment variable GOOGLE_PLAY_SIGNED is "1", else
// false; a test may set Signed itself. Authenticate (the sign-in) succeeds when the setting
// SignInSucceeds (environment variable GOOGLE_PLAY_SIGN_IN is "1") says so, and is cancelled
// otherwise.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool Signed = Environment.GetEnvironmentVariable("GOOGLE_PLAY_SIGNED") == "1";
        public static bool SignInSucceeds = Environment.GetEnvironmentVariable("GOOGLE_PLAY_SIGN_IN") == "1";

        static PlayGamesPlatform instance;

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null) instance = new PlayGamesPlatform();
                return instance;
            }
        }

        public bool IsAuthenticated() { return Signed; }

        public void Authenticate(Action<bool> callback)
        {
            UnityEngine.Debug.Log("Play Games: sign-in " + (SignInSucceeds ? "succeeded" : "cancelled"));
            if (SignInSucceeds) Signed = true;
            callback(SignInSucceeds);
        }
    }
}
