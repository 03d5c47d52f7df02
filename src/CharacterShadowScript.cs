/*
 * Each frame, this feeds a shadow material the left foot, right foot and pelvis positions as
 * spheres, given in this object's local space with a radius in the w component. At low quality
 * settings the shadow object removes itself instead, so no sphere data is ever sent.
 */
using UnityEngine;

#pragma warning disable 168, 219
public class CharacterShadowScript : MonoBehaviour {

	public Transform leftFoot;
	public Transform rightFoot;
	public Transform pelvis;
	
	public float leftFootRadius = 0.0625f;
	public float rightFootRadius = 0.0625f;
	public float pelvisRadius = 0.20f;
	
	private Material material;	

	void Awake() 
	{
		// Below quality level 2 the shadow object is destroyed and its material is never fetched.
		if( UserGameSettings.activeQuality < 2 ) {
			Destroy( gameObject );
			return;
		}
		
		// Reading .material gives this renderer its own material instance, so the sphere vectors
		// set later affect only this shadow.
		material = GetComponent<MeshRenderer>().material;
	}
	
	void Update () 
	{
		Vector4 sphere;
		Vector3 tmp;
		
		// left foot
		tmp = gameObject.transform.InverseTransformPoint(leftFoot.position);
		sphere.x = tmp.x;
		sphere.y = tmp.y;
		sphere.z = tmp.z;
		sphere.w = leftFootRadius;
		material.SetVector("_Sphere0", sphere);

		// right foot
		tmp = gameObject.transform.InverseTransformPoint(rightFoot.position);
		sphere.x = tmp.x;
		sphere.y = tmp.y;
		sphere.z = tmp.z;
		sphere.w = rightFootRadius;
		material.SetVector("_Sphere1", sphere);

		// pelvis
		tmp = gameObject.transform.InverseTransformPoint(pelvis.position);
		sphere.x = tmp.x;
		// Example: a pelvis at local y 1.0 gives 0.5, while one at y 0.6 gives 0.1, which is
		// raised to the 0.2 floor.
		sphere.y = Mathf.Max(0.2f, tmp.y - 0.5f); // clamp and compensate for pelvis being above feet
		sphere.z = tmp.z;
		sphere.w = pelvisRadius;
		material.SetVector("_Sphere2", sphere);
	}
}
