using UnityEngine;

/// <summary>
/// Has no behaviour; testObject is only a field set in the Inspector.
/// </summary>
public class Test : MonoBehaviour {

    public GameObject testObject;
	// Use this for initialization
	void Start () {
		
	}

    void Update()
    {
       
       
    }

}
