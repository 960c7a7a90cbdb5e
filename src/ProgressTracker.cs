using UnityEngine;

/// <summary>
/// Carries the chosen save slot's loadKey across scene loads for ProgressManager.
/// </summary>
public class ProgressTracker : MonoBehaviour
{
    //Saves the current load key when teleporting to a new scene
    public string loadKey;
    public static ProgressTracker Instance;
    // Use this for initialization
    void Start()
    {
        // The first instance survives scene loads. Later copies destroy themselves, so only one
        // loadKey exists.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
