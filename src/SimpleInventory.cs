/*
 * MonoBehaviour that holds one integer field and has empty Start and Update methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleInventory : MonoBehaviour
{
	int delete;

	void Start()
	{
	    
	}

	void Update()
	{
	}
}
