/*
 * Lays out a horizontal row of equal-width tabs inside a frame, draws them with state-dependent
 * icons and separators, and maps touch positions to tab indexes. SetTabArea must run after tabs is
 * filled and before drawing or hit-testing, because it computes every tab's icon rectangle, touch
 * rectangle and the separator positions. SetActiveTab moves the Active state and notifies the
 * registered callback. Draw stores the tint, then paints the background, separators and tabs in
 * that order.
 */
using UnityEngine;

/**
 * TabController Component
 * - draws background
 * - draws each tabs with icon
 * - target tab highlighted with active icon
 */
[AddComponentMenu ("Scripts/GUI/ScreenComponents/TabController")]
public class TabController : MonoBehaviour 
{
  [System.Serializable]
  public class Tab
  {
    public UITexture        iconNormal      = null;
    public UITexture        iconActive      = null;
    public UITexture        iconDisabled   = null;
    
    [HideInInspector]
    public Rect             DrawArea;
    [HideInInspector]
    public Rect             HitArea;
    
    public TabState         state           = TabState.Normal;
	public float			offset			= 0.0f;
	public float			drawOffsetX		= 0;

    /// <summary>
    /// Prefers the icon for the current state. If that one is missing, it falls back to active,
    /// then normal, then disabled, and returns null when no icon is set.
    /// </summary>
    public UITexture GetActiveImage()
    {
      switch( state )
      {
        case TabState.Active:      if (iconActive   != null) return iconActive; break;
        case TabState.Normal:      if (iconNormal != null) return iconNormal; break;
        case TabState.Disabled:     if (iconDisabled != null) return iconDisabled; break;
      }
      if (iconActive   != null) return iconActive;
      if (iconNormal   != null) return iconNormal;
      if (iconDisabled != null) return iconDisabled;
      return null;      
    }
  }	
  public enum TabState
  {
    Normal,
    Active,
    Disabled
  }
  public delegate void ActiveTabChanged(int tabIndex, Tab tab);
  
  public Tab[] tabs                             = null;
  public UITexture background                   = null;
  public UITexture tabSeparator                 = null;
  
  
  public int ActiveTab                          = 0;
  
  public ActiveTabChanged onActiveTabChanged    = null;
  
  // internal
  Rect tabFrame = new Rect(0,1,2,3);
  Rect[] tabSeparators = null;

  public void SetOnActiveTabChanged(ActiveTabChanged callback)
  {
    this.onActiveTabChanged = callback;
  }
  
  // set the area of tabFrame
  // distribute tabs equaly
  // separators (custom component)
  public void SetTabArea(Rect tabFrame)
  {
    this.tabFrame      = tabFrame;
	float LeftBorder = tabFrame.xMin;
	// Each tab gets an equal share of the frame. With width 300 and 3 tabs, the hit areas start at
	// xMin, xMin+100 and xMin+200, and separators sit on the two inner borders.
	float averageWidth = tabFrame.width / tabs.Length;
	
	if (tabs.Length > 1) {
      tabSeparators = new Rect[tabs.Length - 1];
    }
    
    for (int tabIndex = 0; tabIndex < tabs.Length; ++tabIndex)
    {
      Tab currenTab = tabs[tabIndex];
      // The icon rect uses whichever icon the tab's state selects at this moment. offset is scaled
      // by the unit size, but drawOffsetX is used as is; call this again if an icon of a different
      // size should be used.
      currenTab.DrawArea  = CalcTabRect(currenTab.GetActiveImage(), LeftBorder, tabFrame.yMin + currenTab.offset * UIManager.UnitSize, averageWidth, tabFrame.height, currenTab.drawOffsetX);
      currenTab.HitArea   = new Rect(LeftBorder, tabFrame.yMin, averageWidth, tabFrame.height);
      
      LeftBorder   += averageWidth;
      
      // The separator array exists only when there are at least two tabs, and this check means a
      // single tab never touches it.
      if ((tabIndex + 1) < tabs.Length){
        tabSeparators[tabIndex] = CalcSeparatorRect(LeftBorder, tabFrame.yMin, tabFrame.height);
      }
    }
  }
  
