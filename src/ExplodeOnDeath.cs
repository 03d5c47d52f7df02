/*
 * Acts as a one-shot explosion. Each time the object is activated it faces the player's camera if
 * there is one, damages every collider in damageTargets within explosionRadius with falloff by
 * distance, and plays its sound on a free audio source from CAudioManager. It then deactivates
 * itself after lifeTime seconds.
 */
using UnityEngine;

public class ExplodeOnDeath : MonoBehaviour {

	public float explosionRadius = 3f;
	public float lifeTime = 5f;
	public LayerMask damageTargets;
	public AudioClip explosionSound;
	public float maxDamage;
	
	private float currentLifeTime;
	private PlayerDamageInfo myDamage;
	private DamageInfo theirDamage = new DamageInfo();
	
	private void Awake() {
    if(transform.parent != null) {
      transform.parent = null;
    }
		UnityHelper.SetActive(gameObject, false);
	}
	
	private void OnEnable() {
	  GameObject player = UnityHelper.GetPlayer();
    GameObject camera = player != null ? player.GetComponent<Dead.Player>().MainCamera : null;
	  if(camera != null) {
	    this.transform.LookAt(camera.transform);
	  } else {
	    // zombie bombers don't face player
	  }
	  currentLifeTime = lifeTime;
		Explode();
	}

	private void Update () {
		currentLifeTime -= Time.deltaTime;
		if(currentLifeTime <= 0.0f) {
			UnityHelper.SetActive(gameObject, false);
		}	
	}
	
	private void Explode() {
		Collider[] targets = getTargets();
		foreach(Collider target in targets) {
			// Distance is measured to the nearest bounds point, so large colliders are hit by
			// their closest edge rather than their centre.
			DamageTarget(target.gameObject, calcDamage(target.ClosestPointOnBounds(transform.position)));
		}
		if(explosionSound != null) {
      AudioSource source = CAudioManager.Instance.GetFreeAudioSource();
      if(source != null) {
				source.clip = explosionSound;
				source.transform.position = transform.position;
				source.Play();
			}
		}
	}
	
	private void DamageTarget(GameObject target, int amount) {
		if(amount == 0)
			return;
		
		// Players receive a PlayerDamageInfo through SendMessage; everything else gets a
		// DamageInfo sent upwards, so parent objects can also handle it.
		if(target.tag == "Player") {
			myDamage.amount = amount;
      myDamage.direction = transform.forward;
      target.SendMessage("TakeDamage", myDamage, SendMessageOptions.DontRequireReceiver);
		} else {
		  theirDamage.Amount = amount;
			theirDamage.ImpactDirection = transform.forward;
			theirDamage.Name = target.gameObject.name;
			target.SendMessageUpwards("TakeDamage", theirDamage, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private int calcDamage(Vector3 targetPos) {
		float distance = (targetPos - transform.position).magnitude;
		// Lerp clamps its fraction to 0..1; with maxDamage 100 and radius 3, a point 1.5 away
		// takes 50, and one at 3 or beyond takes 0, which DamageTarget skips.
		float damage = Mathf.Lerp(maxDamage, 0, distance / explosionRadius);
		return Mathf.FloorToInt(damage);
	}

	private Collider[] getTargets() {
		return Physics.OverlapSphere(transform.position, explosionRadius, damageTargets.value);
	}
}
