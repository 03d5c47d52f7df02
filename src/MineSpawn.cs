/*
 * A pooled mine that waits inactive until Use places it on the ground just ahead of the given
 * point. Contact with a triggerTargets layer makes the owning peer, or any peer offline, explode
 * it. The explosion damages damageTargets colliders within explosionRadius with distance falloff,
 * and RPCExplode makes other peers run the same visuals. Deactivation doubles as the explosion:
 * SetActive(false) plays the sound and shows the detached effect.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody), typeof(SphereCollider))]
[AddComponentMenu("Scripts/Player/ItemSpawns/MineSpawn")]
public class MineSpawn : ItemSpawn
{
	public LayerMask triggerTargets;
	public LayerMask damageTargets;
	public AudioClip collisionSound;
	public AudioClip explosionSound;
	public GameObject explosionEffect;
	public float explosionRadius = 3f;
	public float maxDamage;
	public float PushbackForce = 2f;

	public float ExplodeDelay = 0.5f;
	public Vector3 effectOffset = Vector3.up;

	public bool TriggerFlash = true;
	
	// System
	private Rigidbody myRigid;
	private Collider myCollider;
	private PlayerDamageInfo myDamage;

	public float groundHeight;

	void Awake()
	{
    // In connected games the scene must contain an object named ForMultiplayer, or this
    // dereference fails.
    if (ConnectionController.IsConnected)
        transform.parent = GameObject.Find("ForMultiplayer").transform;

		myCollider = collider;
		myRigid = rigidbody;

		// As a trigger, the mine detects objects passing over it without blocking them.
		myCollider.isTrigger = true;
		
		myDamage = new PlayerDamageInfo();

		UnityHelper.SetActive(gameObject, false);

		SetExplosionEffect(false);

    Sound = gameObject.GetComponent<AudioSource>();
    if (Sound == null)
      Sound = gameObject.AddComponent<AudioSource>();
	}

  void Start()
  {
    // On peers that do not own this network view, the mine is shown as soon as it starts.
    if (ConnectionController.IsConnected && !networkView.isMine) 
    {
      SetActive(true);
    }
  }

	private void SetExplosionEffect(bool enable)
	{
		if (explosionEffect == null) return;

		// The effect is detached so it stays visible when the mine itself is deactivated
		// recursively.
		if (explosionEffect.transform.parent != null)
			explosionEffect.transform.parent = null;

		UnityHelper.SetActive(explosionEffect, enable);
		explosionEffect.transform.position = transform.position + effectOffset;
	}

	public override void Use(MonoBehaviour sender, Vector3 pos, Vector3 dirr)
	{
		base.Use(sender, pos, dirr);
		// Height comes from groundHeight and the direction is flattened: pos (2,5,0) with dirr
		// (0,1,1) places the mine at (2, groundHeight, 0.5).
		pos.y = groundHeight;
		dirr.y = 0;

		transform.position = pos + dirr.normalized * 0.5f;
		SetActive(true);
	}

	private void Explode()
	{
    // Only the owner, or any peer offline, applies damage; other peers run only the flash and
    // deactivation.
    if (!ConnectionController.IsConnected || networkView.isMine)
    {
      Collider[] targets = getTargets();
      foreach (var target in targets)
      {
        DamageTarget(target.gameObject, calcDamage(target.ClosestPointOnBounds(transform.position)));
      }
    }
		if (TriggerFlash) Dead.Player.Instance.TryFlashScreen(transform.position);

    SetActive(false);
	}

	private void DamageTarget(GameObject target, int amount)
	{
    if (ConnectionController.IsConnected && !networkView.isMine) return;
		if (amount == 0) return;

		if (target.tag == "Player")
		{
			// Players receive a PlayerDamageInfo, and other targets a DamageInfo; both are scaled
			// by LevelMultiplier.
			myDamage.amount = (int)(amount * LevelMultiplier);
			myDamage.direction = transform.forward;
			target.SendMessageUpwards("TakeDamage", myDamage, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			Vector3 hitPos = target.transform.position + Vector3.up;
			// hitPos is the target position plus up, so the impact direction is always (0,1,0).
			Vector3 impactDirection = hitPos - target.transform.position;
			DamageInfo info = new DamageInfo();
			info.ImpactDirection = impactDirection.normalized;
			info.HitPosition = hitPos;
			info.Amount = (int)(amount * LevelMultiplier);
			info.Name = "Body";
      info.With = GameStatistics.With.Any;
			// Pushback uses the unscaled amount, so a hit at full maxDamage pushes with exactly
			// PushbackForce.
			info.PushbackForce = PushbackForce * ((float)amount / maxDamage);
			target.SendMessageUpwards("TakeDamage", info, SendMessageOptions.DontRequireReceiver);
      if (sender != null)
      {
        Dead.Player p = sender as Dead.Player;
        if (p != null)
        {
          p.ProcessDamageInfo(info, false, false, 0, GameStatistics.With.Any);
        }
      }
		}
	}

	/// <summary>
	/// The distance runs to the closest point of the target's bounds. It is taken as a fraction of
	/// the radius and eased with a quintic curve, then clamped so the damage stays between 0 and
	/// maxDamage. Flooring turns anything below 1 into 0, which DamageTarget skips.
	/// </summary>
	private int calcDamage(Vector3 targetPos)
	{
		float distance = (targetPos - transform.position).magnitude;
		float delta = distance / explosionRadius;
		float amount = maxDamage * (1f - Mathf.Clamp(Mathfx.easeInOutQuint(delta), 0, 1));
		return Mathf.FloorToInt(amount);
	}

	private Collider[] getTargets()
	{
		return Physics.OverlapSphere(transform.position, explosionRadius, damageTargets.value);
	}

	public override void SetActive(bool activate)
	{
		UnityHelper.SetActiveRecursively(gameObject, activate);
		if (activate)
		{
			myRigid.WakeUp();

			SetExplosionEffect(false);

			myCollider.enabled = true;
		}
		else
		{
			// Every deactivation plays the explosion sound and shows the effect at the mine's
			// current position.
			if (explosionSound != null)
        CAudioManager.PlayClip(explosionSound, transform.position, Sound);

			SetExplosionEffect(true);

			myCollider.enabled = false;
		}
	}
	
	void Update ()
  {
		// Only the server, or any peer offline, reacts to the restart flag. Hiding the object
		// directly bypasses SetActive, so no explosion sound or effect plays.
		if (ConnectionController.IsConnected && !Network.isServer)
		{
			return;
		}
		
		if (Dead.Player.SharedInfo_RequireRestart)
		{
			UnityHelper.SetActive(gameObject, false);
			return;
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
    if (ConnectionController.IsConnected && !networkView.isMine) return;
		// Other triggers are ignored so overlapping trigger zones do not set the mine off.
		if (other.isTrigger) return;
		if (!UnityHelper.IsInLayerMask(other.gameObject, triggerTargets)) return;
		
		Explode();
    if (ConnectionController.IsConnected)
    {
		  // Remote peers run Explode, but their copy skips damage because they do not own the
		  // view.
		  networkView.RPC("RPCExplode", RPCMode.Others);
    }
	}

	[RPC]
	private void RPCExplode()
	{
		Explode();
	}
}
