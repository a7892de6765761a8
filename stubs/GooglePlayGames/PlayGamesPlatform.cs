// Stand-in for the Google Play Games plug-in: sign-in and scores go through the Social stand-in,
// which is the service the plug-in is asked about.
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public bool IsAuthenticated() { return Social.localUser.authenticated; }
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class PlatformUtils
    {
        public static bool Supported { get { return true; } }
    }
}
