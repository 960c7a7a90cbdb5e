using System.Collections;
using UnityEngine;

/// <summary>
/// A creature that wanders inside its area: walkRangePos plus or minus walkRangeX and walkRangeY.
/// SpawnPoint sets the area of what it spawns; a scene sets it for what it places.
/// </summary>
public class NPC : MonoBehaviour
{
    public bool wander = true;
    public Vector2 walkRangePos;
    public float walkRangeX = 3;
    public float walkRangeY = 3;
    public float wanderInterval = 4f; // Seconds between walks, on average.

    EarthMovement movement;

    void Start()
    {
        movement = GetComponent<EarthMovement>();
        StartCoroutine(Wander());
    }

    /// <summary>
    /// Every few seconds, while wander is on and the last walk has ended, walks to a random point
    /// of the area.
    /// </summary>
    IEnumerator Wander()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(wanderInterval / 2, wanderInterval * 1.5f));

            if (wander && movement != null && Vector2.Distance(transform.position, movement.target) < 0.1f)
            {
                movement.GoTo(new Vector2(
                    walkRangePos.x + Random.Range(-walkRangeX, walkRangeX),
                    walkRangePos.y + Random.Range(-walkRangeY, walkRangeY)));
            }
        }
    }

    public bool OutOfSpawnArea(Vector2 position)
    {
        return Mathf.Abs(position.x - walkRangePos.x) > walkRangeX
            || Mathf.Abs(position.y - walkRangePos.y) > walkRangeY;
    }
}
