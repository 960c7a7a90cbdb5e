using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the one crafting window (on GAME_SCRIPTS) and its parts, which every NewCraftingStation
/// fills when it opens; currentStation is the station whose recipes it shows.
/// </summary>
public class CraftingStationManager : MonoBehaviour
{
    public static GameObject currentStation;
    static CraftingStationManager instance;

    public GameObject CraftingStationUI;
    public Image resultImage;
    public Text resultAmount;
    public Text resultDescription;
    public Text resultText;
    public GameObject CraftElement; // Prefab of one recipe button.
    public GameObject ingredient;   // Prefab of one ingredient row.
    public GameObject content;      // Parent of the recipe buttons.
    public Transform ingPanel;      // Parent of the ingredient rows.
    public Transform scrollView;
    public GameObject scrollBar;
    public Button increaseAmountButton;
    public Button decreaseAmountButton;
    public InputField amountField;
    public Transform categoryGrid;
    public GameObject categoryObject; // Prefab of one category button.
    public GameObject CraftButton;
    public GameObject smeltButton;

    public CraftingStationRecipe currentRecipe;

    void Awake()
    {
        currentStation = null;
    }

    public static CraftingStationManager GetInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<CraftingStationManager>();
        }
        return instance;
    }

    /// <summary>
    /// Hides the window and frees the player that OpenUI made busy.
    /// </summary>
    public void CloseUI()
    {
        CraftingStationUI.SetActive(false);
        currentStation = null;
        Singleplayer.GetPlayer().GetComponent<Actor>().busy = false;
    }
}
