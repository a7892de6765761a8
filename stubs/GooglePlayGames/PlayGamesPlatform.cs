// Stand-in for the Google Play Games plug-in: this machine has no Play Games, and sign-in goes
// through the Social stand-in.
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
        public static bool Supported { get { return false; } }
    }
}
