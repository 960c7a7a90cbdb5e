/*
 * Shows a flag sprite that can fade out and hide itself. Reset restores the first sprite and full
 * alpha and arms the flag, and FadeAway starts a fade only if Reset has run since the last one.
 */
using UnityEngine;

public class TargetFlag : MonoBehaviour
{

    public Sprite secondarySprite;
    Sprite primarySprite;

    [HideInInspector]
    public Living player;
    [HideInInspector]
    public float colorAlpha = 1;

    public bool fadeAway = false;
    bool newPos = false;

    public SpriteRenderer reference;

    bool isSearching = false;

    private void Awake()
    {
        reference = this.gameObject.GetComponent<SpriteRenderer>();
        primarySprite = reference.sprite;
    }

    private void Update()
    {
        if (fadeAway)
        {
            // Alpha drops by the frame time, so it takes about one second to go from 1 to 0. The
            // object is then deactivated with alpha set back to 1 for the next use.
            colorAlpha -= Time.deltaTime;
            reference.color = new Color(255, 255, 255, colorAlpha);
            if (colorAlpha <= 0)
            {
                colorAlpha = 1;
                fadeAway = false;
                gameObject.SetActive(false);
            }
        }
    }

    public void FadeAway()
    {
        if (newPos)
        {
            fadeAway = true;
            newPos = false;
        }
    }

    public void Reset()
    {
        reference.sprite = primarySprite;
        reference.color = new Color(255, 255, 255, 1);
        colorAlpha = 1;
        newPos = true;
        fadeAway = false;
        isSearching = true;
    }
}
