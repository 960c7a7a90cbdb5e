// Stand-in for Unity (UnityEngine): not the real engine. Application: LoadLevel records the scene, ExternalCall (a call into the web page) is logged.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Host side: every ExternalCall made, as "function(arg1, arg2)".</summary>
        public static readonly List<string> externalCalls = new List<string>();

        public static void ExternalCall(string functionName, params object[] args)
        {
            string call = functionName + "(" + string.Join(", ", args) + ")";
            externalCalls.Add(call);
            Debug.Log("Application.ExternalCall: " + call);
        }

        public static void LoadLevel(int index) => SceneManager.LoadScene(index);

        internal static void Reset() => externalCalls.Clear();
    }
}
