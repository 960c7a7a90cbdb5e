/*
 * Posts lines to the scene's chat panel and keeps only the newest maxLines, rewriting the whole
 * Text each time. Static callers reach the panel through GetInstance, which looks it up once and
 * caches it. With no panel in the scene, a line goes to the debug log instead. Icon lines post
 * their text first, then show the icon whose list position matches the ChatType's numeric value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chat panel: keeps the last lines in its Text. The static helpers find the panel in the
/// scene, so any script can post a line.
/// </summary>
public class Chat : MonoBehaviour
{
    public enum ChatType
    {
        Inspect,
        Quest,
        Level
    }

    public Text chatText;
    public int maxLines = 8;
    public List<string> lines = new List<string>();

    [Tooltip("One icon per ChatType, in its order; the latest icon line shows it in iconImage.")]
    public List<Sprite> icons = new List<Sprite>();
    public Image iconImage;

    private static Chat instance;

    void Awake()
    {
        if (chatText == null)
            chatText = GetComponentInChildren<Text>();
    }

    public static Chat GetInstance()
    {
        if (instance == null)
            instance = FindObjectOfType<Chat>();
        return instance;
    }

    public static void StaticNewLocalText(string text)
    {
        Chat chat = GetInstance();
        if (chat == null)
        {
            Debug.Log(text);
            return;
        }
        chat.NewLocalText(text);
    }

    public static void StaticNewLocalText(string text, GameObject speaker)
    {
        StaticNewLocalText(text);
    }

    public static void StaticNewLocalTextIcon(string text, ChatType type)
    {
        StaticNewLocalText(text);

        Chat chat = GetInstance();
        if (chat != null)
            chat.ShowIcon(type);
    }

    /// <summary>
    /// Red, with the "reject" sound.
    /// </summary>
    public static void StaticNewLocalError(string text)
    {
        StaticNewLocalText("<color=red>" + text + "</color>");
        SoundManager.PlayAudio("reject");
    }

    public void NewLocalText(string text)
    {
        lines.Add(text);
        // Drops the oldest lines first: with maxLines 8, adding a ninth line removes the first.
        while (lines.Count > maxLines)
            lines.RemoveAt(0);

        if (chatText != null)
            chatText.text = string.Join("\n", lines);
    }

    private void ShowIcon(ChatType type)
    {
        int index = (int)type;
        // Enum values start at 0, so Level picks icons[2]; a shorter list leaves the current
        // sprite.
        if (iconImage != null && index < icons.Count)
            iconImage.sprite = icons[index];
    }
}
