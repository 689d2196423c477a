// Stand-in for Unity's Java bridge on a TV box (AndroidJavaClass, AndroidJavaObject): it answers
// the calls the game makes to com.unity3d.player.UnityPlayer and com.daldemex.castle.Storage.
// Settings: CASTLE_DATA_DIR (both storage paths, see Application.persistentDataPath),
// CASTLE_SERIAL (default "0000000000") and CASTLE_ANDROID_ID (default "tvbox0001").
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject("android.app.Activity");
            throw new Exception("java.lang.NoSuchFieldError: " + className + "." + fieldName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            object answer = null;
            if (className == "com.daldemex.castle.Storage")
            {
                switch (methodName)
                {
                    case "GetExternalStoragePath":
                    case "GetInternalStoragePath": answer = Application.persistentDataPath; break;
                    case "GetSerialNum": answer = Setting("CASTLE_SERIAL", "0000000000"); break;
                    case "GetAndroidID": answer = Setting("CASTLE_ANDROID_ID", "tvbox0001"); break;
                }
            }
            if (answer == null) throw new Exception("java.lang.NoSuchMethodError: " + className + "." + methodName);
            return (T)answer;
        }

        /// <summary>responseKeyCodeHome sends the box to its home screen: a line on the log here.</summary>
        public void CallStatic(string methodName, params object[] args)
        {
            if (className != "com.daldemex.castle.Storage" || methodName != "responseKeyCodeHome")
                throw new Exception("java.lang.NoSuchMethodError: " + className + "." + methodName);
            Debug.Log("home screen");
        }

        static string Setting(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
