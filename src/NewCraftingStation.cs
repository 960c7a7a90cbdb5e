/*
 * Runs a crafting station's menu on a UI panel shared through CraftingStationManager. Start caches
 * the shared widgets and this station's recipes, then registers an interaction action that calls
 * OpenUI. OpenUI rebuilds one button per recipe, rewires the shared amount, scrollbar and craft
 * controls to this station, and shows the last selected recipe. Choosing a recipe or changing the
 * amount redraws the ingredient rows as owned/required counts. Smelt checks and removes the
 * ingredients and closes the panel; one second later CraftRecipe grants the result, give-backs and
 * experience. The chosen amount, current recipe, selected index and scroll position carry over
 * between openings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class NewCraftingStation : MonoBehaviour {

    public AudioClip craftAudio;
    public string recipeListName; // The name of the game object that holds all the recipes as children go here.
    public string skillName; // The skill associated with this crafting station.
    int currentSkillLevel;
    GameObject recipes;

    /// <summary>
    /// Child order of the recipe parent fixes the button order, so an index here is also the index
    /// of that recipe's button under content.
    /// </summary>
    protected CraftingStationRecipe[] recipesAsList;
    protected List<GameObject> currentRecipeList = new List<GameObject>();
    protected CraftingStationRecipe currentRecipe;

    Image resultImage;
    Text resultAmount;
    Text resultDescription;
    Transform scrollView;
    Text resultText;
    GameObject CraftingStationUI;
    GameObject CraftElement;

    public int amount = 1;

    Transform categoryGrid;
    GameObject categoryObject;

    int currentID; // UNUSED.
    string recipex;
    GameObject content;
    Transform ingPanel;
    CraftingStationManager CSM;
    [HideInInspector]
    protected bool isBeingUsed;

    public string actionName;

    [HideInInspector]
    public float lastScrollbarValue = -1;

    Button increase;
    Button decrease;
    InputField inputAmount;
    GameObject scrollBar;

    /// <summary>
    /// Buttons of the list currently shown, kept so HighlightButton can reset every label before
    /// marking the clicked one.
    /// </summary>
    List<GameObject> buttonsStored = new List<GameObject>();

    /// <summary>
    /// Index into recipesAsList, and therefore into content's children, of the last recipe shown;
    /// OpenUI reopens on it, and it stays 0 (the first recipe) until a recipe is chosen.
    /// </summary>
    int lastClosedId;

    List<CraftingParent.CraftingCategory> newCraftingCategories = new List<CraftingParent.CraftingCategory>();

    void Start () {
        CSM = GameObject.Find("GAME_SCRIPTS").GetComponent<CraftingStationManager>();
        CraftingStationUI = CraftingStationManager.GetInstance().CraftingStationUI;
        resultImage = CSM.resultImage;
        resultAmount = CSM.resultAmount;
        resultDescription = CSM.resultDescription;
        CraftElement = CSM.CraftElement;
        content = CSM.content;
        ingPanel = CSM.ingPanel;
        resultText = CSM.resultText;
        scrollView = CSM.scrollView;

        recipes = GameObject.Find(recipeListName);
        // GameObject.Find only returns active objects, so recipeListName must name an active
        // object in the scene when Start runs.
        recipesAsList = recipes.transform.GetComponentsInChildren<CraftingStationRecipe>();

        //set to what it needs to get set to on a antoher script.
        increase = CSM.increaseAmountButton;
        decrease = CSM.decreaseAmountButton;
        inputAmount = CSM.amountField;
        scrollBar = CSM.scrollBar;

        categoryGrid = CSM.categoryGrid;
        categoryObject = CSM.categoryObject;
        // The action is only registered after the shared references above are cached, so OpenUI
        // cannot run before they exist.
        GetComponent<Interactable>().actions.Add(new Action(actionName, actor => OpenUI(), 20));
    }

    //InstantiateCraftElements - Instaniate the Buttons within the UI,
    //and have them reference the target recipe when you press them. This is what loads up the array for category swapping.
    void InstantiateCraftElements()
    {
        buttonsStored.Clear();

        // Resets the amount without calling UpdateRecipe, because currentRecipe is still null the
        // first time the menu opens; OpenUI calls UpdateRecipe itself afterwards.
        SetAmount(1, false);
        GameObject player = Singleplayer.GetPlayer();

        GameObject craftBtn = CSM.CraftButton;
        craftBtn.transform.GetChild(0).GetComponent<Text>().text = actionName;
        Scrollbar scrollScript = scrollBar.GetComponent<Scrollbar>();
        // The scrollbar listener is removed here and added back only after the end of the frame,
        // so value changes caused by rebuilding the list are not saved into lastScrollbarValue.
        scrollScript.onValueChanged.RemoveAllListeners();

        StartCoroutine(ActiveUserControlledScrollBar());

        // These controls belong to the shared panel and are used by every station, so old
        // listeners are cleared first or the previous station's handlers would also fire.
        increase.onClick.RemoveAllListeners();
        increase.onClick.AddListener(delegate { ChangeAmount(1); });

        decrease.onClick.RemoveAllListeners();
        decrease.onClick.AddListener(delegate { ChangeAmount(-1); });

        inputAmount.onValueChanged.RemoveAllListeners();
        // Text that does not parse is ignored; parsed values go through SetAmount, which turns 0
        // or negatives into 1.
        inputAmount.onValueChanged.AddListener(delegate { int typed; if (int.TryParse(inputAmount.text, out typed)) SetAmount(typed); });

        CSM.smeltButton.GetComponent<Button>().onClick.RemoveAllListeners();
        CSM.smeltButton.GetComponent<Button>().onClick.AddListener(delegate {
            Smelt();
        });

        foreach (CraftingStationRecipe rec in recipesAsList)
        {
            Item craftingItem = rec.result.GetComponent<Item>();
            string recName = craftingItem.itemName;
            Sprite spriteVal = craftingItem.GetItemImage().sprite;
            Color colourVal = craftingItem.GetItemImage().color;
            GameObject go = GameObject.Instantiate(CraftElement);
            buttonsStored.Add(go);
            go.transform.SetParent(content.transform);
            go.transform.Find("Image").GetComponent<Image>().sprite = spriteVal;
            go.transform.Find("Image").GetComponent<Image>().color = colourVal;
            go.transform.Find("Button").transform.Find("Text").GetComponent<Text>().text = recName;

            // Each button's listener captures its own recipe reference.
            CraftingStationRecipe savedRecipe = rec;
            Button button = go.GetComponent<Button>();
            button.onClick.AddListener(delegate {
                UpdateRecipe(savedRecipe);
            });
            button.onClick.AddListener(delegate {
                HighlightButton(button);
            });

            // Recipes above the player's skill level keep their button but show, for example,
            // "Requires 10 " plus skillName at level 7, and the Button component is disabled so
            // clicking does nothing.
            if (rec.requirementLevel > player.GetComponent<Stats>().GetSkillByName(skillName).GetLevel())
            {
                go.transform.Find("Button").transform.Find("Text").GetComponent<Text>().text = "Requires " + rec.requirementLevel + " " + skillName;
                go.transform.GetComponent<Button>().enabled = false;
            }
        }

        StartCoroutine(UpdateScrollBarDelay());
    }

    IEnumerator ActiveUserControlledScrollBar()
    {
        yield return new WaitForEndOfFrame();
        Scrollbar scrollScript = scrollBar.GetComponent<Scrollbar>();
        scrollScript.onValueChanged.AddListener(delegate { SetScrollAmount(scrollScript.value); });
    }

    //HandleCategories - Handles the categories within a recipe based on the selections made in the editor,
    //and then makes them toggable.
    void HandleCategories()
    {
        // categoryGrid is shared by all stations, so the category buttons are only built when the
        // grid is empty, which prevents duplicates on later calls.
        if (categoryGrid.childCount == 0)
        {
            Debug.Log("Making new categories");
            CraftingParent cp = recipes.GetComponent<CraftingParent>();
            int counter = 0;
            foreach (CraftingParent.CraftingCategory category in cp.craftingCategories)
            {
                newCraftingCategories.Add(category);

                GameObject catObject = Instantiate(categoryObject, categoryGrid);
                catObject.transform.Find("Image").GetComponent<Image>().sprite = category.icon;
                // counter itself keeps changing in the loop, so each listener captures this copy
                // to get its own button index.
                int categoryIndex = counter;
                catObject.GetComponent<Button>().onClick.AddListener(delegate {
                    SwitchFilterStatus(category, categoryIndex);
                    
                    });

                counter++;
            }
        }
    }

    /// <summary>
    /// buttonIndex is the category button's child position under categoryGrid, which follows the
    /// order HandleCategories created them in.
    /// </summary>
    void SwitchFilterStatus(CraftingParent.CraftingCategory category, int buttonIndex)
    {
        category.enabled = !category.enabled;
        if (category.enabled)
        {
            // Enabled categories show at full opacity and disabled ones are dimmed to 0.35 alpha,
            // then the recipe list is rebuilt.
            categoryGrid.GetChild(buttonIndex).GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
        else
        {
            categoryGrid.GetChild(buttonIndex).GetComponent<Image>().color = new Color(1, 1, 1, 0.35f);
        }
        ResetCraftElements();
        InstantiateCraftElements();
    }

    /// <summary>
    /// Resets every stored label to white, then marks only the clicked recipe in yellow.
    /// </summary>
    void HighlightButton(Button button)
    {
        foreach (GameObject craftButton in buttonsStored)
        {
            craftButton.transform.Find("Button/Text").GetComponent<Text>().color = Color.white;
        }
        button.transform.Find("Button/Text").GetComponent<Text>().color = Color.yellow;
    }

    IEnumerator UpdateScrollBarDelay()
    {
        yield return new WaitForEndOfFrame();
        // Destroy is deferred, so the old buttons stay children until the frame ends; waiting for
        // the end of the frame makes GetChild(lastClosedId) reach the newly built button.
        content.transform.GetChild(lastClosedId).GetComponent<Button>().Select();
        content.transform.GetChild(lastClosedId).transform.Find("Button/Text").GetComponent<Text>().color = Color.yellow;
        Debug.Log("Last scroll bar value: " + lastScrollbarValue);
        if (lastScrollbarValue != -1)
        {
            CSM.scrollBar.GetComponent<Scrollbar>().value = lastScrollbarValue;
        } else
        {
            CSM.scrollBar.GetComponent<Scrollbar>().value = 1;
        }
    }
    //In charge of saving the scrollbar value whenever it changes (i.e. Buttons scrolling, mouse scrolling or directly clicking it).
    void SetScrollAmount(float value)
    {
        Debug.Log("SetScrollAmount");
        lastScrollbarValue = value;
    }

    void ChangeAmount(int number)
    {
        amount += number;
        // The plus and minus buttons move by 1 from at least 1, so 0 is the only value to correct:
        // at amount 1, the minus button gives 0, which becomes 1 again.
        if (amount == 0)
        {
            amount = 1;
        }
        // The input field is kept in step with amount before the ingredient rows are redrawn for
        // the new total.
        inputAmount.text = amount.ToString();
        UpdateRecipe(currentRecipe);
    }

    void SetAmount(int number)
    {
        SetAmount(number, true);
    }

    void SetAmount(int number, bool update)
    {
        // Typed values below 1 are raised to 1, so "-3" gives an amount of 1.
        if (number < 1)
        {
            number = 1;
        }
        amount = number;
        inputAmount.text = amount.ToString();

        if (update)
        {
            UpdateRecipe(currentRecipe);
        }
    }

    //UpdateRecipe - Update the current Recipe's information by clearing the ingredient panel
    //and instantiating the ingredients within the recipe.
    public void UpdateRecipe(CraftingStationRecipe targetRecipe)
    {
        // Looks the manager up again by object name; this local hides the CSM field for the rest
        // of the method.
        CraftingStationManager CSM = GameObject.Find("GAME_SCRIPTS").GetComponent<CraftingStationManager>();
        currentRecipe = targetRecipe;
        CSM.currentRecipe = targetRecipe;
      
        SoundManager.PlayAudio("switch_option");
        // Destroy only takes effect later, so childCount does not shrink during this loop and
        // every old row is reached.
        for (int i = 0; i < ingPanel.childCount; i++)
        {
            Destroy(ingPanel.GetChild(i).gameObject);
        }

        GameObject player = Singleplayer.GetPlayer();
        foreach (var ingredient in targetRecipe.ingredientList)
        {

            GameObject ingredientRow = Instantiate(CSM.ingredient);
            ingredientRow.transform.SetParent(ingPanel);
            string ingredientName = ingredient.recipe.GetComponent<Item>().itemName;
            int itemId = ingredient.recipe.GetComponent<Item>().ID;

            ingredientRow.transform.Find("Image").GetComponent<Image>().sprite = ingredient.recipe.GetComponent<Item>().GetItemImage().sprite;
            ingredientRow.transform.Find("Image").GetComponent<Image>().color = ingredient.recipe.GetComponent<Item>().GetItemImage().color;
            int inventoryAmount = player.GetComponent<Inventory>().GetAmountOfItem(itemId);
            // Each ingredient's required count scales with the amount: 3 per craft at amount 4
            // with 5 owned shows "5/12", coloured red because 5 is below 12.
            int requiredAmount = ingredient.amount * amount;
            ingredientRow.transform.Find("Text").GetComponent<Text>().text = inventoryAmount + "/" + requiredAmount;
            ingredientRow.transform.Find("ItemNameText").GetComponent<Text>().text = ingredientName;
            if (inventoryAmount < requiredAmount)
            {
                ingredientRow.transform.Find("Text").GetComponent<Text>().color = Color.red;
            }
        }
        resultText.text = targetRecipe.result.GetComponent<Item>().itemName;
        resultImage.sprite = targetRecipe.result.GetComponent<Item>().GetItemImage().sprite;
        resultImage.color = targetRecipe.result.GetComponent<Item>().GetItemImage().color;
        // Shows the per-craft resultAmount, not multiplied by amount.
        resultAmount.text = targetRecipe.resultAmount.ToString();
        resultDescription.text = targetRecipe.result.GetComponent<Item>().description;

        // Records the recipe's position so the next OpenUI reopens on it; a recipe not in
        // recipesAsList leaves lastClosedId unchanged.
        for (int i = 0; i < recipesAsList.Length; i++)
        {
            if (recipesAsList[i] == targetRecipe)
            {
                lastClosedId = i;
            }
        }

        SoundManager.PlaySound(GameObject.Find("GAME_SCRIPTS").GetComponent<UIManager>().menuSelect);
    }

    //ResetCraftElements - De-instantiate all UI elements.
    void ResetCraftElements()
    {
        // The forward loop over childCount works because Destroy is deferred and the count stays
        // the same until the frame ends.
        for (int i = 0; i < content.transform.childCount; i++)
        {
            Destroy(content.transform.GetChild(i).gameObject);
        }
    }

    //OpenUI - Here incase a CraftingStation option needs extra behavior,
    //or if we want to move poeple using the station.
    public void OpenUI()
    {
        ResetCraftElements();
        InstantiateCraftElements();
        CraftingStationUI.SetActive(true);
        UpdateRecipe(recipesAsList[lastClosedId]);
        CraftingStationManager.currentStation = gameObject;

        Actor actor = Singleplayer.GetPlayer().GetComponent<Actor>();
        actor.ResetTargetInteractable();
        // Marks the player busy while the menu is open; WaitALittle is the code here that sets it
        // back to false.
        actor.busy = true;
    }

    //Used for CraftingStationExtension to fetch the amount without changing it back to the default.
    protected virtual void ExtraSmeltBehavior() { }

    //Smelt - Remove the ingredients needed to craft the item and start crafting.
     public void Smelt()
    {
        GameObject player = Singleplayer.GetPlayer();
        Inventory playerInventory = player.GetComponent<Inventory>();
        // MeetRequirements checks ingredient.amount times amount for each ingredient, so nothing
        // is removed unless every ingredient is covered.
        if (MeetRequirements(playerInventory))
        {
            SoundManager.PlaySound(craftAudio);

            // Removes ingredient.amount once per unit of amount, a total of ingredient.amount *
            // amount, the same total MeetRequirements checked.
            foreach (var ingredient in currentRecipe.ingredientList)
            {
                for (int i = 0; i < amount; i++)
                {
                    playerInventory.RemoveItemByID(ingredient.recipe.GetComponent<Item>().ID, ingredient.amount);
                }
            }

            player.GetComponent<Actor>().busy = true;
            // Runs the subclass hook before UpdateRecipe and CloseUI, while amount and
            // currentRecipe still hold the values just crafted with.
            ExtraSmeltBehavior();
            UpdateRecipe(currentRecipe);
            player.GetComponent<LivingAnimation>().CmdCraft();
            CraftingStationManager.GetInstance().CloseUI();
            // isBeingUsed stays true for the one-second delay, until WaitALittle finishes the
            // craft.
            isBeingUsed = true;
            StartCoroutine(WaitALittle());
        }
        else
        {
            Chat.StaticNewLocalError("You are missing some ingredients.");
        }
    }

    protected bool MeetRequirements(Inventory inv)
    {
        foreach (var ingredient in currentRecipe.ingredientList)
        {
            // Returns false on the first ingredient that falls short; a recipe with no ingredients
            // always passes.
            if (!inv.HasAmountOfItem(ingredient.recipe.GetComponent<Item>().ID, ingredient.amount * amount))
            {
                return false;
            }
        }
        return true;
    }

    protected IEnumerator WaitALittle()
    {
        GameObject player = Singleplayer.GetPlayer();

        // The craft itself happens after the delay and reads currentRecipe and amount as they are
        // at that moment, not as they were when Smelt ran.
        yield return new WaitForSeconds(1.0f);
        CheckIfFailed();
        player.GetComponent<Actor>().busy = false;
        isBeingUsed = false;
    }

    protected virtual void CheckIfFailed() {
        CraftRecipe(currentRecipe, amount);
    }

    protected bool GainExp(CraftingStationRecipe recipe, int amount, GameObject player)
    {
        Skill skill = player.GetComponent<Stats>().GetSkillByName(skillName);
        int prevLv = skill.GetLevel();
        // Experience is taken from currentRecipe, not the recipe argument: 10 skillExperience at
        // amount 3 adds 30, and going from level 4 to 5 returns true.
        skill.IncreaseExperience(currentRecipe.skillExperience * amount);
        int currentLv = skill.GetLevel();
        return (prevLv != currentLv);
    }

    protected void CraftRecipe(CraftingStationRecipe recipe, int craftingAmount) {
        GameObject player = Singleplayer.GetPlayer();

        Inventory playerInventory = player.GetComponent<Inventory>();

        bool leveledUp = GainExp(recipe, craftingAmount, player);

        // The result count is crafts times resultAmount, so 3 crafts of a recipe yielding 2 adds 6
        // items.
        playerInventory.AddItemByID(currentRecipe.result.GetComponent<Item>().ID, player, craftingAmount * currentRecipe.resultAmount);

        foreach (var item in recipe.giveBacks) {
            // Each give-back item is added once per craft.
            playerInventory.AddItemByID(item.GetComponent<Item>().ID, player, craftingAmount);
        }

        SoundManager.PlaySound(GameObject.Find("GAME_SCRIPTS").GetComponent<SoundBank>().pickupSound);

        // A level-up rebuilds the list so that newly reached recipes get enabled buttons; the
        // rebuild also resets amount to 1.
        if (leveledUp) {
            ResetCraftElements();
            InstantiateCraftElements();
        }
    }
    //^^^These functions - render the Crafting UI and tell the game how much to do things the player requests.^^^

}
