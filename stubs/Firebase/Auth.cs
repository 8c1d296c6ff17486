// Stand-in for Firebase Authentication (Firebase.Auth): the signed-in user, and the provider
// accounts each user id holds, are kept in firebase-auth.json in Application.persistentDataPath,
// so a later run with the same folder is still signed in. A provider account's first sign-in gets
// an id derived from its credential; linking adds the account to the signed-in user. Calls answer
// with completed tasks.
using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase.Auth
{
    public sealed class Credential
    {
        internal readonly string provider, token;
        internal Credential(string m_provider, string m_token) { provider = m_provider; token = m_token; }
        internal string Account { get { return provider + ":" + token; } }
    }

    public static class PlayGamesAuthProvider
    {
        public static Credential GetCredential(string serverAuthCode) { return new Credential("playgames.google.com", serverAuthCode); }
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken) { return new Credential("facebook.com", accessToken); }
    }

    public sealed class FirebaseUser
    {
        public string UserId { get; }
        internal FirebaseUser(string m_userId) { UserId = m_userId; }

        public Task<FirebaseUser> LinkWithCredentialAsync(Credential credential)
        {
            JObject state = FirebaseAuth.Load();
            string error = FirebaseAuth.Check(credential);
            string owner = (string)state["accounts"][credential.Account];
            if (error == null && (string)state["user"]?["uid"] != UserId) error = "this user is not the one signed in";
            if (error == null && owner != null && owner != UserId) error = "this account belongs to another user";
            // Fails with InvalidOperationException, where Firebase fails with a FirebaseException
            // carrying an AuthError code; linking a second account of a provider the user already
            // holds succeeds here, while Firebase refuses it as ProviderAlreadyLinked.
            if (error != null) return Task.FromException<FirebaseUser>(new InvalidOperationException(error));
            state["accounts"][credential.Account] = UserId;
            state["user"]["anonymous"] = false;
            FirebaseAuth.Save(state);
            return Task.FromResult(this);
        }

        public Task DeleteAsync()
        {
            JObject state = FirebaseAuth.Load();
            var accounts = (JObject)state["accounts"];
            foreach (var p in new JObject(accounts).Properties())
                if ((string)p.Value == UserId) accounts.Remove(p.Name);
            if ((string)state["user"]?["uid"] == UserId) state.Remove("user");
            FirebaseAuth.Save(state);
            return Task.CompletedTask;
        }
    }

    public sealed class FirebaseAuth
    {
        static FirebaseAuth instance;
        static FirebaseUser current;
        static FirebaseAuth() { Engine.Resetting += () => { instance = null; current = null; }; }

        public static FirebaseAuth DefaultInstance { get { return instance ?? (instance = new FirebaseAuth()); } }

        public FirebaseUser CurrentUser
        {
            get
            {
                string uid = (string)Load()["user"]?["uid"];
                if (uid == null) current = null;
                else if (current == null || current.UserId != uid) current = new FirebaseUser(uid);
                return current;
            }
        }

        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            JObject state = Load();
            if ((bool?)state["user"]?["anonymous"] != true)
                state["user"] = new JObject { ["uid"] = Id(Guid.NewGuid().ToString()), ["anonymous"] = true };
            Save(state);
            return Task.FromResult(CurrentUser);
        }

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            string error = Check(credential);
            if (error != null) return Task.FromException<FirebaseUser>(new InvalidOperationException(error));
            JObject state = Load();
            string uid = (string)state["accounts"][credential.Account] ?? Id(credential.Account);
            state["accounts"][credential.Account] = uid;
            state["user"] = new JObject { ["uid"] = uid, ["anonymous"] = false };
            Save(state);
            return Task.FromResult(CurrentUser);
        }

        public void SignOut()
        {
            JObject state = Load();
            state.Remove("user");
            Save(state);
        }

        internal static string Check(Credential credential)
        {
            // Any non-empty token passes here; Firebase checks the token with the provider and
            // fails the sign-in or link if it is invalid or expired.
            return string.IsNullOrEmpty(credential?.token) ? "the credential holds no token" : null;
        }

        // A user id of 28 characters, as Firebase's are, derived from the given text.
        static string Id(string text)
        {
            return Sha256.Hex(text).Substring(0, 28);
        }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "firebase-auth.json"); } }

        internal static JObject Load()
        {
            JObject state = File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
            if (!(state["accounts"] is JObject)) state["accounts"] = new JObject();
            return state;
        }

        internal static void Save(JObject state)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, state.ToString());
        }
    }
}
