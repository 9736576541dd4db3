// Stand-in for the Facebook sign-in SDK, kept plain: Init answers a moment later; Login signs in
// the test user that the setting FACEBOOK_TEST_USER gives as "id,name,token" and, when it is
// unset, answers as a login the user cancelled; the session is kept in the game's data folder, so
// a later run is already signed in; GetProfile answers the signed-in user; LogOut ends the session.
using System;
using System.IO;
using UnityEngine;

namespace Facebook
{
    public class FacebookUser
    {
        public string id;
        public string name;
        public string token;
    }

    public static class FacebookLogin
    {
        private const float Delay = 0.3f;

        private static string SessionFile { get { return Path.Combine(Application.persistentDataPath, "facebook_session"); } }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return IsInitialized && File.Exists(SessionFile); } }

        public static void Init(Action done)
        {
            Engine.Later(Delay, () =>
            {
                IsInitialized = true;
                done();
            });
        }

        /// <summary>Answers the signed-in user, or null when the login was cancelled.</summary>
        public static void Login(Action<FacebookUser> done)
        {
            Engine.Later(Delay, () =>
            {
                string user = Environment.GetEnvironmentVariable("FACEBOOK_TEST_USER");
                if (!string.IsNullOrEmpty(user) && user.Split(',').Length == 3)
                    File.WriteAllText(SessionFile, user);
                done(Profile());
            });
        }

        /// <summary>Answers the signed-in user, or null when there is no session.</summary>
        public static void GetProfile(Action<FacebookUser> done)
        {
            Engine.Later(Delay, () => done(Profile()));
        }

        public static void LogOut()
        {
            File.Delete(SessionFile);
        }

        private static FacebookUser Profile()
        {
            if (!IsLoggedIn)
                return null;
            string[] user = File.ReadAllText(SessionFile).Split(',');
            return new FacebookUser { id = user[0], name = user[1], token = user[2] };
        }
    }
}
