// Stand-in for the Facebook SDK (Facebook.Unity) as the Facebook log-in uses it: Init, ActivateApp
// and a read-permission log-in that answers with an access token. The Facebook account is this
// machine's user; its id and token are derived from the user name, so they stay the same across
// runs. Answers come through Engine.Post.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public sealed class AccessToken
    {
        public string TokenString { get; internal set; }
    }

    public static class FB
    {
        static FB() { Engine.Resetting += () => IsInitialized = false; }

        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            Engine.Post(() => { IsInitialized = true; onInitComplete?.Invoke(); });
        }

        public static void ActivateApp() { Debug.Log("Facebook: ActivateApp"); }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string userId = Sha256.Hex("facebook:" + Environment.UserName).Substring(0, 16);
            var token = new AccessToken { TokenString = Sha256.Hex("token:" + userId) };
            Debug.Log("Facebook: log in " + userId + " (" + string.Join(",", permissions) + ")");
            Engine.Post(() => callback(new LoginResult { AccessToken = token }));
        }

        sealed class LoginResult : ILoginResult
        {
            public string Error { get { return null; } }
            public bool Cancelled { get { return false; } }
            public AccessToken AccessToken { get; set; }
        }
    }
}
