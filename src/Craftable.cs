using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Something an item can be used on: an item (Item derives from this) or any interactable
/// (Interactable adds one). Using item X on it first tries its CombineActions, then the scene's
/// Recipes.
/// </summary>
public class Craftable : MonoBehaviour, ICombineable
{
    public int ID;

    // Filled in code (Fireplace, Well), so each copy keeps its own list.
    [System.NonSerialized]
    public List<CombineAction> combineActions = new List<CombineAction>();

    /// <summary>
    /// A Craftable that an Interactable added has no ID of its own and goes by the Interactable's.
    /// </summary>
    public int GetID()
    {
        if (ID == 0)
        {
            Interactable interactable = GetComponent<Interactable>();
            if (interactable != null)
                return interactable.ID;
        }
        return ID;
    }

    /// <summary>
    /// Uses the actor's selected item on this.
    /// </summary>
    public void Craft(Actor actor)
    {
        Craft(actor, actor.GetUsingItem());
    }

    /// <summary>
    /// Uses item itemID on this. The actor's selected item is cleared either way.
    /// </summary>
    public void Craft(Actor actor, int itemID)
    {
        foreach (CombineAction combineAction in combineActions)
        {
            if (combineAction.id == itemID || combineAction.id == -1)
            {
                combineAction.method(actor, itemID);
                actor.ResetUsingItem();
                return;
            }
        }

        // A recipe needs the actor to have its level; without a recipe it can make, nothing happens.
        Recipe recipe = FindRecipe(itemID);
        Skill skill = recipe != null ? GetRecipeSkill(recipe, actor) : null;
        if (recipe != null && (skill == null || skill.GetLevel() >= recipe.levelRequirement))
            MakeRecipe(recipe, actor, itemID, skill);
        else
            Chat.StaticNewLocalText("Nothing interesting happens.");

        actor.ResetUsingItem();
    }

    /// <summary>
    /// item1_item2 means item_1 used on item_2; here itemID is the one used and this the one used
    /// on.
    /// </summary>
    private Recipe FindRecipe(int usedID)
    {
        int thisID = GetID();
        foreach (Recipe recipe in FindObjectsOfType<Recipe>())
        {
            if (recipe.item_1 == null || recipe.item_2 == null)
                continue;

            int id1 = IDOf(recipe.item_1);
            int id2 = IDOf(recipe.item_2);
            bool oneOnTwo = id1 == usedID && id2 == thisID;
            bool twoOnOne = id2 == usedID && id1 == thisID;

            switch (recipe.recipeDirection)
            {
                case Recipe.craftingDirection.item1_item2:
                    if (oneOnTwo) return recipe;
                    break;
                case Recipe.craftingDirection.item2_item1:
                    if (twoOnOne) return recipe;
                    break;
                default:
                    if (oneOnTwo || twoOnOne) return recipe;
                    break;
            }
        }
        return null;
    }

    private static int IDOf(GameObject thing)
    {
        Craftable craftable = thing.GetComponent<Craftable>();
        if (craftable != null)
            return craftable.GetID();
        Interactable interactable = thing.GetComponent<Interactable>();
        if (interactable != null)
            return interactable.ID;
        return -1;
    }

    /// <summary>
    /// Herblore recipes level Alchemy and magic ones Magic; other categories have no skill.
    /// </summary>
    private static Skill GetRecipeSkill(Recipe recipe, Actor actor)
    {
        Stats stats = actor.GetComponent<Stats>();
        if (stats == null)
            return null;

        switch (recipe.recipeType)
        {
            case Recipe.recipeCategory.herblore:
                return stats.Herblore;
            case Recipe.recipeCategory.magic:
                return stats.Magic;
            default:
                return null;
        }
    }

    private void MakeRecipe(Recipe recipe, Actor actor, int usedID, Skill skill)
    {
        Inventory inventory = actor.GetComponent<Inventory>();
        bool usedIsItem1 = IDOf(recipe.item_1) == usedID && IDOf(recipe.item_2) == GetID();
        bool keepUsed = recipe.recipeResult == Recipe.craftingResult.keep_both
            || (usedIsItem1 ? recipe.recipeResult == Recipe.craftingResult.keep_item1 : recipe.recipeResult == Recipe.craftingResult.keep_item2);
        bool keepThis = recipe.recipeResult == Recipe.craftingResult.keep_both
            || (usedIsItem1 ? recipe.recipeResult == Recipe.craftingResult.keep_item2 : recipe.recipeResult == Recipe.craftingResult.keep_item1);

        if (!keepUsed && inventory != null)
            inventory.RemoveItemByID(usedID);
        if (!keepThis)
        {
            // An item is taken from the inventory; a thing in the world is removed from it.
            if (this is Item)
            {
                if (inventory != null)
                    inventory.RemoveItemByID(GetID());
            }
            else
            {
                Destroy(gameObject);
            }
        }

        if (recipe.result_item != null)
        {
            int quantity = Mathf.Max(1, recipe.result_item_quantity);
            for (int i = 0; i < quantity; i++)
                GiveResult(recipe, recipe.result_item, actor, inventory);
        }
        if (recipe.additionalResultItems != null)
        {
            foreach (GameObject extra in recipe.additionalResultItems)
            {
                if (extra != null)
                    GiveResult(recipe, extra, actor, inventory);
            }
        }

        if (skill != null)
            skill.IncreaseExperience(recipe.expReward);

        LivingAnimation animation = actor.GetComponent<LivingAnimation>();
        if (animation != null)
            animation.CmdCraft();

        if (recipe.questTaskFinished != null)
        {
            recipe.questTaskFinished.GetComponent<QuestTask>().triggered = true;
            FindObjectOfType<QuestManager>().CheckForAdvancementAll();
        }
    }

    private void GiveResult(Recipe recipe, GameObject result, Actor actor, Inventory inventory)
    {
        Living living = actor.GetComponent<Living>();
        switch (recipe.result)
        {
            case Recipe.resultType.addToInventory:
                if (inventory != null)
                    inventory.AddItemByGameObject(result);
                break;
            case Recipe.resultType.dropItem:
                if (living != null)
                    living.SpawnItem(result.GetComponent<Item>().ID);
                else
                    ItemManager.SpawnItem(result.GetComponent<Item>().ID, actor.transform.position);
                break;
            case Recipe.resultType.buildStructure:
                if (living != null)
                    living.BuildStructure(result);
                break;
        }
    }
}
