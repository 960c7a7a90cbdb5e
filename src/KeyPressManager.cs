/*
 * On each frame, Space sends a command to add a fixed string to the Sync list on the Syncronizer
 * object, and E logs every entry of that list from this instance.
 */
using UnityEngine;
using UnityEngine.Networking;

public class KeyPressManager : NetworkBehaviour {
	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Space))
		{
			Cmd_addToList();
		}
		if(Input.GetKeyDown(KeyCode.E))
		{
			Cmd_printList();
		}
	}

	[Command]
	void Cmd_addToList()
	{
		GameObject.Find("Syncronizer").GetComponent<Sync>().testList.Add("allah");
	}

	void Cmd_printList()
	{
		var testList = GameObject.Find("Syncronizer").GetComponent<Sync>().testList;
		foreach (string entry in testList)
		{
            Debug.Log(entry);
		}
	}

	void UNetVersion() {
	}
}
