// Stand-in of the Unity engine: Social and UnityEngine.SocialPlatforms. No social platform is
// here: the local user is offline and not authenticated, and Authenticate fails.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        sealed class LocalUser : ILocalUser
        {
            public bool authenticated => false;
            public UserState state => UserState.Offline;
            public void Authenticate(Action<bool, string> callback) => callback?.Invoke(false, "No social platform");
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }

    public interface ILocalUser
    {
        bool authenticated { get; }
        UserState state { get; }
        void Authenticate(Action<bool, string> callback);
    }
}
