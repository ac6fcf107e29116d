// Stand-in for the game's Java side (org.fmod.b and the activity behind
// com.unity3d.player.UnityPlayer): no JVM runs here, so static calls are recorded in calls.
using System.Collections.Generic;

namespace UnityEngine {
    public class AndroidJavaObject {
        public static readonly List<string> calls = new List<string>();
        readonly string class_name;
        string text;

        public AndroidJavaObject(string className) {
            class_name = className;
        }

        public void CallStatic(string methodName) {
            calls.Add(class_name + "." + methodName);
        }

        // The activity answers getPackageName with a java.lang.String of its own package,
        // none that the game lets run; a String answers toString with its text.
        public T Call<T>(string methodName) {
            if (methodName == "getPackageName") {
                return (T)(object)new AndroidJavaObject("java.lang.String") { text = "com.standin.player" };
            }
            return (T)(object)text;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) : base(className) { }

        // UnityPlayer.currentActivity
        public T GetStatic<T>(string fieldName) {
            return (T)(object)new AndroidJavaObject("android.app.Activity");
        }
    }
}
