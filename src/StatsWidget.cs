/*
 * Static helpers draw upper-cased stat text and tables onto a GuiScreen and build localized
 * label/value pairs for weapon and character stats. The Get methods return KeyValuePair arrays
 * that DrawTable lays out as a grid of cells, each with a key above its value. DrawDescription and
 * DrawItemInfo draw wrapped text. Static fields keep the last asset's wrapped rows and the last
 * built data array, so state is shared across all callers.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatsWidget {

	#region Public Interface
	public static void DrawDescription(GuiScreen screen, float left, float top, string description, float height, Color32 guiColor, Color32 textColor, UIFont font, float maxWidth, float fontScale = 0.7f) {
		
		// Text is indented by twice the unit size and placed one line spacing beyond the box's
		// bottom edge (top minus height). The height reported by FitString sets the draw height.
		float bottom = top - height;
		int unit = 2 * UIManager.UnitSize;
		int lineSpacing = font.LineSpacing;

		var textPos = new Vector3(left + unit, bottom - lineSpacing, 0);
        Rect bounds;
        string description2 = UString.FitString(description.ToUpper(), (int)maxWidth, font, out bounds, fontScale);

        screen.DrawTextAligned(textPos, description2, (int)maxWidth, (int)bounds.height,
            TextAnchor.LowerLeft, textColor, fontScale);
	}
	
	/// <summary>
	/// Cache for DrawItemInfo: rows are rebuilt only when a different asset reference is passed, so
	/// a new maxWidth or font for the same asset reuses the old rows.
	/// </summary>
	static ItemOptionAsset currentAsset = null;
	static string translatedString = null;
	static List<string> rows = null;
	static float rowHeight;

	public static void DrawItemInfo(GuiScreen screen, float left, float top, ItemOptionAsset asset, float height, Color32 guiColor, Color32 textColor, UIFont font, float maxWidth = -1) {
		
		if (currentAsset != asset) {
			currentAsset = asset;
		object[] paramlist = currentAsset.Stats.GetParams(string.Empty);
			translatedString = ItemsLocalized.Instance.Format(currentAsset.Stats.LocalizedDescription, paramlist).ToUpper();
			rows = GuiScreen.LineBreakText(translatedString, maxWidth, 0.7f, out rowHeight, font);
		}

		float bottom = top - height;
        int unit = 2 * UIManager.UnitSize;
        // LineSpacing is reduced by the unit only to place the first row and is restored
        // afterwards. Each later row steps down by the measured row height plus 5.
        font.LineSpacing -= unit;
        var textPos = new Vector3(left + unit, bottom - font.LineSpacing, 0);
		for (int i = 0; i < rows.Count; i++) {
			screen.DrawText(textPos, rows[i], textColor);
			textPos.y -= rowHeight + 5;
		}
        font.LineSpacing += unit;
	}
	
	public static Rect DrawTable(GuiScreen screen, Rect target, int columns, Color32 guiColor, Color32 textColor, UIFont font, float scale, params KeyValuePair<string, string>[] values) {
		
		// Example: a width of 300 with 3 columns gives 100-wide cells. A LineSpacing of 40 gives
		// 30-high cells and a step of 66 between rows.
		float cellWidth = target.width / columns;
		float cellHeight = font.LineSpacing * 0.75f;
		float extraHightPerRow = cellHeight * 2.2f;
		float cellLeft = 0;
		float cellBottom = cellHeight;
		
		float headerHeight = 0;
        // Only the first key is measured, and its height is used for every key cell. With no
        // values the loop is skipped, but the result still loses one cellHeight.
        if (values.Length > 0) {
			string header = values[0].Key.ToUpper();
			UIFont.Character[] chars = new UIFont.Character[header.Length];
			int strSize = font.Encode(header, chars);
			Rect limits = font.Measure(chars, strSize);
			headerHeight = limits.height;
		}
        
        
		for (int i = 0; i < values.Length; i++) {
			string key = values[i].Key.ToUpper();
			string value = values[i].Value;
			
			screen.DrawScaledTextAligned(new Vector3(target.xMin + cellLeft, target.yMax - cellBottom),
				key.ToUpper(), (int)cellWidth, (int)cellHeight, TextAnchor.MiddleCenter, textColor, scale, cellWidth / scale, headerHeight);
			screen.DrawTextAligned(new Vector3(target.xMin + cellLeft, target.yMax - cellBottom - cellHeight),
				value.ToUpper(), (int)cellWidth, (int)cellHeight, TextAnchor.MiddleCenter, textColor, scale);
			
			cellLeft += cellWidth;
			// With 3 columns in a width of 300, cellLeft reaches 100 and then 200, and vertical
			// dividers are drawn because 200 and 300 fit. At 300 the next cell would end at 400,
			// which is over 300, so the row closes with two horizontal lines as wide as the cells
			// drawn. The last entry always closes its row.
			if (Mathf.Floor(cellLeft + cellWidth) <= Mathf.Floor(target.width) && i + 1 < values.Length) {
				screen.DrawTexture(screen.WhiteTexture, new Rect(target.xMin + cellLeft - UIManager.UnitSize / 2, target.yMax - cellBottom - cellHeight, UIManager.UnitSize, cellHeight), guiColor);
			} else {
				screen.DrawTexture(screen.WhiteTexture, new Rect(target.xMin, target.yMax - cellBottom - UIManager.UnitSize / 2, cellLeft, UIManager.UnitSize), guiColor);
				screen.DrawTexture(screen.WhiteTexture, new Rect(target.xMin, target.yMax - (cellBottom + cellHeight) - UIManager.UnitSize / 2, cellLeft, UIManager.UnitSize), guiColor);
				cellLeft = 0;
				cellBottom += extraHightPerRow;
			}
		}
		
		// yMax is lowered by the total row advance, which tells the caller how much of target the
		// table used.
		target.yMax = target.yMax - cellBottom;
		return target;
	}
	#endregion

	#region Values
	private static WeaponOptionAsset.WeaponStats stats = new WeaponOptionAsset.WeaponStats();
	private static int lastID = -1;
	private static KeyValuePair<string, string>[] dataArray = null;

	public static KeyValuePair<string, string>[] GetWeaponData(WeaponOptionAsset weaponAsset) {
		//if already done
		if (stats == weaponAsset.Stats && lastID == 2) {
			return dataArray;
		}
		
		//copy original stats so we can modify them
		weaponAsset.Stats.CopyStats(stats);
		//adjust stats according to level of upgradde
		int weaponLevel = PlayerProgress.GetWeaponUpgradeLevel(weaponAsset.Hash);
		
		// Upgrades are applied in order, capped by the defined levels. For example, level 2 with 3
		// upgrades defined applies upgrades 0 and 1, and level 5 stops after 3.
		for (int i = 0; i < weaponLevel && i < weaponAsset.Stats.UpgradeLevels.Length; i++) {
			weaponAsset.Stats.UpgradeLevels[i].ApplyOnto(stats);
		}
		
		lastID = 2;
		dataArray = new KeyValuePair<string, string>[7];
		
		// Each label is formatted with one placeholder object as its only parameter.
		object blank = new object();
		string label = MenuLocalized.Instance.Format(MenuLocalizedID.Damage, blank);
		dataArray[0] = new KeyValuePair<string, string>(label, stats.Damage.ToString());
		label = MenuLocalized.Instance.Format(MenuLocalizedID.Accuracy, blank);
		dataArray[1] = new KeyValuePair<string, string>(label, stats.Accuracy.ToString());
		label = MenuLocalized.Instance.Format(MenuLocalizedID.ClipSize, blank);
		dataArray[2] = new KeyValuePair<string, string>(label, stats.ClipSize.ToString());
		label = MenuLocalized.Instance.Format(MenuLocalizedID.Range, blank);
		dataArray[3] = new KeyValuePair<string, string>(label, stats.Range.ToString());
		label = MenuLocalized.Instance.Format(MenuLocalizedID.Recoil, blank);
		dataArray[4] = new KeyValuePair<string, string>(label, stats.Recoil.ToString());
		label = MenuLocalized.Instance.Format(MenuLocalizedID.RateOfFire, blank);
		dataArray[5] = new KeyValuePair<string, string>(label, stats.RateOfFire.ToString());
		label = MenuLocalized.Instance.Format(MenuLocalizedID.Reload, blank);
		dataArray[6] = new KeyValuePair<string, string>(label, stats.ReloadSpeed.ToString());
		
		return dataArray;
	}

	static CharacterOptionAsset.CharacterStats charStats = null;

	public static KeyValuePair<string, string>[] GetCharacterData(CharacterOptionAsset.CharacterStats characterAsset) {
		//if it's been done before, return the cached version
		if (charStats == characterAsset && lastID == 1) {
			return dataArray;
		}
		
		charStats = characterAsset;
		
		lastID = 1;
		dataArray = new KeyValuePair<string, string>[3];
		
		object blank = new object();
		string label = MenuLocalized.Instance.Format(MenuLocalizedID.CharacterHealth, blank);
		dataArray[0] = new KeyValuePair<string, string>(label, charStats.BaseHealth.ToString());
		label = MenuLocalized.Instance.Format(MenuLocalizedID.CharacterEnergy, blank);
		dataArray[1] = new KeyValuePair<string, string>(label, charStats.BaseEnergy.ToString());
		label = MenuLocalized.Instance.Format(MenuLocalizedID.CharacterSpeed, blank);
		dataArray[2] = new KeyValuePair<string, string>(label, charStats.MoveSpeed.ToString());
		
		return dataArray;
	}
	#endregion
}
