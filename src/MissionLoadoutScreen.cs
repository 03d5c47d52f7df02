/*
 * Declares the state of a mission loadout screen: fixed margins and row heights for its title,
 * checklist, loadout bar, shop and button areas, the textures it draws, cached positions and
 * rectangles, and the current slot and item selection, along with the mission and store it works
 * with.
 */
using UnityEngine;


public class MissionLoadoutScreen : GuiScreen
{
	/// <summary>
	/// Starts true, so the screen accepts input from creation until something clears it.
	/// </summary>
	public bool inputActive = true;
	
	//Margins
	private const int titleAreaHeight = 12;
	private const int checklistAreaHeight = 12;
	private const int buttonRowHeight = 20;
    private const int loadoutRowHeight = 20;
	
	private const int verticalMarginLeft = 15;
	private const int verticalMarginRight = 15;
	private const int horizontalMargin = 6; 
    private const int loadoutMarginsVert = 2;
    private const int loadoutMarginsHor = 4;
    private const int shopMargins = 3;
	private const int BGoffsetHor = 3;
	
	private const int ButtonSpacing = 24;
	private const int CheckBoxAmount = 7;
	
	//textures
	public UITexture background;
	public UITexture exitButton;
	public UITexture genericButton;
    public UITexture goldButton;
    public UITexture diamondButton;
	public UITexture checkBox;
	public UITexture check;
    public UITexture slotHighlight;
    private UITexture itemTexture;
	
	//positions
    private Vector2 diamondPos;
    private Vector2 goldPos;
	private Vector2 backgroundPos;
	private Vector2 exitButtonPos;
	private Vector2 backButtonPos;
	private Vector2 inventoryButtonPos;
	private Vector2 startButtonPos;
	
	//selection
	private int activeElement;
	private int recurringdays;
	
	//areas
	private Rect missionLoadoutArea;
    private Rect loadoutBarArea;
	private Rect checklistArea;
	private Rect buttonArea;
	private Rect titleArea;
    private Rect LeftSlotMarker;
    private Rect RightSlotMarker;
    private Rect shopDisplay;
    private Rect purchaseSection;
    private Rect requirementsSection;
	
	//areas selection
    private Rect loadoutSlot1;
    private Rect loadoutSlot2;
    private Rect loadoutSlot3;
    private bool canSelect1 = false;
    private bool canSelect2 = false;
    private bool canSelect3 = false;
    //UI
    private int currentSlot = 1;
	private Rect ExitSelectionArea;

    /// <summary>
    /// Back-reference to the MissionScreen, whose Loadout field points at this type, so the two
    /// screens can reach each other.
    /// </summary>
    public MissionScreen Selector;
    public EquipScreen2 equipScreen;
	
	
	//Mission
    public Mission currentMission;
	
	//Store
    private Store storeInstance;
	
	
	//Equipoption
	private EquipOptionAsset SelectedItem;
	
	private string RequirementsString;
	private string RequirementsText;
}
