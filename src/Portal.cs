/*
 * Adds an action to this object's Interactable that, when run by an actor, marks the actor busy
 * and plays the sound. It then either switches to targetScene or, when that is null or empty,
 * teleports the actor's Living to destination.
 */
using UnityEngine;


public class Portal : MonoBehaviour {

	public static string fromScene;

	Interactable interactable;

	public AudioClip sound;

	public Transform destination;

	public string targetScene;

	public string action = "Enter";

	// Use this for initialization
	void Awake ()
	{
		interactable = gameObject.GetComponent<Interactable>();
		interactable.actions.Add(new Action(action, Enter, 19));
	}
	
	void Enter (Actor actionTaker)
	{
		actionTaker.busy = true;
		SoundManager.PlaySound(sound);

		if (!string.IsNullOrEmpty(targetScene)) {
			FindObjectOfType<SceneSwitcherManager> ().SwitchScene (targetScene);
		} else {
			actionTaker.GetComponent<Living> ().Teleport (destination.position);		
		}

	}
}
