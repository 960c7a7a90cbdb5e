using UnityEngine;

/// <summary>
/// Spawns the prefab at this position and deactivates it until the manager activates the initial
/// entities.
/// </summary>
public class EntitySpawner : MonoBehaviour
{
    public GameObject entity;
    // Start is called before the first frame update
    void Start()
    {
        GameObject instantiated = Instantiate(entity);
        instantiated.transform.position = this.transform.position;
        GameObject.Find("GAME_SCRIPTS").GetComponent<EntityManager>().AddInitialEntityToBeLoaded(instantiated);
        instantiated.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
