// Stand-in for the Google Play Games plug-in on the device: one local player, the one a host or test
// signs in on the device. With no such player, or without Play services, authentication fails.
using System;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser
    {
        public string id = string.Empty;
        public string userName = string.Empty;
        public bool authenticated;
    }

    public class PlayGamesPlatform
    {
        /// <summary>Host hook: whether the device has Google Play services.</summary>
        public static bool Supported = true;
        /// <summary>Host hook: the Google Play player signed in on the device (null: none).</summary>
        public static string devicePlayerId, devicePlayerName;

        static PlayGamesPlatform instance;
        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        public PlayGamesLocalUser localUser = new PlayGamesLocalUser();

        public void Authenticate(Action<bool> callback)
        {
            if (Supported && devicePlayerId != null)
                localUser = new PlayGamesLocalUser { id = devicePlayerId, userName = devicePlayerName, authenticated = true };
            callback(localUser.authenticated);
        }

        public void SignOut()
        {
            localUser = new PlayGamesLocalUser();
        }
    }
}
