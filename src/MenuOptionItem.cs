using UnityEngine;

/// <summary>
/// One entry of a right-click or inventory menu: the object it acts on, its action, the two
/// coloured texts shown ("action" "item") and the order it sorts by.
/// </summary>
public class MenuOptionItem
{
    public GameObject gameObj;
    public Action menuAction;
    public MenuOptionText menuStringAction;
    public MenuOptionText menuStringItem;
    public int menuOrder;

    public MenuOptionItem(GameObject gameObj, Action menuAction, MenuOptionText menuStringAction, MenuOptionText menuStringItem, int menuOrder)
    {
        this.gameObj = gameObj;
        this.menuAction = menuAction;
        this.menuStringAction = menuStringAction;
        this.menuStringItem = menuStringItem;
        this.menuOrder = menuOrder;
    }

    public class MenuOptionText
    {
        public string text;
        public Color color;

        public MenuOptionText(string text, Color color)
        {
            this.text = text;
            this.color = color;
        }
    }
}
