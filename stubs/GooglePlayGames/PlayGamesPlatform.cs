// Stand-in for the Google Play Games plugin for Unity: a plain sign-in answer. src never asks to
// authenticate, so IsAuthenticated() answers the Signed setting: true when the environment
// variable GOOGLE_PLAY_SIGNED is "1", else false; a test may set Signed itself.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool Signed = Environment.GetEnvironmentVariable("GOOGLE_PLAY_SIGNED") == "1";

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
    }
}
