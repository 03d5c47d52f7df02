/*
 * Acts as a poison gas cloud. When activated it plays its sound and optional explosion effect.
 * Once that effect's animation stops, it fades its own smoke material in, damages the player
 * within explosionRadius four times per second, then fades out and deactivates after lifeTime
 * seconds.
 */
using UnityEngine;

public class HazmatDeathEffect : MonoBehaviour {
	
	public float FadeTime = 0.5f;
	public float explosionRadius = 6f;
	public float lifeTime = 5f;
	public int DamagePerSecond = 10;
	
	public AudioClip explosionSound;
	public GameObject explosionEffect;
	
	public Material smokeMaterial;
	public GameObject[] smokeMeshes;
	
	private float currentLifeTime;
	private float damage;
	private float smokeAlpha;
	
	private void Awake() {
    if(transform.parent != null) {
      transform.parent = null;
    }
		// need material instances otherwise all objects will fade together
		smokeMaterial = new Material(smokeMaterial);
		
		UnityHelper.SetActive(gameObject, false);
		smokeAlpha = smokeMaterial.color.a;
		foreach(GameObject smokeMesh in smokeMeshes) {
			smokeMesh.renderer.material = smokeMaterial;
		}
	}
	
	private void OnEnable() {

		currentLifeTime = lifeTime;
		damage = 0;
		Explode();
		transform.rotation = Quaternion.identity;
	}

	private void Update () {
		if(explosionEffect != null) {
		  // The lifetime does not count down while the explosion animation plays.
		  if(explosionEffect.animation.isPlaying) {
				return;
			} else if(UnityHelper.IsActive(explosionEffect)) {
				UnityHelper.SetActive(explosionEffect, false);
			}
		}
		
		currentLifeTime -= Time.deltaTime;
		if(currentLifeTime < FadeTime) {
			Color color = smokeMaterial.color;
			// Fades out over the last FadeTime seconds; with FadeTime 0.5, at 0.25 seconds left
			// the alpha is half the original.
			color.a = smokeAlpha - ((FadeTime - currentLifeTime) / FadeTime * smokeAlpha);
			smokeMaterial.color = color;
		} else if(currentLifeTime >= lifeTime - FadeTime) {
			Color color = smokeMaterial.color;
			// Fades in over the first FadeTime seconds, from 0 at lifeTime to full alpha at
			// lifeTime minus FadeTime.
			color.a = ((lifeTime - currentLifeTime) / FadeTime * smokeAlpha);
			smokeMaterial.color = color;
		}
		
		if(currentLifeTime <= 0.0f) {
			// move the cloud away so a new one can start at the same location
			transform.position -= Vector3.up * 5;
			UnityHelper.SetActive(gameObject, false);
		} else {
			damage += Time.deltaTime;
			if(damage >= 0.25f) {
				// damage holds elapsed seconds; with 0.26 accumulated, 10 per second and a
				// multiplier of 1, this deals 2 and leaves 0.01 toward the next tick.
				int amount = (int)(damage * DamagePerSecond * BaseEnemy.GetRoundMultiplier(true));
				DamagePlayer(amount);
				damage -= 0.25f;
			}
		}
	}
	
	private void Explode() {
		Color color = smokeMaterial.color;
		color.a = 0;
		smokeMaterial.color = color;
		
		if(explosionSound != null) {
			CAudioManager.PlayClip(explosionSound, transform.position);
		}
		if(explosionEffect != null) {
			UnityHelper.SetActive(explosionEffect, true);
		}
	}
	
	private void DamagePlayer(int amount) {
		if(amount == 0)
			return;

		GameObject target = GameObject.FindGameObjectWithTag("Player");
		// Only the object tagged Player is checked, by its distance from the cloud's centre.
		if(target != null && Vector3.Distance(target.transform.position, transform.position) <= explosionRadius) {
			PlayerDamageInfo damage;
			damage.amount = amount;
			damage.type = DamageType.Gas;
			damage.direction = -target.transform.forward;
			damage.destructivePower = 0;
			target.SendMessage("TakeDamage", damage, SendMessageOptions.DontRequireReceiver);
		}
	}
}
