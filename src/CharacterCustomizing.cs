using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks the player's hair and beard from the sprite lists; an index past either end wraps around.
/// The renderers are found on the player by hairPath and beardPath.
/// </summary>
public class CharacterCustomizing : MonoBehaviour
{
    public GameObject panel;
    public List<Sprite> hairSprites = new List<Sprite>();
    public List<Sprite> beardSprites = new List<Sprite>();
    public string hairPath = "Hair";
    public string beardPath = "Beard";

    public int hairIndex;
    public int beardIndex;
    public Color hairColor = Color.white;

    public void OpenPanel()
    {
        panel.SetActive(true);
    }

    public void ClosePanel()
    {
        panel.SetActive(false);
    }

    public void ChangeHair(int index)
    {
        hairIndex = Wrap(index, hairSprites.Count);
        if (hairSprites.Count > 0)
        {
            GetRenderer(hairPath).sprite = hairSprites[hairIndex];
        }
    }

    public void ChangeBeardByIndex(int index)
    {
        beardIndex = Wrap(index, beardSprites.Count);
        if (beardSprites.Count > 0)
        {
            GetRenderer(beardPath).sprite = beardSprites[beardIndex];
        }
    }

    /// <summary>
    /// Colours hair and beard alike; each keeps its alpha, since a worn hat hides the hair by alpha.
    /// </summary>
    public void ChangeHairColor(Color color)
    {
        hairColor = color;
        SetColor(GetRenderer(hairPath));
        SetColor(GetRenderer(beardPath));
    }

    void SetColor(SpriteRenderer renderer)
    {
        renderer.color = new Color(hairColor.r, hairColor.g, hairColor.b, renderer.color.a);
    }

    SpriteRenderer GetRenderer(string path)
    {
        return Singleplayer.GetPlayer().transform.Find(path).GetComponent<SpriteRenderer>();
    }

    int Wrap(int index, int count)
    {
        if (count == 0)
        {
            return 0;
        }
        return ((index % count) + count) % count;
    }
}
