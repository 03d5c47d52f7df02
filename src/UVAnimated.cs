/*
 * Scrolls the MeshRenderer's main texture offset by a constant speed on each physics step, keeping
 * the offset within about -2 to 2. If there is no material, the component disables itself.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Misc/UVAnimation")]
public class UVAnimated : MonoBehaviour 
{
	public float speedX = 0; // Texture scroll speed along X.
	public float speedY = 0; // Texture scroll speed along Y.
	private Material myMaterial = null;
	public Vector2 textureOffset = Vector2.zero;
	
	// Use this for initialization
	void Awake () 
	{
		MeshRenderer mr = gameObject.GetComponent<MeshRenderer>();
		if (mr != null)
		{
			// Renderer.material gives this renderer its own material instance, so the scrolling
			// affects only this object.
			myMaterial = mr.material;
		}
		if (myMaterial == null)
		{
			this.enabled = false;
		}
	}

	void FixedUpdate () 
	{
		textureOffset.x += speedX * Time.fixedDeltaTime;
		textureOffset.y += speedY * Time.fixedDeltaTime;
		
		if (myMaterial == null)
		{
			this.enabled = false;
			return;
		}
		else
		{
			// Shifting by 2 whole texture repeats keeps the values small without changing how a
			// repeating texture looks.
			if (textureOffset.x > 2)
			{
				textureOffset.x -= 2;
			}
			else if (textureOffset.x < -2)
			{
				textureOffset.x += 2;
			}
			
			if (textureOffset.y > 2)
			{
				textureOffset.y -= 2;
			}
			else if (textureOffset.y < -2)
			{
				textureOffset.y += 2;
			}
			myMaterial.mainTextureOffset = textureOffset;
		}
	}
}
