using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only holds the effect objects; this class never shows or hides them.
/// </summary>
public class EffectsManager : MonoBehaviour {

    public GameObject levelUp;
    public GameObject questComplete;

    // Use this for initialization
    private void Start() {
    }

    // Update is called once per frame
    private void Update() {
    }
}
