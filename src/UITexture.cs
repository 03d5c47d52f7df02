/*
 * Points to a rectangle inside an atlas texture. None of its fields are serialized.
 */
using UnityEngine;

public class UITexture : ScriptableObject
{
    [System.NonSerialized]
    public Rect Rectangle;
    [System.NonSerialized]
    public Texture2D Atlas;
    [System.NonSerialized]
    public int Width, Height;
}
