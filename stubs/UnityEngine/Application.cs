// Stand-in for Unity (UnityEngine): not the real engine. Application: LoadLevel records the scene, ExternalCall (a call into the web page) is logged.
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Application
    {
        public static void ExternalCall(string functionName, params object[] args) =>
            Debug.Log("Application.ExternalCall: " + functionName + "(" + string.Join(", ", args) + ")");

        public static void LoadLevel(int index) => SceneManager.LoadScene(index);
    }
}
