// Stand-in for the Unity engine's Java bridge to the Android device (AndroidJavaClass,
// AndroidJavaObject), kept plain: each call is printed and answers the type's default, since no
// device is there (a Java object answer is a plain object of that name, so calls can go on). The ad SDK's bridge class "maiounitysample.maiounitylibrary.MaioBridge" is the
// ad service's stand-in: init keeps the GameObject name it is given, getSdkVersion answers a
// version, and show plays an ad for a few seconds of game time, then sends
// OnFinishedAdEventHandler("false") to that GameObject.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private const string MaioBridge = "maiounitysample.maiounitylibrary.MaioBridge";
        private const float AdSeconds = 3f;
        private static string s_AdListener;

        protected readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
        }

        public void Call(string methodName, params object[] args) { Invoke<object>(methodName, args); }

        public T Call<T>(string methodName, params object[] args) { return Invoke<T>(methodName, args); }

        public void CallStatic(string methodName, params object[] args) { Invoke<object>(methodName, args); }

        public T CallStatic<T>(string methodName, params object[] args) { return Invoke<T>(methodName, args); }

        public T GetStatic<T>(string fieldName) { return Default<T>(m_ClassName + "." + fieldName); }

        public void Dispose()
        {
        }

        private T Invoke<T>(string method, object[] args)
        {
            if (m_ClassName == MaioBridge)
                return Maio<T>(method, args);
            Debug.Log("[Java] " + m_ClassName + "." + method + "(" + string.Join(", ", args.Select(a => a is AndroidJavaObject ? ((AndroidJavaObject)a).m_ClassName : Convert.ToString(a))) + ")");
            return Default<T>(m_ClassName + "." + method);
        }

        private static T Default<T>(string name)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default(T);
        }

        private static T Maio<T>(string method, object[] args)
        {
            switch (method)
            {
                case "init":
                    s_AdListener = (string)args[1];
                    break;
                case "getSdkVersion":
                    return (T)(object)"1.0-standin";
                case "show":
                    Debug.Log("[Ad] playing");
                    Engine.Later(AdSeconds, () =>
                    {
                        Debug.Log("[Ad] finished");
                        GameObject listener = s_AdListener == null ? null : GameObject.Find(s_AdListener);
                        if (listener != null)
                            listener.SendMessage("OnFinishedAdEventHandler", "false");
                    });
                    break;
            }
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
