/*
 * Makes a scene object something the player can interact with: it holds a list of actions, shows
 * its title as hover text and its description in chat when inspected. Awake attaches a Craftable
 * component. Start adds the Inspect action and makes sure the object has a trigger collider. Other
 * code reads the list to pick the top-priority action.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Interactable : MonoBehaviour
{
    public int ID;

    [HideInInspector]
    public string hoverText;
    public string title = "No name";
    public string description = "Nothing interesting";

    public bool bigIcon;
    public bool canExamine = true;
    public bool combineable = true;

    public string requiredQuestTaskNameCompleted;

    public float interactRadius;

    public List<Action> actions = new List<Action>();
    void AddExamineOption()
    {
        // Inspect has priority 3 and is marked direct.
        Action examine = new Action("Inspect", Examine, 3);
        examine.SetDirect(true);
        actions.Add(examine);
    }

    void Awake()
    {
        gameObject.AddComponent<Craftable>();

    }

    private void Start()
    {
        if (canExamine)
            AddExamineOption();

        hoverText = title;

            // If none of these three collider types is present, a BoxCollider2D is added, so the
            // next line finds a collider to make a trigger.
            if (GetComponent<PolygonCollider2D>() == null && GetComponent<CircleCollider2D>() == null && GetComponent<BoxCollider2D>() == null) {
                gameObject.AddComponent<BoxCollider2D>();//if no collider exists, add one
            }

        GetComponent<Collider2D>().isTrigger = true;
          
        if (GetComponent<Ground>() == null && PerspectiveManager.newPerspective)
            this.transform.Rotate(-25, 0, 0);
    }
    public void SetMiniMapIcon(Sprite newIcon)
    {
        GameObject miniMapIcon = new GameObject();
        SpriteRenderer icon = miniMapIcon.AddComponent<SpriteRenderer>();

        icon.sprite = newIcon;

        miniMapIcon.layer = LayerMask.NameToLayer("Minimap");

        icon.sortingLayerName = "Minimap";
        icon.sortingOrder = 55;

        // Scale divides by the sprite's width so the icon spans 3 or 1.6 world units; a 0.5-wide
        // sprite gets scale 6 or 3.2.
        float size = icon.sprite.bounds.size.x;

        if (bigIcon)
            miniMapIcon.transform.localScale = new Vector3(3/ size, 3/size, 1);
        else
            miniMapIcon.transform.localScale = new Vector3(1.6f/ size, 1.6f / size, 1);

        miniMapIcon.transform.SetParent(this.transform);
        miniMapIcon.transform.localPosition = new Vector2(0,0);
    }

    void Cancel(GameObject player)
    {

    }

    public void Examine(Actor actionTaker)
    {
        Chat.StaticNewLocalTextIcon(description, Chat.ChatType.Inspect);
    }



    public Action GetHighestPriorityAction()
    {
        int priority = -1000;
        Action toReturn = null;
        foreach (Action action in actions) {
            // Strict comparison means ties keep the earliest action, and any priority at or below
            // -1000 is never chosen. An empty list returns null.
            if(action.priority > priority) {
                toReturn = action;
                priority = action.priority;
            }
        }
        return toReturn;
    }
}
