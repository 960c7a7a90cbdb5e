using UnityEngine;

/// <summary>
/// Static open and close hooks, so callers need no instance of this component.
/// </summary>
public class WorldmapManager : MonoBehaviour {

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public static void OpenMap() {

    }

    public static void CloseMap() {

    }
}
