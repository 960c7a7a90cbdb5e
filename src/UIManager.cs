using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the main UI objects; highlights the quest button and shows the skill info panel.
/// </summary>
public class UIManager : MonoBehaviour
{
    public GameObject healthInventory;
    public AudioClip menuSelect;
    /// <summary>
    /// Template of the skill progress popup, copied by StatsManager.UpdateProcess.
    /// </summary>
    public GameObject skillProgress;
    public GameObject questButton;
    public GameObject inventoryButton;
    public GameObject statsButton;
    /// <summary>
    /// Needs children "Title", "Level" and "Experience", each with a Text.
    /// </summary>
    public GameObject skillInfoPanel;

    public void HighlightQuestMenu()
    {
        questButton.SetActive(true);
        questButton.GetComponent<Image>().color = Color.yellow;
    }

    /// <summary>
    /// Experience reads as "experience/next level", e.g. "100/176" at level 2.
    /// </summary>
    public void ShowSkillInfo(Skill skill)
    {
        skillInfoPanel.SetActive(true);
        skillInfoPanel.transform.Find("Title").GetComponent<Text>().text = skill.GetTitle();
        skillInfoPanel.transform.Find("Level").GetComponent<Text>().text = "Level " + skill.GetLevel();
        skillInfoPanel.transform.Find("Experience").GetComponent<Text>().text = skill.GetExp() + "/" + StatsManager.LevelRequirements[skill.GetLevel() + 1];
    }
}
