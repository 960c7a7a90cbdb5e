/*
 * Makes a skill entry in the UI respond to the pointer: hovering sets the player's hover text and
 * highlights the background, leaving restores grey, and clicking opens the skill info panel. It
 * looks up the player's own Skill by title each time, so the shown data comes from the player's
 * Stats rather than from the assigned skill object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillDisplay : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    private PlayerInput playerInput;
    public Skill skill;
    private Image background;
    private UIManager uiManager;
    private Stats playerStats;
    // Start is called before the first frame update
    void Start()
    {
        // Relies on Singleplayer having created the player in its Awake, which Unity runs before
        // any Start.
        playerInput = Singleplayer.GetPlayer().GetComponent<PlayerInput>();
        background = gameObject.transform.Find("Background").GetComponent<Image>();
        background.color = Color.grey;
        uiManager = GameObject.Find("GAME_SCRIPTS").GetComponent<UIManager>();
        playerStats = playerInput.GetComponent<Stats>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Skill actorSkill = playerStats.GetSkillByName(skill.GetTitle());
        int currentLevel = actorSkill.GetLevel();
        int nextLevelExp = StatsManager.LevelRequirements[currentLevel + 1];

        playerInput.alternativeHoverText = "View info about " + actorSkill.GetTitle();
        playerInput.trueHoverLength = playerInput.alternativeHoverText.Length;
        playerInput.hoveringOverItem = true;
        background.color = Color.white;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        playerInput.hoveringOverItem = false;
        background.color = Color.grey;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Everything is setup already, proceed to create the skill information panel
        uiManager.ShowSkillInfo(playerStats.GetSkillByName(skill.GetTitle()));
    }
}
