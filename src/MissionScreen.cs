/*
 * Holds the layout and selection state of a mission selection screen that offers an easy and a
 * hard mission, with its textures, margins, cached positions and rectangles, and links to the
 * loadout and equip screens.
 */
using UnityEngine;

public class MissionScreen : GuiScreen
{
	public bool inputActive = true;
	
	//Margins
	private const int titleAreaHeight = 12;
	private const int checklistAreaHeight = 12;
	private const int buttonRowHeight = 20;
	
	private const int verticalMarginLeft = 15;
	private const int verticalMarginRight = 15;
	private const int horizontalMargin = 6; 
	private const int missionMargins = 4;
	private const int BGoffsetHor = 3;
	
	private const int CheckBoxAmount = 7;
	private const int ButtonSpacing = 24;
	
	
	//textures
	public UITexture background;
	public UITexture exitButton;
	public UITexture genericButton;
	public UITexture checkBox;
	public UITexture check;
	
	//positions
	private Vector2 backgroundPos;
	private Vector2 exitButtonPos;
	private Vector2 backButtonPos;
	private Vector2 inventoryButtonPos;
	private Vector2 startButtonPos;
	
	//selection
	private int activeElement;
    /// <summary>
    /// Static, so the selected flag and the difficulty are shared by every MissionScreen instance
    /// and outlive any one of them; both start false.
    /// </summary>
    private static bool missionSelected = false;
    private static bool missionIsHard = false;
	private int recurringdays;
	
	//areas
	private Rect missionArea;
    private Rect easyMissionArea;
    private Rect hardMissionArea;
	private Rect checklistArea;
	private Rect buttonArea;
	private Rect titleArea;
	
	//areas selection
	private Rect SelectorArea;
	private Rect ExitSelectionArea;
	
    private Mission easyMission;
    private Mission hardMission;

	
	//screens
	public MissionLoadoutScreen Loadout;
	public EquipScreen2 equipScreen;
    private Missions mission;
	
	
	//Missions
    private Mission currentMission;
}
