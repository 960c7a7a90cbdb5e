/*
 * Sends the player home with a ten-minute cooldown. TeleportHome stops movement, clears the
 * target, sends the teleport animation command and, 0.4 seconds later, switches to the House_1
 * scene. timeStamp then holds the time of that teleport. TriggerTeleport moves the player to the
 * HOME marker and starts the black transition, using the SceneSwitcherManager cached in Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeleportManager : MonoBehaviour
{
    public bool teleportingHome = false;

    public Transform DrywindDesert;
    public Transform Bridge;
    public Transform SleepyHollowDestination;
    public Transform MiddleMorrow;
    public Transform BackForest;
    public Transform OrcBase;
    public Transform BergHills;
    public Transform OrcTent;


    public DateTime timeStamp;

    SceneSwitcherManager sceneSwitcher;


    // Use this for initialization
    void Start()
    {
        sceneSwitcher = GameObject.FindObjectOfType<SceneSwitcherManager>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void TeleportHome()
    {
        Debug.Log("Time stamp: " + timeStamp);
        Debug.Log("Now: " + System.DateTime.Now);
        Debug.Log("Difference in minutes: " + (System.DateTime.Now - timeStamp).TotalMinutes);

        // Passes once 10 minutes have gone by since timeStamp. An unset timeStamp is
        // DateTime.MinValue, so the first call always passes.
        if((10 - ((System.DateTime.Now - timeStamp).TotalMinutes)) <= 0)
        {
            teleportingHome = true;
            GameObject player = Singleplayer.GetPlayer();
            player.GetComponent<EarthMovement>().Stop();
            player.GetComponent<Actor>().ResetTargetInteractable();
            // The coroutine waits 0.4 seconds, so the animation command on the next line runs
            // before the scene switch.
            StartCoroutine(TeleportDelay(player));
            player.GetComponent<LivingAnimation>().CmdTeleport();
            timeStamp = System.DateTime.Now;
        } else
        {
            // Uses only the whole-minute part of the elapsed time. After 3.7 minutes, Minutes is
            // 3, so the message says 7.
            Chat.StaticNewLocalError("You need to wait " + (10 - (System.DateTime.Now - timeStamp).Minutes) + " minutes to teleport again.");
        }
    }

    IEnumerator TeleportDelay(GameObject player)
    {
        yield return new WaitForSeconds(0.4f);
        FindObjectOfType<SceneSwitcherManager>().SwitchScene("House_1");
    }

    /// <summary>
    /// Relies on Start having already cached sceneSwitcher.
    /// </summary>
    public void TriggerTeleport()
    {
        GameObject player = Singleplayer.GetPlayer();
        player.GetComponent<Living>().Teleport(GameObject.Find("HOME").transform.position);
        sceneSwitcher.TeleportBlackActivate();
    }


}
