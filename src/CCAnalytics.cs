using UnityEngine;

public class CCAnalytics : MonoBehaviour {
	// Use this for initialization
    void Awake() {
        // Removes this component as soon as it wakes, so no other callback here ever runs.
        DestroyImmediate(this);
	}

    void OnApplicationQuit() {
    }
}
