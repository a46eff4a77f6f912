// Stand-in for the Firebase Unity SDK's Messaging: src only names the namespace in using
// directives (SpecialEventController.cs) and calls nothing in it, so this class
// exists to give the namespace a home; no push messages arrive here.
namespace Firebase.Messaging
{
    public static class FirebaseMessaging
    {
    }
}
