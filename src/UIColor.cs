/*
 * Shared palette of named Color32 values held in static fields that can be reassigned. StatusBar,
 * for example, reads White and Text for its starting colours.
 */
using UnityEngine;

public class UIColor{
  public static Color32 Black           = new Color32(0x00,0x00,0x00, 255); 
  public static Color32 TransparentBlack= new Color32(0x00,0x00,0x00, 000); 
  public static Color32 Gray            = new Color32(0x7d,0x7d,0x7d, 255); 
  public static Color32 DarkGray        = new Color32(0x1f,0x1f,0x1f, 255); 
  public static Color32 White           = new Color32(0xff,0xff,0xff, 255); 
  public static Color32 Red             = new Color32(0xaa,0x20,0x20, 255); 
  public static Color32 Inactive        = new Color32(0x80,0x80,0x80, 255); 
  public static Color32 Text            = new Color32(0xf0,0xdb,0xdb, 255); 
  /// <summary>
  /// Same tint as Text, but with alpha 153, which is 60 percent opacity.
  /// </summary>
  public static Color32 HUD             = new Color32(0xf0,0xdb,0xdb, 153); 
  public static Color32 HUDPaper        = new Color32(0xf6,0xe7,0xd0, 255); 
}
