/*
 * Sends Climb to any collider tagged Enemy that enters this trigger; Target is used only to draw
 * an editor line to it while the object is selected.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Enemies/ClimbTrigger")]
public class CTriggerClimb : MonoBehaviour
{
    public GameObject Target;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Enemy")
        {
            other.gameObject.SendMessage("Climb", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnDrawGizmosSelected()
    {
        if (Target == null)
        {
            return;
        }

        Gizmos.color = Color.white;
        Gizmos.DrawLine(transform.position, Target.transform.position);
    }
}
