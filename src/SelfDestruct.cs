/*
 * Destroys its own GameObject time seconds after Start.
 */
using UnityEngine;
using System.Collections;

public class SelfDestruct : MonoBehaviour
{
    public float time;

    void Start()
    {
        StartCoroutine(Destruct());
    }

    IEnumerator Destruct()
    {
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }
}
