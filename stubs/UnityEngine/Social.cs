// Stand-in for Unity's Social API (UnityEngine, UnityEngine.SocialPlatforms): the default platform answers false through Engine.Post.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        internal static readonly ISocialPlatform Default = new NoPlatform();
        public static ISocialPlatform Active { get; set; } = Default;
        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);

        sealed class NoPlatform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser => this;
            public void Authenticate(Action<bool> callback) => Engine.Post(() => callback?.Invoke(false));
            public void ReportProgress(string achievementID, double progress, Action<bool> callback) => Engine.Post(() => callback?.Invoke(false));
            public void ReportScore(long score, string board, Action<bool> callback) => Engine.Post(() => callback?.Invoke(false));
        }
    }
}
