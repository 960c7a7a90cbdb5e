using UnityEngine;

/// <summary>
/// Holds a wand's settings as public fields; this class has no behaviour.
/// </summary>
public class Wand : MonoBehaviour
{
	public GameObject missileItem;
	public int saveOrbChance = 50;
	// Start is called before the first frame update
	void Start()
    {
		
	}

    // Update is called once per frame
    void Update()
    {
        
    }
}