  public Rect GetTabArea()
  {
    return tabFrame;
  }
  
  Rect CalcTabRect(UITexture tabIcon, float leftDistance, float bottomOffset, float averageWidth, float averageHeight, float offsetX = 0)
  {
    //Get Icon Texture center tabcenter
    return new Rect(Mathf.Floor(leftDistance + (averageWidth - tabIcon.Width) / 2.0f + offsetX), Mathf.Floor(bottomOffset + (averageHeight - tabIcon.Height) / 2.0f), tabIcon.Width, tabIcon.Height);  
  }
  
  Rect CalcSeparatorRect(float leftDistance, float bottomOffset, float averageHeight)
  {
    // Without a separator texture, the result is an empty rect; DrawTabSeparators also skips
    // drawing in that case.
    if (tabSeparator == null)
      return new Rect(0,0,0,0);
    return new Rect(leftDistance - tabSeparator.Width / 2, bottomOffset + (averageHeight - tabSeparator.Height) / 2.0f, tabSeparator.Width, tabSeparator.Height);  
  }

  public bool SetActiveTab(int tabIndex) 
  {
    // Any previously active tab returns to Normal before the new one is marked. An index outside
    // the array leaves no tab active and fires no callback, yet the method still reports true.
    // Selecting the tab that is already active fires the callback again.
    for (int i=0;i<tabs.Length;i++) {
      Tab t = tabs[i];
      if (t.state == TabState.Active)
        t.state = TabState.Normal;
      if ( i == tabIndex)
      {
         ActiveTab    = tabIndex;
         t.state	  = TabState.Active;
         if (this.onActiveTabChanged != null)
           this.onActiveTabChanged( i, t );
      }
    }
    return true;
  }
  
  // RENDERING
  public void Draw(Color32 color)
  {
    this.color = color;
    DrawBackground();
    DrawTabSeparators();
    DrawTabs();
  }
  
  void DrawBackground()
  {
    if (background == null)
      return;
    DrawTexture(background, tabFrame);
  }
  
  void DrawTabs()
  {
    foreach (Tab currentTab in tabs)
    {
		// An active tab with no icon of its own is drawn in a dark tint that keeps the current
		// alpha, so it stands out from the normal icons.
		if (currentTab.state == TabState.Active && currentTab.iconActive == null)
			DrawTexture(currentTab.GetActiveImage(), currentTab.DrawArea, new Color32(20, 20, 20, this.color.a));
		else
			DrawTexture(currentTab.GetActiveImage(), currentTab.DrawArea);
    }
  }
  
  void DrawTabSeparators()
  {
    if (tabSeparators == null || tabSeparator == null)
      return;
    
    foreach (Rect currRect in tabSeparators)
    {
      DrawTexture(tabSeparator, currRect);
    }
  }
  
  // TOUCH-TEST
  
  public int HitTestTabs(Vector3 testPos)
  {
    // Returns the first tab whose full slot contains the point, ignoring z, or -1 when the point
    // is outside every slot.
    for (int i=0;i<tabs.Length;i++)
      if (tabs[i].HitArea.Contains(testPos))
        return i;
    return -1;
  }
  
  // RENDERING
  Color32 color;

  protected void DrawTexture(UITexture texture, Rect bounds)
  {
    DrawTexture(texture, bounds, color);
  }
  
  protected void DrawTexture(UITexture texture, Rect bounds, Color32 col)
  {
	UIManager uiManager = UIManager.Instance();
	uiManager.DrawQuad(texture.Atlas, new Vector3(bounds.xMin, bounds.yMin), new Vector3(bounds.width, 0, 0), new Vector3(0, bounds.height, 0), texture.Rectangle, col);
  }
}
