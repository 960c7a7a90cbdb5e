using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spawnable : MonoBehaviour
{
    [HideInInspector]
    public SpawnPoint spawnSource;

    // Used for NPCs and resources..
    public bool fadeIn = true;

    public void ActivateSpawner() // Activates wait timer before spawning object again
    {
        if(spawnSource != null)
        {
            // Sources with repeat off are never restarted.
            if (spawnSource.repeat)
            {
                spawnSource.timerActivated = true;
            }
        }
    }

    public void Start()
    {
        // The fade runs only once, when the object starts.
        if(fadeIn) MakeInvisible();
    }

    private void MakeInvisible()
    {
        // This function is called when the object is spawned
        // Sprite renderers are not visible until fade of alpha value is done
        SpriteRenderer[] renderersToFade = GetComponentsInChildren<SpriteRenderer>();

        foreach(SpriteRenderer renderer in renderersToFade)
        {
            // Reading renderer.material gives each renderer its own material copy, so the fade
            // affects only this object.
            renderer.material.SetColor("_Color", new Color(1, 1, 1, 0));
            StartCoroutine(FadeToNormal(renderer));
        }
    }

    IEnumerator FadeToNormal(SpriteRenderer renderer)
    {
        yield return new WaitForSeconds(0.05f);
        // Alpha rises by 0.1 every 0.05 seconds, which is about ten steps or roughly half a second
        // to opaque. Each step starts a new coroutine.
        Color newColor = new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, renderer.material.color.a + 0.1f);
        renderer.material.SetColor("_Color", newColor);
        if (renderer.material.color.a < 1)
        {
            StartCoroutine(FadeToNormal(renderer));
        }
    }
}
