/*
 * Orders this object's sprites in the Entities layer by their y position so that lower objects
 * draw in front. Start records each renderer's own sortingOrder as its base. UpdateSortingOrder
 * then sets every part to -100 × y plus that base plus offset, and ignores calls that come within
 * 0.1 seconds of the last accepted one.
 */
using UnityEngine;
using System.Collections;

public class PositionSorting : MonoBehaviour {
	public int offset;
	public bool constantUpdate;
	public bool rotateOnPerspective;
	SpriteRenderer renderer;

	int[] partBaseOrders;

	SpriteRenderer[] children;
	
	private bool updating;
	

	void Start () {
		// Integer division quarters the offset once, so 10 becomes 2.
		offset = offset / 4;
		renderer = GetComponent<SpriteRenderer>();
		gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "Entities";
		// The root renderer is included in GetComponentsInChildren, so resetting it to 0 here
		// makes its recorded base 0.
		gameObject.GetComponent<SpriteRenderer>().sortingOrder = 0;
		

		
		InitiateBodyPartsSortingOrder ();
		
        children = GetComponentsInChildren<SpriteRenderer>();
        foreach(SpriteRenderer child in children)
            child.sortingLayerName = "Entities";
		
		UpdateSortingOrder();
	}

	void InitiateBodyPartsSortingOrder () {
		partBaseOrders = new int[60];

		int i = 0;
		foreach(SpriteRenderer bodyPart in GetComponentsInChildren<SpriteRenderer>()) {
			partBaseOrders[i] = bodyPart.sortingOrder;
			i += 1;
		}
	}
	
	public void UpdateSortingOrder()
	{
		if (updating)
			return;
		
		updating = true;

		if(partBaseOrders != null) {
			int i = 0;
			foreach(SpriteRenderer part in children)
			{
				// For example, y 1.5 with base 3 and offset 2 gives -150 + 3 + 2 = -145.
				part.sortingOrder = (int)(transform.position.y * -100)
					+ partBaseOrders[i] + offset;
				i += 1;
			}
		}

		StartCoroutine(ReleaseUpdatingAfterDelay());
	}

	private IEnumerator ReleaseUpdatingAfterDelay()
	{
		yield return new WaitForSeconds(0.1f);
		updating = false;
	}
}
