/*
 * Fire that cooks items and burns down. Fuel starts at startFuel and drops by 5 every second. The
 * flame's alpha follows the fuel left, and the sticks darken on each fuel change. When fuel drops
 * below 1, the object destroys itself after a delay unless it is refuelled or in use. Combining
 * items with it goes through Cook: the fuel item adds fuel, and other items cook one-ingredient
 * recipes, with CheckIfFailed rolling once per unit to split the output into cooked and burnt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Fireplace : NewCraftingStation
{
    public float fuel;
    bool goingOut;

    public Transform flame;
    public Transform sticks;

    /// <summary>
    /// Static, so the flag is shared by every fireplace; when set, the next CheckIfFailed crafts
    /// exactly one item and clears it.
    /// </summary>
    public static bool successAnyway = false;

    public GameObject fuelObject;

    public float startFuel = 100;

    public int cookChanceHelper = 1;

    private void Awake()
    {
        fuel = startFuel;
        // With the default startFuel of 100, 20 one-second ticks of 5 bring fuel to 0, which
        // starts the going-out delay.
        StartCoroutine(BurnFuel(5f));
        SoundManager.PlayAudio("smelt");
        // Requires a Craftable component on the same object.
        GetComponent<Craftable>().combineActions.Add(new CombineAction(-1, Cook));
    }

    protected override void ExtraSmeltBehavior()
    {
    }

    protected void BurnFuelOnce(float amount)
    {
        fuel = fuel - amount;

        Color flameColor = flame.GetComponent<SpriteRenderer>().color;
        Color sticksColor = sticks.GetComponent<SpriteRenderer>().color;

        // For example, 60 fuel out of 100 gives alpha 0.6; fuel above startFuel gives a value
        // above 1.
        float newAlpha = fuel / startFuel;
        flameColor = new Color(flameColor.r, flameColor.g, flameColor.b, newAlpha);
        // The sticks lose 0.04 per channel on every call, refuelling included, so they only ever
        // get darker.
        sticksColor = new Color(sticksColor.r - 0.04f, sticksColor.g - 0.04f, sticksColor.b - 0.04f);

        flame.GetComponent<SpriteRenderer>().color = flameColor;
        sticks.GetComponent<SpriteRenderer>().color = sticksColor;

        // BurnFuel keeps running, so goingOut lets only the first tick below 1 start DestroyDelay.
        if (fuel < 1 && !goingOut)
        {
            goingOut = true;
            StartCoroutine(DestroyDelay(2f));
        }
    }

    protected IEnumerator BurnFuel(float amount)
    {
        yield return new WaitForSeconds(1);
        BurnFuelOnce(amount);
        StartCoroutine(BurnFuel(amount));
    }

    void Fuel(float amount)
    {
        // A negative burn adds fuel and reuses the same visual update and going-out check.
        BurnFuelOnce(-amount);
    }

    protected IEnumerator DestroyDelay(float amount)
    {
        yield return new WaitForSeconds(amount);
        // Fuel added in the meantime keeps the fire burning.
        if (fuel >= 1)
        {
            goingOut = false;
            yield break;
        }
        // Closes the station UI first if this fire is the one currently open.
        if (CraftingStationManager.currentStation == this.gameObject)
        {
            CraftingStationManager.GetInstance().CloseUI();
        }
        Debug.Log(isBeingUsed);
        // While the station is in use, the check repeats every 0.1 s, so refuelling during that
        // time still saves the fire.
        if (isBeingUsed)
        {
            StartCoroutine(DestroyDelay(.1f));
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void Cook(Actor actionTaker, int itemID)
    {
        Debug.Log("item id: " + itemID + ", " + ItemManager.GetItemByID(itemID).itemName);
        if (itemID == fuelObject.GetComponent<Item>().ID)
        {
            // This local holds the amount from the fuel prefab's FireplaceFuel and hides the fuel
            // field inside this block.
            int fuel = fuelObject.GetComponent<FireplaceFuel>().fuel;
            Fuel(fuel);
            actionTaker.GetComponent<LivingAnimation>().CmdCraft();
            actionTaker.GetComponent<Inventory>().RemoveItemByID(itemID);
            SoundManager.PlayAudio("smelt");
        }
        else
        {
            // Only recipes with exactly one ingredient of amount 1 qualify; the first recipe
            // matching the item is smelted.
            foreach (CraftingStationRecipe recipe in recipesAsList)
            {
                if (recipe.ingredientList.Count == 1)
                {
                    if (recipe.ingredientList[0].amount == 1)
                    {
                        if (recipe.ingredientList[0].recipe.GetComponent<Item>().GetID() == itemID)
                        {
                            currentRecipe = recipe;
                            Smelt();
                            return;
                        }
                    }
                }
            }

            Chat.StaticNewLocalText("Can't cook that.");
            SoundManager.PlayAudio("reject");
        }
    }

    protected override void CheckIfFailed()
    {
        GameObject player = Singleplayer.GetPlayer();
        int cookingLvl = player.GetComponent<Stats>().Cooking.GetLevel();
        cookingLvl += player.GetComponent<PlayerEquipment>().GetTotalBonusOfType(Equipment.BonusType.Cooking);
        // Worked example: cooking level 10 gives rolls of 20 to 199 (the upper bound is
        // exclusive); requirement level 2 gives a threshold of 64. With cookChanceHelper 1,
        // integer division makes the helper range 0 to 1, which adds 0.
        int minValue = cookingLvl * 2;
        int maxValue = 100 + (cookingLvl * 10);
        int passThreshold = 40 + (currentRecipe.requirementLevel * 12);
        Debug.Log("Amount..." + amount);
        int attempts = amount;
        int successes = 0;
        int burnt = 0;
        for (int i = 0; i < attempts; i++)
        {
            int roll = Random.Range(minValue, maxValue);
            roll += Random.Range(cookChanceHelper / 2, cookChanceHelper);
            // The flag is checked after the first roll, so when it is set the other rolls never
            // happen, one item is crafted and nothing is burnt.
            if(successAnyway == true)
            {
                Debug.Log("sucess anywa");
                CraftRecipe(currentRecipe, 1);
                successAnyway = false;
                return;
            }
            if (roll > passThreshold)
            {
                Debug.Log("Crafting recipe");
                successes += 1;
            }
            else
            {
                Debug.Log("Crafting burn");
                burnt += 1;
            }
        }
        CraftRecipe(currentRecipe, successes);
        BurnFood(burnt);
    }

    private void BurnFood(int burnAmount)
    {
        GameObject player = Singleplayer.GetPlayer();

        for (int i = 0; i < burnAmount; i++)
        {
            // Adds one of the recipe's failed item for each burnt roll.
            player.GetComponent<Inventory>().AddItemByGameObject(currentRecipe.failed);
        }
    }
}
