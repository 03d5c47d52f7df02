/*
 * A pooled projectile that Use launches with a force along the aim plus ModDirection. After
 * armingTime its collider arms. By type, it either deals maxDamage to the first thing hit or
 * explodes with distance falloff, on collision with an explodeOnCollide layer or when lifeTime
 * runs out. Only the owner, or any peer offline, runs the lifetime, hits and damage, and mirrors
 * the outcome to other peers by RPC. Deactivation doubles as the explosion visual.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody), typeof(SphereCollider))]
[AddComponentMenu("Scripts/Player/ItemSpawns/ProjectileSpawn")]
public class ProjectileSpawn : ItemSpawn
{
	public LayerMask damageTargets;
	public AudioClip collisionSound;
	public AudioClip explosionSound;
	public GameObject explosionEffect;
	public int speed = 1000;
	public float armingTime = 0.1f;
	public float explosionRadius = 3f;
	public float lifeTime = 5f;
	public ProjectileType type = ProjectileType.CollisionExplosion;
	/// <summary>
	/// -1 sets every bit, so by default a collision with any layer explodes the projectile.
	/// </summary>
	public LayerMask explodeOnCollide = -1;
	public float maxDamage;
  public GameStatistics.With weaponType;

  public float PushbackForce = 2f;

	/// <summary>
	/// Added to the aim before launch; the default lifts the shot slightly.
	/// </summary>
	public Vector3 ModDirection = Vector3.up * 0.1f;
	public Vector3 ModForce = Vector3.zero;
	
	public Vector3 effectOffset = Vector3.up;

	public bool TriggerFlash = true;

  private float currentLifetime;
	private Vector3 direction;

	// System
	private Rigidbody myRigid;
	private Collider myCollider;
	
	private PlayerDamageInfo myDamage;

  private bool armed;

	// Debug
	private Vector3 lastExplosionPosition = Vector3.zero;

	void Awake()
	{
    if (ConnectionController.IsConnected)
      transform.parent = GameObject.Find("ForMultiplayer").transform;

    myRigid = rigidbody;
    myCollider = collider;
    // Copies on non-owning peers are hidden at once, and Start shows them again.
    if (ConnectionController.IsConnected && !networkView.isMine) 
    {
      UnityHelper.SetActiveRecursively(myRigid.gameObject, false);
    }
		myDamage = new PlayerDamageInfo();

		UnityHelper.SetActive(gameObject, false);

		SetExplosionEffect(false);

    Sound = gameObject.GetComponent<AudioSource>();
    if (Sound == null)
      Sound = gameObject.AddComponent<AudioSource>();
  }

  void Start()
  {
    if (ConnectionController.IsConnected && !networkView.isMine)
    {
      SetActive(true);
    }
  }
	
	private void SetExplosionEffect(bool enable)
	{
		if (explosionEffect == null) return;
		if (explosionEffect.transform.parent != null)
			explosionEffect.transform.parent = null;
		UnityHelper.SetActive(explosionEffect, enable);
		explosionEffect.transform.position = transform.position + effectOffset; 
	}

	public override void Use(MonoBehaviour sender, Vector3 pos, Vector3 dirr)
	{
		base.Use(sender, pos, dirr);
		// Position
		transform.position = pos;
		transform.LookAt(pos + dirr);

    // The direction is not normalized, so the launch force scales with dirr's length: dirr (0,0,1)
    // gives (0,0.1,1) times speed.
    direction = dirr + ModDirection;

		SetActive(true);

		// Velocity
		myRigid.velocity = Vector3.zero;
		myRigid.AddForce(direction * speed);
		// SetActive enabled the collider; disabling it here leaves arming to Update.
		myCollider.enabled = false;
	}

	private void Explode()
	{
    if (!ConnectionController.IsConnected || networkView.isMine)
    {
      Collider[] targets = getTargets();
      foreach (var target in targets)
      {
        DamageTarget(target.gameObject, calcDamage(target.ClosestPointOnBounds(transform.position)));
      }
      // targets.Length counts colliders in the sphere, so the multi-hit stat records that count.
      if (targets.Length > 1)
      {
        GameStatistics.Session.Add(GameStatistics.Property.ExplosiveMultiHit, GameStatistics.Who.Zombie, weaponType, targets.Length);
      }
    }
		if (TriggerFlash) Dead.Player.Instance.TryFlashScreen(transform.position);
    SetActive(false);
	}

	private void DamageTarget(GameObject target, int amount)
	{
    if (ConnectionController.IsConnected && !networkView.isMine) return;
		if (amount == 0) return;

    if (weaponType == GameStatistics.With.Grenade)
    {
      // The grenade boost is added before LevelMultiplier scales the amount.
      amount += PlayerUpgrades.GetBoostedDamage(WeaponCategory.Grenade, amount);
    }
		if (target.tag == "Player")
		{
			myDamage.amount = (int)(amount * LevelMultiplier);
			myDamage.direction = transform.forward;
			target.SendMessageUpwards("TakeDamage", myDamage, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			Vector3 hitPos = target.transform.position + Vector3.up;
			Vector3 impactDirection = hitPos - target.transform.position;
			DamageInfo info = new DamageInfo();
			info.ImpactDirection = impactDirection.normalized;
			info.HitPosition = hitPos;
			info.Amount = (int)(amount * LevelMultiplier);
			info.Name = "Body";
      info.With = weaponType;
			info.PushbackForce = PushbackForce * ((float)amount / maxDamage);
			target.SendMessageUpwards("TakeDamage", info, SendMessageOptions.DontRequireReceiver);
      if (sender != null)
      {
        Dead.Player p = sender as Dead.Player;
        if (p != null)
        {
          p.ProcessDamageInfo(info, false, false, 0, weaponType);
        }
      }
		}
	}

	private int calcDamage(Vector3 targetPos)
	{
		float distance = (targetPos - transform.position).magnitude;
		float delta = distance / explosionRadius;
		// Uses quadratic easing, where the mine uses quintic, so damage falls off differently with
		// distance.
		float amount = maxDamage * (1f - Mathf.Clamp(Mathfx.easeInOutQuad(delta), 0, 1));
		return Mathf.FloorToInt(amount);
	}

	private Collider[] getTargets()
	{
		// Recorded only for OnDrawGizmos; Vector3.zero there means no explosion yet.
		lastExplosionPosition = transform.localPosition;
		return Physics.OverlapSphere(transform.position, explosionRadius, damageTargets.value);
	}

	public void OnDrawGizmos()
	{
		if (lastExplosionPosition != Vector3.zero)
		{
			Gizmos.DrawWireSphere(lastExplosionPosition, explosionRadius);
		}
	}

	public override void SetActive(bool activate)
	{

		UnityHelper.SetActiveRecursively(gameObject, activate);
		collider.enabled = activate;
		if (activate)
		{
			// Each activation restarts the full lifetime, which also restarts the arming window.
			currentLifetime = lifeTime;
			myRigid.WakeUp();
			
			SetExplosionEffect(false);
		}
		else
		{
			if (explosionSound != null)
        CAudioManager.PlayClip(explosionSound, transform.position, Sound);

      SetExplosionEffect(true);

      myCollider.enabled = false;
		}
	}
	
	void Update ()
  {
    // Non-owners never count down and rely on RPCs to deactivate or explode.
    if (ConnectionController.IsConnected && !networkView.isMine) return;
		currentLifetime -= Time.deltaTime;
		if (currentLifetime <= 0)
		{
			// Timed types explode when time runs out. The other types just deactivate without
			// damage, though SetActive(false) still shows the explosion effect.
			if (type == ProjectileType.TimedExplosion || type == ProjectileType.TimedCollisionExplosion)
			{
				Explode();
        if (ConnectionController.IsConnected)
        {
				  networkView.RPC("RPCExplode", RPCMode.Others);
        }
			}
			else
			{
				SetActive(false);
        if (ConnectionController.IsConnected)
        {
				  networkView.RPC("RPCDeactivateMyself", RPCMode.Others);
        }
      }
    }
		
		// With lifeTime 5 and armingTime 0.1, the collider enables once currentLifetime drops
		// below 4.9.
		myCollider.enabled = (lifeTime - currentLifetime) > armingTime;
		
		// ModForce is applied every frame, scaled by frame time, as a steady push.
		if (ModForce != Vector3.zero) myRigid.AddForce(ModForce * Time.deltaTime);
	}

  void OnCollisionEnter(Collision collision)
  {
    if (ConnectionController.IsConnected && !networkView.isMine) return;
    if (collision.collider.isTrigger) return;
    // Hits before arming are ignored, so the projectile cannot detonate on its launcher.
    if (lifeTime - currentLifetime < armingTime) return;

    switch (type)
    {
      case ProjectileType.CollisionDamage:
        DamageTarget(collision.gameObject, (int)maxDamage);
        SetActive(false);
        if (ConnectionController.IsConnected)
        {
          networkView.RPC("RPCDeactivateMyself", RPCMode.Others);
        }
        break;
      case ProjectileType.TimedExplosion:
      case ProjectileType.CollisionExplosion:
      case ProjectileType.TimedCollisionExplosion:
        // Tests whether the hit object's layer bit is set in explodeOnCollide.
        if (MaskUtil.oneSet(explodeOnCollide, 1 << collision.gameObject.layer))
        {
          Explode();
          if (ConnectionController.IsConnected)
          {
            networkView.RPC("RPCExplode", RPCMode.Others);
          }
        }
        else if (collisionSound != null)
        {
          // A squared relative speed above 0.9 means roughly 0.95 units per second, which filters
          // out resting contacts.
          if (collision.relativeVelocity.sqrMagnitude > 0.9f)
            PlaySound(collisionSound, true);
        }
        break;
    }
  }

	void OnTriggerEnter(Collider other)
	{
    if (ConnectionController.IsConnected && !networkView.isMine) return;
		if (other.isTrigger) return;
		if (lifeTime - currentLifetime < armingTime) return;
		// TimedCollisionExplosion has no case here, so only real collisions explode it.
		switch (type)
		{
			case ProjectileType.CollisionDamage:
				DamageTarget(other.gameObject, (int)maxDamage);
				SetActive(false);
        if (ConnectionController.IsConnected)
        {
				  networkView.RPC("RPCDeactivateMyself", RPCMode.Others);
        }
  			break;
			case ProjectileType.TimedExplosion:
			case ProjectileType.CollisionExplosion:
				if (MaskUtil.oneSet(explodeOnCollide, 1 << other.gameObject.layer))
				{
					Explode();
          if (ConnectionController.IsConnected)
          {
					  networkView.RPC("RPCExplode", RPCMode.Others);
          }
        }
				break;
		}
	}

	/// <summary>
	/// Called by the owner so other peers hide their copy at the same time.
	/// </summary>
	[RPC]
	private void RPCDeactivateMyself()
	{
		SetActive(false);
	}

	[RPC]
	private void RPCExplode()
	{
		Explode();
	}
}
