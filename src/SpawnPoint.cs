using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    [SerializeField]
    public GameObject item;
    public int amount;

    [SerializeField]
    private float countDownTime;
    public bool timerActivated;
    [SerializeField]
    public bool randomLocation = true; // Used for entities/NPCs only
    [SerializeField]
    public float delayInSeconds = 10f;
    public float xRange = 3;
    public float yRange = 3;
    public bool repeat = true; // Used for spawning stuff just once

    // Start is called before the first frame update
    void Start()
    {
        // The first spawn happens once at start. Later spawns wait for the timer.
        countDownTime = delayInSeconds;

        StartCoroutine(WaitToSpawn());
    }

    void Update()
    {
        // The timer runs only after a Spawnable sets timerActivated, such as when its item is
        // picked up. It then counts delayInSeconds, resets and spawns once.
        if (timerActivated)
        {
            countDownTime -= Time.deltaTime;
            if (countDownTime <= 0)
            {
                timerActivated = false;
                countDownTime = delayInSeconds;
                StartCoroutine(WaitToSpawn());
            }
        }
    }

    IEnumerator WaitToSpawn()
    {
        // The spawn is deferred to the end of the current frame.
        yield return new WaitForEndOfFrame();
        SpawnObject();
    }

    // The way enemies are spawned from a spawn point is by choosing a random position somewhere around the point within a range
    private Vector2 GetRandomPosWithinSpawnArea()
    {
        // Two cases, either we don't want it to be random..
        if (!randomLocation)
        {
            // No time to think of a better solution than moving it one down
            return new Vector2(gameObject.transform.position.x, gameObject.transform.position.y - 1);
        }
        // .. or we want it to be random
        Vector2 basePos = gameObject.transform.position;

        // The area is ±2 × range. For example, an xRange of 3 gives x within 6 of the point. NPC
        // walk ranges get the unscaled values.
        return new Vector2(basePos.x + Random.Range(xRange * -2, xRange * 2), basePos.y + Random.Range(yRange * -2, yRange * 2));
    }

    private void SpawnObject()
    {
        // Now let's decide whether or not we're gonna spawn an item or some other object
        SpawnItemOrObject(GetRandomPosWithinSpawnArea());
        // With repeat off, the point is destroyed after its first spawn. Spawnables referring to
        // it then compare equal to null and skip reactivation.
        DestroyIfNotRepeating();
    }

    private void DestroyIfNotRepeating()
    {
        // If the point isn't repeating anymore after spawning an object..
        if (!repeat)
        {
            Destroy(gameObject); // .. the spawn point is nomore
        }
    }

    private void SpawnItemOrObject(Vector2 pos)
    {
        if (item.GetComponent<Item>() != null)
        {
            SpawnItem(pos);
        }
        else
        {
            SpawnMiscObject(pos);
        }
    }

    private void SpawnMiscObject(Vector2 pos)
    {
        // Since object isn't an item, figure out where it should be spawned (trees, NPCs etc.)
        Transform parent = World.GetTransform();
        // These values are written to the prefab itself, and the instance copies them at
        // Instantiate. Another point sharing the prefab overwrites them for its own spawns.
        if (item.GetComponent<NPC>() != null)
        {
            parent = World.GetEntityTransform();
            NPC npc = item.GetComponent<NPC>();
            npc.walkRangePos = transform.position;
            npc.walkRangeX = xRange;
            npc.walkRangeY = yRange;
        }
        // This is checked after NPC, so a Resource parent wins if the object is both.
        if (item.GetComponent<Resource>() != null)
        {
            parent = World.GetResourceTransform();
        }
        
        // On the first play, entity prefabs are registered with EntityManager before being
        // instantiated.
        if(item.GetComponent<Entity>() != null)
        {
            // Entities spawned on the first play are registered with the entity manager
            if (FindObjectOfType<ProgressManager>().FirstTimePlaying)
            {
                FindObjectOfType<EntityManager>().AddInitialEntityToBeLoaded(item);
            } else
            {
                return; // SpawnPoint has been disabled as it does not allow for entity/component spawning
            }
        }

        GameObject go = Instantiate(item, parent);
        // The rotation is reset so the prefab's own rotation is discarded.
        go.transform.rotation = Quaternion.Euler(0, 0, 0);
        go.transform.position = pos;

        // Add the spawn spot so that it can be destroyed if needed
        go.GetComponent<Spawnable>().spawnSource = this;
    }

    private void SpawnItem(Vector2 pos)
    {
        int id = item.GetComponent<Item>().ID;
        
        GameObject go = ItemManager.SpawnItem(id, pos);

        // Add reference to this spawn script in the SPAWNABLE
        Spawnable spawnable = go.GetComponent<Spawnable>();
        spawnable.spawnSource = this;

        // Pair with spawning again on pickup
        ItemOnGround itemOnGround = go.GetComponent<ItemOnGround>();
        // Picking up the item starts this point's respawn timer.
        itemOnGround.OnTaken += spawnable.ActivateSpawner;
    }
}
