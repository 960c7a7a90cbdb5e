/*
 * Keeps a list of active entities, plus a queue of spawned but inactive objects that
 * ActiveInitialEntities switches on, registers, and then empties.
 * InstantiateEntityGameObjectFromID builds an entity from its numeric identifier by loading every
 * prefab under Resources/Prefabs/Entities and instantiating them one by one.
 */
using System.Collections.Generic;
using UnityEngine;

public class EntityManager : MonoBehaviour
{
    public List<Entity> activeEntities = new List<Entity>();
    public List<GameObject> entitiesToBeLoaded = new List<GameObject>();

    public Transform entitiesTransform;

    void Awake()
    {

    }

    public void AddInitialEntityToBeLoaded(GameObject entity)
    {
        entitiesToBeLoaded.Add(entity);
    }

    public void ActiveInitialEntities()
    {
        foreach (GameObject entityGameObject in entitiesToBeLoaded)
        {
            entityGameObject.SetActive(true);
            AddEntity(entityGameObject.GetComponent<Entity>());
        }
        entitiesToBeLoaded.Clear();
    }

    public void RemoveEntity(Entity entity)
    {
        // List.Remove drops only the first matching entry and does nothing if the entity is not
        // listed.
        activeEntities.Remove(entity);
    }

    void Update()
    {

    }

    public void AddEntity(Entity entity)
    {
        Debug.Log("ADding entiti");
       
        // No duplicate check is made, so adding the same entity twice lists it twice.
        activeEntities.Add(entity);
    }

    public static GameObject InstantiateEntityGameObjectFromID(int id)
    {
        UnityEngine.Object[] entityPrefabs = Resources.LoadAll("Prefabs/Entities");

        // For example, with prefabs A (id 1) and B (id 2), a request for 2 creates and destroys A,
        // then returns B; an unknown id destroys every copy, logs an error and returns null.
        for (int i = 0; i < entityPrefabs.Length; i++)
        {
            GameObject entityObject = Instantiate(entityPrefabs[i] as GameObject);
            Entity entity = entityObject.GetComponent<Entity>();

            if (entity != null)
            {
                if (entity.identifier == id)
                {
                    return entityObject;
                }
            }

            Destroy(entityObject);
        }

        Debug.LogError("Returned null entity.");

        return null;
    }
}
