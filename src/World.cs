/*
 * Keeps static references to the active world root and its three spawn containers for any code to
 * reach. AssignNewWorld must run first, because every accessor returns these fields and the enable
 * and disable methods dereference the root.
 */
using UnityEngine;

public class World : MonoBehaviour {
    public static Transform worldTransform;
    public static Transform entityTransform;
    public static Transform resourceTransform;
    public static Transform itemsTransform;

    // Update is called once per frame
    void Update() {

    }

    public static void AssignNewWorld(Transform transform) {
        worldTransform = transform;
        // Find matches direct children by name and returns null when one is absent, leaving that
        // field null.
        entityTransform = worldTransform.Find("Spawned entities");
        resourceTransform = worldTransform.Find("Spawned resources");
        itemsTransform = worldTransform.Find("Spawned items");
    }
    public static Transform GetTransform() {
        return worldTransform;
    }
    public static Transform GetEntityTransform() {
        return entityTransform;
    }
    public static Transform GetResourceTransform() {
        return resourceTransform;
    }
    public static void DisableWorld() {
        worldTransform.gameObject.SetActive(false);
    }
    public static void EnableWorld() {
        worldTransform.gameObject.SetActive(true);
    }
}
