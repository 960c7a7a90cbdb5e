using UnityEngine;

public class TestMain : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Logs the name given in the initializer once, on start.
        Debug.Log(new Item
        {
            name = "Poop"
        }.name);
        
    }
	
}
