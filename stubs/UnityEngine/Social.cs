// Stands in for the sign-in service (Unity's Social API): there is no platform account here, so sign-in and
// reports answer false and the achievements screen is only logged.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        IUserProfile[] friends { get; }
        void Authenticate(Action<bool> callback);
        void LoadFriends(Action<bool> callback);
    }

    class LocalUser : ILocalUser
    {
        public string id { get { return "0"; } }
        public string userName { get { return "Player"; } }
        public bool authenticated { get { return false; } }
        public IUserProfile[] friends { get { return new IUserProfile[0]; } }
        public void Authenticate(Action<bool> callback) { callback(false); }
        public void LoadFriends(Action<bool> callback) { callback(false); }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public static class GameCenterPlatform
    {
        /// <summary>
        /// Resetting achievements also answers false at once, without touching any account.
        /// </summary>
        public static void ResetAllAchievements(Action<bool> callback) { callback(false); }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    class Placeholder
    {
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(false); }
        public static void ShowAchievementsUI() { Debug.Log("Social: ShowAchievementsUI (no platform account here)"); }
    }

    // Plain stand-ins for the Java bridge: never reached off Android.
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args) { throw new PlatformNotSupportedException("Android only"); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { throw new PlatformNotSupportedException("Android only"); }
        public T GetStatic<T>(string fieldName) { throw new PlatformNotSupportedException("Android only"); }
    }
}

namespace UnityEngine.Events
{
    class Placeholder
    {
    }
}

namespace UnityEngine.SceneManagement
{
    class Placeholder
    {
    }
}
