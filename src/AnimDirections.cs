/// <summary>
/// Names which way an animation runs: forward, backward or both.
/// </summary>
public enum AnimDirections
{
	Forward,
	Backward,
	Both,
}
