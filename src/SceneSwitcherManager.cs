using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneSwitcherManager : MonoBehaviour
{
    public GameObject teleportBlack;
    public float blackTime = 1f;

    /// <summary>
    /// Saves before loading, so the area being left keeps its entities under its own scene key.
    /// </summary>
    public void SwitchScene(string sceneName)
    {
        TeleportBlackActivate();
        Portal.fromScene = SceneManager.GetActiveScene().name;
        FindObjectOfType<ProgressManager>().Save();
        SceneManager.LoadScene(sceneName);
        Singleplayer.GetPlayer().GetComponent<Actor>().busy = false;
        // Teleporting home lands at the loaded scene's HOME.
        TeleportManager teleport = FindObjectOfType<TeleportManager>();
        if (teleport.teleportingHome)
        {
            teleport.teleportingHome = false;
            teleport.TriggerTeleport();
        }
    }

    public void TeleportBlackActivate()
    {
        StartCoroutine(TeleportBlack());
    }

    IEnumerator TeleportBlack()
    {
        teleportBlack.SetActive(true);
        yield return new WaitForSeconds(blackTime);
        teleportBlack.SetActive(false);
    }
}
