// Stand-in for Firebase Analytics (Firebase.Analytics): every event goes to the log.
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, string parameterName, string parameterValue) { Log(name, parameterName, parameterValue); }
        public static void LogEvent(string name, string parameterName, int parameterValue) { Log(name, parameterName, parameterValue); }

        /// <summary>
        /// Event names are not checked here; Firebase drops events whose names break its naming
        /// rules.
        /// </summary>
        static void Log(string name, string parameterName, object value) { Debug.Log("Analytics: " + name + " " + parameterName + "=" + value); }
    }
}
