using UnityEngine;

public class Well : MonoBehaviour
{
    public GameObject coins;
    
    // Start is called before the first frame update
    void Start()
    {
        // Using the coins item on this Craftable opens the well UI. Needs a Craftable here and an
        // Item on coins.
        GetComponent<Craftable>().combineActions.Add(new CombineAction(coins.GetComponent<Item>().GetID(), WishOnWell));
	}

    // Update is called once per frame
    void Update()
    {
        
    }

	public void WishOnWell(Actor actor, int id)
	{
        WellManager wellManager = FindObjectOfType<WellManager>();
        wellManager.OpenUI();
	}
}
