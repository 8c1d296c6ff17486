// Stand-in for Google Play Games (GooglePlayGames): Activate makes it UnityEngine.Social's platform;
// the local user's sign-in succeeds (the player is this machine's user), achievements and scores
// are logged and accepted, and a server auth code for the Firebase credential is given after
// sign-in. Answers come through Engine.Post.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public sealed class PlayGamesPlatform : ISocialPlatform
    {
        // One platform; a reset signs its player out (Social.Active may still point at it).
        static PlayGamesPlatform() { Engine.Resetting += () => Instance.user = new LocalUser(); }

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static void Activate()
        {
            Social.Active = Instance;
        }

        LocalUser user = new LocalUser();
        public ILocalUser localUser { get { return user; } }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("PlayGames: ReportProgress " + achievementID + " " + progress);
            Engine.Post(() => callback?.Invoke(true));
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("PlayGames: ReportScore " + board + " " + score);
            Engine.Post(() => callback?.Invoke(true));
        }

        // Derived from the player (this machine's user), so the same player gets the same Firebase account.
        public string GetServerAuthCode()
        {
            return user.authenticated ? Sha256.Hex("playgames:" + Environment.UserName) : null;
        }

        sealed class LocalUser : ILocalUser
        {
            internal bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                Engine.Post(() => { authenticated = true; callback?.Invoke(true); });
            }
        }
    }
}
