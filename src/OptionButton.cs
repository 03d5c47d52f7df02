/*
 * Raises onClick on a click only while the button is active. The position overload also requires
 * the point to lie inside inputRect.
 */
using System;
using UnityEngine;

public class OptionButton
{
	public void Click()
	{
		if (this.active)
		{
			this.onClick();
		}
	}

	public void Click(Vector2 pos)
	{
		if (this.active && this.inputRect.Contains(pos))
		{
			this.onClick();
		}
	}

	public event OptionButton.OnClick onClick;

	public Rect drawRect;

	public Rect inputRect;

	public bool active = true;

	public delegate void OnClick();
}
