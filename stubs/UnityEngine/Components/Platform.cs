/* Stand-in for the Unity engine (UnityEngine): Handheld and AndroidJavaClass/AndroidJavaObject; they only log the calls. */
using System.Linq;

namespace UnityEngine
{
    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public static class Handheld
    {
        /// <summary>
        /// Only logs the call; Unity plays the movie full screen on a handheld device.
        /// </summary>
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) =>
            Debug.Log($"[Handheld] PlayFullScreenMovie {path} {controlMode}");
    }

    public class AndroidJavaObject
    {
        protected readonly string javaName;
        internal AndroidJavaObject(string javaName, bool quiet) { this.javaName = javaName; }
        public AndroidJavaObject(string className, params object[] args) : this(className, true) =>
            Debug.Log($"[AndroidJavaObject] new {className}({Join(args)})");

        /// <summary>
        /// Only logs the call; Unity calls the Java method through JNI.
        /// </summary>
        public void Call(string methodName, params object[] args) => Debug.Log($"[AndroidJavaObject] {javaName}.{methodName}({Join(args)})");

        // A static object field answers a new logging object; other field types answer their default.
        public T GetStatic<T>(string fieldName)
        {
            Debug.Log($"[AndroidJavaObject] get static {javaName}.{fieldName}");
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(javaName + "." + fieldName, true) : default;
        }

        static string Join(object[] args) => string.Join(", ", (args ?? new object[0]).Select(a => a?.ToString() ?? "null"));
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
