using UnityEngine;

/// <summary>
/// On the camera; Player.Start hands it the player object.
/// </summary>
public class Zoom : MonoBehaviour
{
    public GameObject player;
}
