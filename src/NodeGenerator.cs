/*
 * Builds a 10×10 grid of tiles at start, each randomly grass or water, placed two units apart and
 * stored in nodes by row and column.
 */
using UnityEngine;

public class NodeGenerator : MonoBehaviour {

    public GameObject grassNode;
    public GameObject waterNode;
    public Node[] nodes = new Node[100];

	void Start () {
        for (int i = 0; i <10; i++)
        {
            for (int j = 0; j <10; j++)
            {
                // Flattened index i*10+j, so i=3, j=4 lands at 34.
                nodes[i * 10 + j] = new Node(i, j);
                int roll = Random.Range(0, 10);
                // The roll is 0 to 9, so 3 to 9 (seven of ten values) give grass and 0 to 2 give
                // water.
                if (roll > 2)
                {
                    nodes[i * 10 + j].nodeObject = Instantiate(grassNode);
                }
                else
                {
                    nodes[i * 10 + j].nodeObject = Instantiate(waterNode);
                }
                // Tile (3,4) is placed at (6,8).
                nodes[i * 10 + j].nodeObject.transform.position = new Vector2(i * 2, j * 2);
            }
        }
	}
	
	void Update () {
	
	}
    public class Node
    {
        public GameObject nodeObject;
        int x;
        int y;

        public Node (int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
