/*
 * Turns mouse and keyboard input on the player object into movement, interaction and a right-click
 * options menu drawn with immediate-mode GUI. Update runs every frame: number keys 1 to 4 trigger
 * the first four inventory slots, WASD and arrow keys step the feet half a unit, a left click or a
 * held Fire1 press sends the cursor's world point to the Actor, and a right click raycasts under
 * the cursor to fill rightClickMenuItems. OnGUI then sizes, places and draws that menu, and hides
 * it when the pointer leaves it or an option is pressed. A coroutine that restarts itself
 * refreshes the hover label every 0.1 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerInput : MonoBehaviour
{	
	/// <summary>
	/// Prefab that Splash instantiates at a point and tints to mark where an option was carried
	/// out.
	/// </summary>
	public GameObject splash;
	public Texture2D normalCursor;
	public Texture2D useCursor;
	public Texture2D inspectCursor;
	public Texture2D attackCursor;
	
	public delegate void ClickAction(Vector2 pos);
	/// <summary>
	/// Raised by Splash with the world position, before the marker is spawned.
	/// </summary>
	public static event ClickAction OnClicked;
	public delegate void RightClickAction();
	/// <summary>
	/// Raised at the start of every right click, before the pointer-over-UI check.
	/// </summary>
	public static event RightClickAction OnRightClicked;

	/// <summary>
	/// When true, HandleHoverText keeps the current hover label while the pointer is over UI
	/// instead of clearing it.
	/// </summary>
	public bool hoveringOverItem;
	/// <summary>
	/// OnGUI sets this on every pass while the menu is shown. frameDelay clears it at the end of
	/// the frame in which the menu closes, so the world-click and hold paths stay blocked the whole
	/// time the menu is open.
	/// </summary>
	public bool ignoreLeftClick;
	
	public bool showMouseMenu;
	/// <summary>
	/// When true, BuildNewOptionsPanel treats rightClickMouseClick as a screen position instead of
	/// a world point.
	/// </summary>
	public bool showMenuOnUISpace;
	
	/// <summary>
	/// Limits world left clicks to one per 0.1 seconds, with ResetCanClick restoring it.
	/// </summary>
	private bool canClick;
	
	private Vector2 mousePos;

	private Actor player;
	private EarthMovement movement;
	
	/// <summary>
	/// World point of the last right click. It anchors the menu, is the move target for Walkable
	/// options and is where Splash marks a chosen option.
	/// </summary>
	public Vector2 rightClickMouseClick;
	
	/// <summary>
	/// Kept sorted by descending menuOrder, because every add re-sorts the list.
	/// </summary>
	public List<MenuOptionItem> rightClickMenuItems;

	/// <summary>
	/// Stored in GUI coordinates, where y runs down from the top. It is built once per menu and
	/// used both to draw the box and to test whether the mouse has left it.
	/// </summary>
	private Rect optionsRectangle;
	private Vector2 optionMenuPosition;
	/// <summary>
	/// Set by a right click so the next OnGUI pass computes the panel position once and then keeps
	/// it fixed.
	/// </summary>
	public bool buildNewOptionsPanel;

	[Range(0,10)]
	public int buttonSpaceMultiplier = 1;
	/// <summary>
	/// Vertical gap between the panel's top and its first button.
	/// </summary>
	[Range(0,100)]
	public int firstButtonSpace = 20;
	[Range(0,100)]
	public int optionsHeight = 20;

	/// <summary>
	/// Panel height is item count × this plus optionsPanelStartHeight. For example, 3 items with
	/// both set to 20 give 80 px.
	/// </summary>
	[Range(0,100)]
	public int optionsPanelHeightMultiplier = 20;
	[Range(0,100)]
	public int optionsPanelStartHeight = 20;
	
	private bool drawOptionsPanel = true;
	
	/// <summary>
	/// Height of each button row. It is also the per-item height used when clamping the menu's
	/// position.
	/// </summary>
	private int menuItemHeight = 20;
	/// <summary>
	/// Minimum y margin that CorrectRectangleOnWorld keeps for boxes drawn over the world.
	/// </summary>
	private int bottomOfScreen = 15;

	private GameObject inventoryPanel;
	private GameObject	chatPanel;
	private Canvas 		canvas;

	private Inventory playerInv;

	public int TEMP_MUTLIPLIER;
	public int TEMP_MUTLIPLIER_2;
	
	/// <summary>
	/// Rich-text hover label. An empty string means no hover box is drawn.
	/// </summary>
	public string alternativeHoverText;
	private GUIContent optionsGUIContent;
	
	public GUISkin customSkin;
	
	private GUIStyle menuButtonStyle;
	
	public Texture2D hoverBackground;
	
	/// <summary>
	/// Visible character count of the hover label without its color tags, used to widen the hover
	/// box.
	/// </summary>
	public int trueHoverLength;

	void Start()
	{
		optionsGUIContent = new GUIContent("Options","Options");
		canClick = true;
		ignoreLeftClick = false;
		
		// The Actor, EarthMovement and Inventory are expected on this same object. Start also
		// needs a scene object named Canvas that has an Inventory Panel child.
		player = GetComponent<Actor>();
		movement = GetComponent<EarthMovement>();
		playerInv = GetComponent<Inventory>();
		
		rightClickMenuItems = new List<MenuOptionItem>();
		menuButtonStyle = new GUIStyle();
		// Rich text lets the <color> tags built for each option render as colors.
		menuButtonStyle.richText = true;

		menuButtonStyle.hover.background = hoverBackground;

		inventoryPanel = GameObject.Find("Canvas").transform.Find ("Inventory Panel").gameObject;
		canvas = GameObject.Find ("Canvas").GetComponent<Canvas>();

		// Started only once, because each pass of HandleHoverText starts the next pass itself.
		StartCoroutine(HandleHoverText());
	}
	
	void Update()
	{
		// IsPointerOnWorld reads EventSystem.current, so every input path waits until one exists.
		if (EventSystem.current == null)
			return;

		HandlePlayerKeyPress();

		if(Input.GetMouseButtonDown(1))
			HandleRightMouseClick();
		if(Input.GetMouseButtonDown(0) && !ignoreLeftClick)
			HandleLeftMouseClick();

		if(Input.GetButton("Fire1") && !ignoreLeftClick)
			HandleLeftMouseClickDown();

		// Releasing the button resets the hold counter even while ignoreLeftClick is set, so the
		// next hold starts from zero.
		if(Input.GetMouseButtonUp(0))
		{
			HandleLeftMouseUp();
		}

		CleanUpMenu();
	}

	private void HandleLeftMouseUp()
	{
		holdLength = 0;
	}

	//dragging
	private void HandleLeftMouseClickDown()
	{
		if (!IsPointerOnWorld())
			return;

		if (ItemSlot.itemBeingDragged != null)
			return;

		// holdLength counts frames. From the tenth counted frame on, every frame re-sends the
		// cursor's world point, so a held button keeps steering the player. Hovering UI or
		// dragging an item pauses the count without resetting it.
		holdLength ++;

		if (holdLength < 10)
			return;

		showMouseMenu = false;
		showMenuOnUISpace = false;
		
		if(PerspectiveManager.newPerspective)
		{
			Vector3 screenPoint = Input.mousePosition;
			// When PerspectiveManager.newPerspective is set, the near clip plane is used as the
			// point's depth before conversion. The other branch converts with depth 0.
			screenPoint.z = Camera.main.nearClipPlane;
			mousePos = Camera.main.ScreenToWorldPoint(screenPoint);
		}
		else
		{
			mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
		
		
		player.DefaultInteractionOnPosition(mousePos);
	}

	void CleanUpMenu()
	{
		if (!showMouseMenu)
			return;

		//for some reason some of the menu items where getting destroyed (null?) enough to crash the program
		for (int i = 0; i < rightClickMenuItems.Count; i ++)
		{
			if (rightClickMenuItems[i].gameObj == null)
			{
				// i steps back so the entry that moves into this place is checked too.
				rightClickMenuItems.RemoveAt(i--);
			}
		}
	}

	void OnGUI()
	{
		if(EventSystem.current == null)
			return;
		
		// The hover box is drawn before the menu check, but DrawHoverBox returns at once while the
		// menu is shown.
		if(!alternativeHoverText.Equals(string.Empty))
			DrawHoverBox();

		if(!showMouseMenu) return;

		GUI.skin = customSkin;

		ignoreLeftClick = true;

		int longestLength = GetLongestOptionInOptions ();

		
		// Width estimate of 7 px per character plus 15 px padding. For example, "Inspect" (7) +
		// "Barrel" (6) = 13 gives 106 px, and the null-text fallback of 15 gives 120 px.
		longestLength = longestLength * 7 + 15;

		if(buildNewOptionsPanel)
			BuildNewOptionsPanel(longestLength);

		if(drawOptionsPanel)
			DrawOptionsPanel(longestLength);

		// The menu closes as soon as the pointer moves outside its rectangle.
		if(MouseIsOutOfMenuOptions())
			HideMenu();
	}

	void DrawHoverBox()
	{
		if (showMouseMenu)
			return;

		int boxWidth 	= 100;
		int boxHeight 	= 25;
		// The test uses the tagged label's length, while the width uses trueHoverLength. For
		// example, a true length of 24 gives 100 + 14 × 5 = 170 px.
		if (alternativeHoverText.Length > 10)
			boxWidth 	= 100 + ((trueHoverLength - 10) * 5);
		
	    float mousePosX 		= Input.mousePosition.x ;
	    // Input.mousePosition.y counts up from the bottom and GUI y counts down from the top, so y
	    // is flipped using the camera's pixel height.
	    float mousePosY 		= Camera.main.pixelHeight - Input.mousePosition.y ;
		Vector2 boxPosition 	= Vector2.zero;
		
		
		// Over UI, the box is kept inside the screen. Over the world, it is kept left of the
		// inventory panel.
		if (!IsPointerOnWorld())
		{
			boxPosition			 = CorrectRectangleOnCanvas (new Vector2(mousePosX,mousePosY), boxWidth, boxHeight);
		}
		else
		{
			boxPosition 		 = CorrectRectangleOnWorld (new Vector2(mousePosX,mousePosY), boxWidth, boxHeight);
		}
			
		GUI.Box(new Rect(boxPosition.x, boxPosition.y, boxWidth, boxHeight), alternativeHoverText);
	}

	bool MouseIsOutOfMenuOptions()
	{
		Vector2 mousePosition = Input.mousePosition;

		float menuWidthUpper 	= optionsRectangle.xMax;
		float menuWidthLower 	= optionsRectangle.xMin;

		// Allows 5 px of slack past the left edge only, matching the -5 x offset applied to the
		// panel.
		if (mousePosition.x > menuWidthUpper || mousePosition.x < menuWidthLower  - 5)
		    return true;

		// The stored rectangle is in top-down GUI space, so its y bounds are flipped into
		// bottom-up mouse space before comparing.
		float menuHeightUpper 	= Camera.main.pixelHeight - optionsRectangle.yMin;
		float menuHeightLower 	= Camera.main.pixelHeight - optionsRectangle.yMax;
		
		if (mousePosition.y > menuHeightUpper|| mousePosition.y < menuHeightLower)
		    return true;
		
		return false;
	}

	void DrawOptionsPanel(int optionsRectangleWidth)
	{
		GUI.Box(optionsRectangle, optionsGUIContent);
		
		int currentMenuItemHeight = 0;
		
		for(int itemIndex = 0; itemIndex < rightClickMenuItems.Count; ++itemIndex)
		{
			MenuOptionItem menuItem = rightClickMenuItems[itemIndex];
			
			
			
			float x = optionMenuPosition.x - 5;
			// Rows are stacked menuItemHeight apart, starting firstButtonSpace below the panel
			// top. The -5 offsets match those in BuildNewOptionsPanel so the buttons line up with
			// the box.
			float y = Camera.main.pixelHeight  - optionMenuPosition.y - 5 + currentMenuItemHeight + firstButtonSpace;
			
			
			Rect buttonRectangle = new Rect (x,y,optionsRectangleWidth,menuItemHeight);
			
			string actionColorTag = ConvertColorToHtml(menuItem.menuStringAction.color);
			string itemColorTag = ConvertColorToHtml(menuItem.menuStringItem.color);
			
			string actionText		= actionColorTag + menuItem.menuStringAction.text + "</color>";
			string itemText		= itemColorTag + menuItem.menuStringItem.text + "</color>";
			
			string finalText = actionText + " " + itemText;
			
			// GUI.Button is true in the pass where the click lands. PressOption then clears the
			// list through HideMenu, and because the loop rereads Count, no further rows are
			// drawn.
			if(GUI.Button(buttonRectangle, " " + finalText, menuButtonStyle))
			{	
				PressOption(menuItem);
			}
			
			currentMenuItemHeight += menuItemHeight;
		}
	}

	void PressOption(MenuOptionItem menuItem)
	{
		// Options are dispatched in this order: a Walkable target walks to the click point, an
		// action named Cancel clears the used item, and anything else marks the point red and asks
		// the Actor to interact.
		if (menuItem.gameObj.tag == "Walkable" )
		{
			MenuMove();
		}
		else if (menuItem.menuAction.GetName().Equals ("Cancel"))
		{
			Cancel(player);
		}
		else
		{
			Splash(Color.red, rightClickMouseClick);
			player.AttemptInteract(menuItem.gameObj.transform, menuItem.menuAction);
		}


		HideMenu();
	}

	public string ConvertColorToHtml(Color color)
	{
		// Only exact white, yellow and red have their own tags, and every other color falls back
		// to black. Only the opening tag is returned, so callers append "</color>".
		if (color == Color.white)
		{
			return "<color=white>";
		}
		else if (color == Color.yellow)
		{
			return "<color=yellow>";
		}
		else if (color == Color.red)
		{
			return "<color=red>";
		}



		return "<color=black>";
	}

	void BuildNewOptionsPanel(int optionsRectangleWidth)
	{
		Vector2 tempMousePosition;
		if (!showMenuOnUISpace)
			tempMousePosition = Camera.main.WorldToScreenPoint(rightClickMouseClick);
		else
			tempMousePosition = rightClickMouseClick;


		// The pointer check is done at GUI time, so it reflects where the mouse is when the panel
		// is built.
		if (IsPointerOnWorld())
			optionMenuPosition = CorrectOptionPositionOnWorld(tempMousePosition, optionsRectangleWidth);
		else
			optionMenuPosition = CorrectOptionPositionOnCanvas (tempMousePosition, optionsRectangleWidth);


		// Uses the same y flip and -5 offsets as DrawOptionsPanel, with the height taken from
		// optionsPanelHeightMultiplier and optionsPanelStartHeight.
		optionsRectangle 	 	= new Rect(optionMenuPosition.x - 5, Camera.main.pixelHeight - optionMenuPosition.y - 5, optionsRectangleWidth, rightClickMenuItems.Count * optionsPanelHeightMultiplier + optionsPanelStartHeight);
		buildNewOptionsPanel = false;
	}

	Vector2 CorrectRectangleOnCanvas(Vector2 screenPoint, int boxWidth, int boxHeight)
	{
		Vector2 correctedPosition;
		
		
		// Shifts the box left so its right side ends at the screen edge, and raises y so that y -
		// height stays at least 12. For example, with a screen width of 800, x 750 and width 120
		// give x 680, and y 30 with height 60 gives y 72.
		if (screenPoint.x + boxWidth	 	> Screen.width)
			correctedPosition.x = Screen.width - boxWidth;
		else
			correctedPosition.x = screenPoint.x;
		
		
		if (screenPoint.y - boxHeight		 		< 12)
			correctedPosition.y  = 12 + boxHeight;
		else
			correctedPosition.y = screenPoint.y;
		
		return correctedPosition;
	}

	Vector2 CorrectOptionPositionOnCanvas(Vector2 screenPoint, int optionsRectangleWidth)
	{		
		// Clamping height is menuItemHeight per item, so 3 items give 60 px. This can differ from
		// the drawn panel height.
		int boxHeight = menuItemHeight * rightClickMenuItems.Count;
			
		return CorrectRectangleOnCanvas (screenPoint, optionsRectangleWidth, boxHeight);
	}

	Vector2 CorrectRectangleOnWorld(Vector2 screenPoint, int boxWidth, int boxHeight)
	{
		Vector2 correctedPosition;
		
		// Left edge of the inventory panel in screen pixels: its x position minus half its width
		// scaled by the canvas scale factor, then moved 3 px right.
		float inventoryPanelPosX = inventoryPanel.transform.position.x - (inventoryPanel.GetComponent<RectTransform>().rect.width  * canvas.scaleFactor/2);
		
		inventoryPanelPosX 		+= 3;

		// A box that would cross that edge is moved so that its right side sits on it.
		if (screenPoint.x + boxWidth	 	> inventoryPanelPosX)
			correctedPosition.x = inventoryPanelPosX - boxWidth;
		else
			correctedPosition.x = screenPoint.x;
		
		if (screenPoint.y - boxHeight		 		< bottomOfScreen)
			correctedPosition.y  = bottomOfScreen + boxHeight;
		else
			correctedPosition.y = screenPoint.y;
		
		return correctedPosition;
	}

	Vector2 CorrectOptionPositionOnWorld(Vector2 screenPoint, int optionsRectangleWidth)
	{
		int boxHeight = menuItemHeight * rightClickMenuItems.Count;

		return CorrectRectangleOnWorld (screenPoint, optionsRectangleWidth, boxHeight);
	}
	
	int GetLongestOptionInOptions()
	{
		int optionLength;
		int longestString = 0;
		
		foreach(MenuOptionItem menuItem in rightClickMenuItems)
		{
			// Any entry with null action or item text makes the whole menu use 15 characters as its
			// longest length.
			if (menuItem.menuStringAction.text == null || menuItem.menuStringItem.text == null)
				return 15;

			// The length is the action text plus the item text. An empty list returns 0.
			optionLength = menuItem.menuStringAction.text.Length + menuItem.menuStringItem.text.Length;
			if(optionLength > longestString)
			{
				longestString = optionLength;
			}
			
		}
		
		return longestString;
	}
	
	void HideMenu()
	{
		// ignoreLeftClick stays set until the end of this frame, because OnGUI only stops
		// re-setting it once showMouseMenu is false.
		StartCoroutine (frameDelay());
		showMouseMenu = false;
		showMenuOnUISpace = false;
		rightClickMenuItems.Clear ();
	}

	IEnumerator frameDelay()
	{
		yield return new WaitForEndOfFrame ();

		ignoreLeftClick = false;
	}


	bool IsPointerOnWorld()
	{
		// -1 is the EventSystem pointer id for the left mouse button.
		return !EventSystem.current.IsPointerOverGameObject(-1);
	}


	void HandleLeftMouseClick()
	{
		if (!IsPointerOnWorld())
			return;
		
		// A world click closes any open menu, even during the click cooldown. Clicks over UI leave
		// the menu alone.
		showMouseMenu = false;
		showMenuOnUISpace = false;
		
		if(canClick == false)
			return;

		canClick = false;
		StartCoroutine(ResetCanClick());

		if(PerspectiveManager.newPerspective)
		{
			Vector3 screenPoint = Input.mousePosition;
			screenPoint.z = Camera.main.nearClipPlane;
			mousePos = Camera.main.ScreenToWorldPoint(screenPoint);
		}
		else
		{
			mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}

		player.DefaultInteractionOnPosition(mousePos);
	}

	private void HandlePlayerKeyPress()
	{
		// Number keys act on release and map 1 to 4 onto slots 0 to 3.
		if (Input.GetKeyUp (KeyCode.Alpha1))
		{
			playerInv.slotPanelScript.slots [0].GetComponent<ItemSlot> ().MenuAction (player, true);
		}

		if (Input.GetKeyUp (KeyCode.Alpha2))
		{
			playerInv.slotPanelScript.slots [1].GetComponent<ItemSlot> ().MenuAction (player, true);
		}

		if (Input.GetKeyUp (KeyCode.Alpha3))
		{
			playerInv.slotPanelScript.slots [2].GetComponent<ItemSlot> ().MenuAction (player, true);
		}

		if (Input.GetKeyUp (KeyCode.Alpha4))
		{
			playerInv.slotPanelScript.slots [3].GetComponent<ItemSlot> ().MenuAction (player, true);
		}

		bool upKeyPress = (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow));
		bool rightKeyPress = (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow));
		bool downKeyPress = (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow));
		bool leftKeyPress = (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow));

		if(upKeyPress)
		{
			Move (0,1);
		}

		if(leftKeyPress)
		{
			Move (-1,0);
		}

		if(downKeyPress)
		{
			Move (0,-1);
		}

		if(rightKeyPress)
		{
			Move (1,0);
		}

		// Each held direction calls Move on its own, and diagonals add a combined call. Holding W
		// and D therefore calls Move with (0,1), (1,0) and (1,1) in the same frame.
		if(rightKeyPress && upKeyPress)
		{
			Move (1,1);
		}

		if(rightKeyPress && downKeyPress)
		{
			Move (1,-1);
		}

		if(leftKeyPress && upKeyPress)
		{
			Move (-1,1);
		}

		if(leftKeyPress && downKeyPress)
		{
			Move (-1, -1);
		}
	}

	private void Move(int x, int y)
	{
		if(player.targetInteractable != null)
		{
			// Moving by key drops any pending interaction target before the move.
			player.ResetTargetInteractable();
		}

		// The target is half a unit from the feet per axis. For example, feet at (2,3) with (1,-1)
		// give (2.5,2.5).
		movement.AttemptMove(new Vector2(movement.feet.position.x + (x*0.5f), movement.feet.position.y + (y*0.5f)));
	}
	
	private IEnumerator ResetCanClick()
	{
		yield return new WaitForSeconds(0.1f);
		canClick = true;
	}

	private void MenuMove()
	{
		Splash(Color.yellow, rightClickMouseClick);
		movement.AttemptMove (rightClickMouseClick);	
	}

	void HandleRightMouseClick()
	{
		// The event fires and the list is cleared even when the click is over UI, but the menu is
		// only opened for world clicks.
		if(OnRightClicked != null)
			OnRightClicked();

		rightClickMenuItems.Clear();

		if (!IsPointerOnWorld())
			return;

		showMenuOnUISpace = false;

		// The menu anchor is converted with depth 0 whatever the perspective setting.
		mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		rightClickMouseClick.x = mousePos.x;
		rightClickMouseClick.y = mousePos.y;


		buildNewOptionsPanel = true;
		showMouseMenu = true;
		// Cancel is added first with priority -2, so the descending sort puts it after every entry
		// with a higher menuOrder.
		AddCancelAction();

		List<GameObject> interactables = new List<GameObject>();
		Vector2 mousePos2D = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
		
		// A zero direction makes RaycastAll return the colliders that overlap the point.
		RaycastHit2D[] hits = Physics2D.RaycastAll(mousePos2D, Vector2.zero);
		bool hit_walkable = false;
		
		foreach(RaycastHit2D hit in hits)
		{
			if(hit.transform.tag == "Interactable")
			{
				interactables.Add(hit.transform.gameObject);
			}
			if(hit.transform.tag == "Walkable")
			{
				// Only the first Walkable hit is kept, so stacked ground colliders yield a single
				// walk entry. Every collected object, Walkable ones included, is read through its
				// Interactable component below.
				if(!hit_walkable) 
				{
					interactables.Add(hit.transform.gameObject);
				}
				hit_walkable = true;
			}
		}
		
		List<string> inspectTitles = new List<string>();
		
		foreach(GameObject obj in interactables)
		{
			Interactable localInteract = obj.GetComponent<Interactable>();
			
			// While an item is in use, a combineable target gets only the combine entry in place
			// of its own actions.
			if (player.IsUsingItem() && localInteract.combineable)
			{
				AddCombiningActionToClickMenu(player.GetUsingItem(), obj);
			}
			else
			{
				foreach(Action action in localInteract.actions)
				{
					string itemName = string.Empty;
					
					if(action.showInteractingName)
						itemName = localInteract.title;
					
					if(action.GetName() == "Inspect")
					{
						// Inspect is added once per distinct title, for the first object hit with
						// that title. Every other action is added for each object.
						bool shouldAddToMenu = true;
						foreach(string inspectTitle in inspectTitles)
						{
							if (inspectTitle == localInteract.title)
							{
								shouldAddToMenu = false;
								break;
							}
						}
						
						if (shouldAddToMenu)
						{
							inspectTitles.Add(localInteract.title);
							AddToRightClickMenu(MakeMenuItem(obj, action, action.GetName(), itemName, Color.white, Color.yellow));
						}
					}
					else
					{
						AddToRightClickMenu(MakeMenuItem(obj, action, action.GetName(), itemName, Color.white, Color.yellow));
					}
				}
			}
		}
	}

	void AddCombiningActionToClickMenu(int usingItemID, GameObject interactGameObject)
	{
		Interactable localInteract = interactGameObject.GetComponent<Interactable>();
		Craftable localInteractCraft = interactGameObject.GetComponent<Craftable>();

		string usingItemName = ItemManager.GetItemNameByID(usingItemID);

		Item usingItem = ItemManager.GetItemByID(usingItemID);
		// The action is built on the spot. It calls Craft on the target's Craftable component,
		// which must exist, with priority 15 and the used item's reach.
		Action specialCombineAction = new Action(string.Empty, localInteractCraft.Craft, 15, usingItem.useReach);

		// The action text reads as the used item's name followed by "->", and the item text is the
		// target's title, both in yellow.
		AddToRightClickMenu(MakeMenuItem(interactGameObject, specialCombineAction, usingItemName + " ->", localInteract.title, Color.yellow, Color.yellow));
	}

	public MenuOptionItem CreateCancelMenuItem()
	{
		// Its target is the player's own object, and it runs Cancel, which clears the used item.
		Action cancelAction = new Action ("Cancel", this.Cancel, -2);
		cancelAction.SetDirect (true);
		cancelAction.showInteractingName = false;

		return MakeMenuItem(this.gameObject, cancelAction, cancelAction.GetName(), string.Empty, Color.white, Color.white);
	}

	public void AddCancelAction()
	{
		AddToRightClickMenu (CreateCancelMenuItem ());
	}

	public void AddToRightClickMenu(MenuOptionItem menuItem)
	{
		rightClickMenuItems.Add(menuItem);
		// Re-sorting after every add keeps the list in priority order. List.Sort is not stable, so
		// entries with equal priority may not keep the order they were added in.
		rightClickMenuItems.Sort(menuItemComparer);
	}

	public MenuOptionItem MakeMenuItem(GameObject interactGameObject, Action currentAction, string actionText, string itemText, Color actionColor, Color itemColor)
	{
		MenuOptionItem.MenuOptionText actionOption = new MenuOptionItem.MenuOptionText(actionText, actionColor);
		MenuOptionItem.MenuOptionText itemOption = new MenuOptionItem.MenuOptionText(itemText, itemColor);
		// menuOrder is taken from the action's priority.
		return new MenuOptionItem(interactGameObject, currentAction, actionOption, itemOption, currentAction.priority);
	}

	
	void Cancel(Actor actionTaker)
	{
		actionTaker.ResetUsingItem();
	}

	public int menuItemComparer(MenuOptionItem x, MenuOptionItem y)
	{
		// Higher menuOrder sorts first. For example, priorities 19, 0 and -2 are listed as 19, 0,
		// and then Cancel.
		if (x.menuOrder < y.menuOrder)
		{
			return 1;
		}
		else if (x.menuOrder > y.menuOrder)
		{
			return -1;
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// A float, but it only ever counts whole frames.
	/// </summary>
	private float holdLength;

	IEnumerator HandleHoverText()
	{
		yield return new WaitForSeconds(0.1f);

		// The next pass is started before this one does any work, so the yield break lines below
		// end only this pass and the 0.1-second refresh keeps running.
		StartCoroutine(HandleHoverText());

		bool lengthLocked = false;

		if (EventSystem.current == null)
				yield break;

		if (!IsPointerOnWorld())
		{
			// Over UI, the label is cleared unless an item is being hovered.
			if (!hoveringOverItem)
				alternativeHoverText = string.Empty;
			yield break;
		}

		string hoverAction = string.Empty;
		
		RaycastHit2D[]	hits 		= Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
		string 			hoverText 	= string.Empty;
		// Hits are read in RaycastAll order, starting from priority -10. Any object's name shows
		// while the priority is 0 or less. Walkable raises it to 1 and NO-PLAYER to 1.5, and both
		// blank the label. An Interactable replaces the label only if its top action priority is
		// strictly higher; for example, after a Walkable hit it needs more than 1.
		float 			hoverPriority 	= -10;
		
		foreach(RaycastHit2D hit in hits)
		{
			Transform hitTransform = hit.transform;

			if(hoverPriority <= 0)
			{
				hoverText = hitTransform.name;
				alternativeHoverText = hitTransform.name;
			}
			
			if(hitTransform.tag == "Walkable" && hoverPriority < 1)
			{
				hoverText = string.Empty;
				alternativeHoverText = string.Empty;
				hoverPriority = 1;
			}
			
			if(hitTransform.tag == "NO-PLAYER" && hoverPriority < 1.5f)
			{
				hoverText = string.Empty;
				alternativeHoverText = string.Empty;
				hoverPriority = 1.5f;
			}
			
			if(hitTransform.tag == "Interactable")
			{
				string itemName = string.Empty;
				Interactable localInteract = hitTransform.GetComponent<Interactable>();
				
				
				bool using_specific_item = false;
				
				if(player.IsUsingItem())
				{
					itemName = ItemManager.GetItemByID(player.GetUsingItem()).itemName + " -> ";
					using_specific_item = true;
				}
				
				if(hoverPriority < localInteract.GetHighestPriorityAction().priority)
				{
					itemName += localInteract.hoverText;
					
					hoverPriority = localInteract.GetHighestPriorityAction().priority;

					if (using_specific_item)
					{
						// While an item is in use, the action word is left out, giving "ItemName
						// -> hoverText".
						hoverAction = string.Empty;
					}
					else
					{
						hoverAction = localInteract.GetHighestPriorityAction().GetName();
					}

					string hoverTextStart = ConvertColorToHtml(Color.white);

					string hoverItemNameStart = ConvertColorToHtml (Color.yellow);

					hoverText = hoverTextStart + hoverAction + "</color> " + hoverItemNameStart + itemName + "</color>";

					string fullHoverText = hoverAction + itemName;

					// Counts the visible text without tags. For example, "Open" + "Chest" gives 9,
					// and lengthLocked stops this from being overwritten by the tagged length
					// below.
					trueHoverLength = fullHoverText.Length;
					lengthLocked = true;
				}
			}
		}

		if(!lengthLocked)
			trueHoverLength = hoverText.Length;
		
		alternativeHoverText = hoverText;
	}

	public void Splash(Color color, Vector2 pos)
	{
		// Listeners get the position first, then a marker is spawned there tinted with color. The
		// splash prefab needs a SpriteRenderer.
		if(OnClicked != null)
			OnClicked(pos);

		GameObject splashClone = Instantiate(splash);
		splashClone.transform.position = pos;
		splashClone.GetComponent<SpriteRenderer>().color = color;
	}
}
