using UnityEngine;

/// <summary>
/// Steps a mesh's UVs through a Rows x Columns sprite sheet, row by row from the bottom of the
/// texture.
/// </summary>
public class AnimatedSprite : MonoBehaviour
{
	public int Rows = 4;
	public int Columns = 4;
	public int Frames = 16;
	public int Fps = 24;
	
	Mesh mesh;
	Vector2[] uvCoords;
	Vector2[] changeArray;
	
	Vector2 frameSize;
	
	float frameTime;
	float currentTime;
	int currentFrame;
	
	void OnDestroy()
	{
		// Reading MeshFilter.mesh gives this object its own mesh instance, so it is destroyed here
		// with the object.
		Object.Destroy(mesh);
	}
	// Use this for initialization
	void Start ()
	{
		mesh = renderer.GetComponent<MeshFilter>().mesh;
		uvCoords = mesh.uv;
		changeArray = new Vector2[uvCoords.Length];
		
		frameSize = Vector2.one;
		frameSize.x = 1.0f / (float)Columns;
		frameSize.y = 1.0f / (float)Rows;
		
		currentTime = 0.0f;
		currentFrame = 0;
		
		// One divided by Fps is the time for each step: at 24 fps, a frame
		// advances every 0.042 s.
		frameTime = 1.0f / (float)Fps;
		
		UpdateFrame();
	}
	
	// Update is called once per frame
	void Update ()
	{
		currentTime += Time.deltaTime;
		if(currentTime >= frameTime)
		{
			currentTime -= frameTime;
			currentFrame++;
			if(currentFrame >= Frames)
			{
				currentFrame -= Frames;
			}
			
			UpdateFrame();
		}
	}
	
	void UpdateFrame()
	{
		for(int i = 0; i < uvCoords.Length; i++)
		{
			Vector2 uv = Vector2.one;
			uv.x = (uvCoords[i].x * frameSize.x) + (frameSize.x * (currentFrame % Columns));
			// Integer division picks the row: with 4 columns, frame 6 is column 2, row 1.
			uv.y = (uvCoords[i].y * frameSize.y) + (frameSize.y * (currentFrame / Columns));
			changeArray[i] = uv;
		}
		
		mesh.uv = changeArray;
	}
}
