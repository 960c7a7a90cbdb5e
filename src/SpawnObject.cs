/*
 * On Start, spawns spawnAmount copies of itemType around this object, each shifted by up to
 * randomOffset along its own forward and right axes and shrunk; a prefab scale of 1 becomes (0.1 +
 * 1) / 4 = 0.275.
 */
using UnityEngine;

public class SpawnObject : MonoBehaviour
{
    public GameObject itemType;
    public int spawnAmount = 10;
    public float randomOffset = 1.0f;
    // Start is called before the first frame update
    void Start()
    {
        for(int i = 0; i < spawnAmount; i++)
        {
            GameObject go = Instantiate(itemType);
            go.transform.position = gameObject.transform.position;
            go.transform.Translate(Vector3.forward * Random.Range(-randomOffset, randomOffset));
            go.transform.Translate(Vector3.right * Random.Range(-randomOffset, randomOffset));
            go.transform.localScale = new Vector3((0.1f + go.transform.localScale.x) / 4, (0.1f + go.transform.localScale.y) / 4, (0.1f + go.transform.localScale.z) / 4);
        }
    }
}
