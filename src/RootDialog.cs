/*
 * Stores an NPC object, its icon and a header; it has no behaviour.
 */
using UnityEngine;

public class RootDialog : MonoBehaviour 
{
	public GameObject NPC;
	public Sprite NPC_icon;
	public string header;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
