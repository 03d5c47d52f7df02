/*
 * Resets its object's world rotation to identity after every frame.
 */
using UnityEngine;

public class RotationIdentity : MonoBehaviour {
	Transform myTransform;

	void Awake () {
		myTransform = transform;
	}

	void LateUpdate () {
		myTransform.rotation = Quaternion.identity;
	}
}
