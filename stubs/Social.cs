// Stands in for UnityEngine.Social and UnityEngine.SocialPlatforms: the active game-services platform (none until one is activated).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }

    public interface IUserProfile
    {
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        long value { get; }
        int rank { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        // The user of no platform: never signed in.
        class NoUser : ILocalUser
        {
            public bool authenticated => false;
            public string userName => "";
            public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
        }

        static readonly NoUser s_no_user = new NoUser();

        static Social() { Engine.OnReset += () => Active = null; }

        /// <summary>
        /// Null until a platform is activated, and again after Engine.Reset, whereas Unity's
        /// Social.Active starts as the platform's default service.
        /// </summary>
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser => Active != null ? Active.localUser : s_no_user;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (Active != null) Active.ReportScore(score, board, callback);
            else callback?.Invoke(false);
        }
    }
}
