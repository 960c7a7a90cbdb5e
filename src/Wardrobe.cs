/*
 * Adds a Customize character action to this object's Interactable at start; choosing it opens the
 * first CharacterCustomizing panel found.
 */
using UnityEngine;

public class Wardrobe : MonoBehaviour
{
	void Start()
    {
		GetComponent<Interactable>().actions.Add(new Action("Customize character", CustomizeCharacter, 100));
    }

    void Update()
    {
        
    }

    void CustomizeCharacter(Actor actor)
	{
        Debug.Log("Hello?");
        FindObjectOfType<CharacterCustomizing>().OpenPanel();
	}
}
