/*
 * Delegate that draws popup content in a background area, returning a bool and an output caption
 * rect.
 */
using UnityEngine;

public delegate bool ContentDrawer (GenericPopup popup, Rect backgroundArea, out Rect captionArea);
