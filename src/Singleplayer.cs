/*
 * Spawns the local player from a prefab under the world transform on Awake and exposes it and its
 * Actor through static getters, so any script can reach the current player; re-initializing spawns
 * a fresh instance and repoints both statics.
 */
using UnityEngine;

public class Singleplayer : MonoBehaviour
{
    public GameObject playerPrefab;
    public static GameObject playerInstance;
    private static Actor playerActor;

    void Awake()
    {
        InitializePlayer();
    }

    public void ReInitializePlayer()
    {
        InitializePlayer();
    }

    public void InitializePlayer()
    {
        playerInstance = GameObject.Instantiate(playerPrefab, World.GetTransform());
        playerInstance.name = "Local player";
        playerActor = playerInstance.GetComponent<Actor>(); // Set the playerActor to be the player actor
    }

    void Update()
    {
        
    }

    public static GameObject GetPlayer()
    {
        return playerInstance;
    }

    public static Actor GetPlayerActor()
    {
        return playerActor;
    }
}
