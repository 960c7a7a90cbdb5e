using UnityEngine;

/// <summary>
/// Attached to the options menu; no behaviour is defined yet.
/// </summary>
public class OptionsMenuHandler : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
