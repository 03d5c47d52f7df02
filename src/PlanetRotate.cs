/*
 * Tilts the object once by AxisTilt degrees about world X and Z, then spins it about its own Y
 * axis at RotateSpeed degrees per second.
 */
using UnityEngine;

public class PlanetRotate : MonoBehaviour
{
	public float RotateSpeed;
	public float AxisTilt;

	void Start()
	{
		transform.Rotate(new Vector3(AxisTilt, 0, AxisTilt), Space.World);
	}

  void Update()
  {
    transform.Rotate(new Vector3(0.0f, RotateSpeed * Time.deltaTime, 0.0f), Space.Self);
  }
}
