// Stand-in for the HeadLookController script (turns a character's head toward a point): keeps the target
// it is given and turns no bones.
using UnityEngine;

public class HeadLookController : MonoBehaviour
{
	public Vector3 target;
}
