/*
 * Drives a deployable auto-turret: Use places it in front of the thrower, refills ammo and
 * activates it. Trigger enter and exit keep a list of candidates from the triggerTargets layers,
 * and each Update on the owner, or always offline, runs UpdateConditions, then UpdateSearch to
 * keep or pick a visible target, then UpdateFire to shoot when aimed, and sends fire-flag changes
 * to other peers. Health starts at Power and falls in TakeDamage on the server; empty health, or
 * no ammo for DissapearTimer seconds, ends in DestroyItem, which deactivates it here and on other
 * peers.
 */
using UnityEngine;
using System.Collections.Generic;
using Dead;

/// <summary>
/// Класс, реализующий функциональность турели
/// </summary>
[RequireComponent(typeof(Rigidbody), typeof(SphereCollider))]
[AddComponentMenu("Scripts/Player/ItemSpawns/TurretSpawn")]
public class TurretSpawn : ItemSpawn
{
	/// <summary>
	/// Seconds the turret stays after its last bullet before destroying itself; ooaTimer counts it
	/// down.
	/// </summary>
	private const float DissapearTimer = 1f;

	public NavMeshAgent navAgent;

	public float LifeTime = 10f;

	/// <summary>
	/// Starting health, copied to currentHealth on each activation.
	/// </summary>
	public float Power = 20f;

	public AudioClip TakeDamageSound;

	public AudioClip DestroySound;

	public float explosionRadius = 3f;

	public float PushbackForce = 2f;

	private float currentHealth;

	private float currentLifetime;

	public LayerMask triggerTargets;

	public LayerMask trackMask;

	/// <summary>
	/// Message name sent from OnTriggerStay to enemies within AggroRange.
	/// </summary>
	public string OnCollisionEvent = "PathBlocker";

	public AudioClip fireSound;

	public AudioClip deploySound;

	private float fireTimer;

	private float ooaTimer;

	public GameObject fireEffect;

	public GameObject Base;

	/// <summary>
	/// Largest angle in degrees from forward at which CanSeeTarget still counts a target.
	/// </summary>
	public float FieldOfView = 45f;

	public float EyeHeight = 1f;

	public float TurnSpeed = 5f;

	public float IdleTurnSpeed = 1f;

	/// <summary>
	/// A shot is allowed only when the target direction is within this many degrees of forward.
	/// </summary>
	public float FireAngle = 2f;

	public float FireRate = 0.33f;

	/// <summary>
	/// Seconds after a shot during which the fire flag, and so the effect, stays on.
	/// </summary>
	public float EffectLifetime = 0.1f;

	public float AggroRange = 0.5f;

	public float MaxTurnRate = 45f;

	public float TurnFrequency = 0.5f;

	/// <summary>
	/// Damage per shot, and the reference for pushback scaling in DamageTarget.
	/// </summary>
	public float maxDamage;

	public int BulletCount = 600;

	private Rigidbody myRigid;

	private Collider myCollider;

	private Vector3 orgDir;

	/// <summary>
	/// Bounds of the idle sweep, 45 degrees either side of the deploy direction, set in Use.
	/// </summary>
	private Vector3 maxLeft;

	private Vector3 maxRight;

	private bool doFire;

	/// <summary>
	/// Last fire state shown and sent, so effect and RPC change only on edges.
	/// </summary>
	private bool lastDoFire;

	private int currentBullets;

	private PlayerDamageInfo myDamage;

	private GameObject currentTarget;

	/// <summary>
	/// Where the next scan starts, so successive scans rotate through the candidates.
	/// </summary>
	private int testIndex;

	private List<GameObject> availableTargets;

	private void Awake()
	{
		if (ConnectionController.IsConnected)
		{
			base.transform.parent = GameObject.Find("ForMultiplayer").transform;
		}
		myCollider = GetComponent<Collider>();
		myRigid = GetComponent<Rigidbody>();
		// Copies owned by another peer have physics and navigation switched off; the owner
		// simulates.
		if (ConnectionController.IsConnected &&
			!((NetworkView)gameObject.GetComponent("NetworkView")).isMine)
		{
			UnityHelper.SetActiveRecursively (myRigid.gameObject, false);
			navAgent.enabled = false;
		}
		myDamage = new PlayerDamageInfo();
		// Starts inactive; Use, or Start on non-owned copies, switches it on.
		UnityHelper.SetActive (gameObject, false);
		SetFireEffect(false);
		Sound = base.gameObject.GetComponent<AudioSource>();
		if (Sound == null)
			Sound = base.gameObject.AddComponent<AudioSource>();

		availableTargets = new List<GameObject>();
	}

	void Start()
	{
		// Non-owned copies are switched on here instead of through Use.
		if (ConnectionController.IsConnected &&
			!((NetworkView)gameObject.GetComponent("NetworkView")).isMine)
		{
			SetActive(true);
		}
	}

	private void SetFireEffect(bool enable)
	{
		if (fireEffect == null)
			return;

		UnityHelper.SetActive(fireEffect, enable);
	}

	/// <summary>
	/// Handle of spawning and setup turret
	/// </summary>
	/// <param name="pos">Position</param>
	/// <param name="dirr">Direction</param>
	public override void Use(MonoBehaviour sender, Vector3 pos, Vector3 dirr)
	{
		base.Use(sender, pos, dirr);

		// Direction is flattened and normalized; the turret sits at y = 0 one unit along it, e.g.
		// pos (3, 1.2, 5) facing (0, 0, 1) gives (3, 0, 6).
		dirr.y = 0;
		dirr.Normalize();
		orgDir = dirr;
		maxLeft = Quaternion.AngleAxis(-45f, Vector3.up) * orgDir;
		maxRight = Quaternion.AngleAxis(45f, Vector3.up) * orgDir;
		currentBullets = BulletCount;
		ooaTimer = DissapearTimer;
		// Each deployment starts with a full clip, a fresh disappear timer and no candidates.
		availableTargets.Clear();
		pos.y = 0;
		transform.position = (pos + dirr);

		SetActive(true);
	}

	void DamageTarget(GameObject target, int amount)
	{
		// Damage is dealt only by the owner or offline, and zero amounts are dropped.
		if (ConnectionController.IsConnected &&
			!((NetworkView)gameObject.GetComponent("NetworkView")).isMine)
			return;

		if (amount == 0)
			return;

		if (target.tag == "Player")
		{
			// Both branches scale the amount by LevelMultiplier and truncate to int.
			myDamage.amount = (int)(amount * LevelMultiplier);
			myDamage.direction = transform.forward;
			target.SendMessageUpwards("TakeDamage", myDamage, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			// The hit point is one unit above the target, so ImpactDirection is straight up.
			Vector3 hitPosition = target.transform.position + Vector3.up;
			Vector3 direction = hitPosition - target.transform.position;
			DamageInfo damage = new DamageInfo();
			damage.ImpactDirection = direction.normalized;
			damage.HitPosition = hitPosition;
			damage.Amount = (int)(amount * LevelMultiplier);
			damage.Name = "Body";
			damage.With = GameStatistics.With.AutoTurret;
			// Pushback scales with the share of maxDamage; e.g. maxDamage 12.5 gives a 12-damage
			// shot and 0.96 of PushbackForce.
			damage.PushbackForce = PushbackForce * (amount / maxDamage);
			target.SendMessageUpwards("TakeDamage", damage, SendMessageOptions.DontRequireReceiver);

			// A Player sender is credited with the hit in its stats; a kill clears currentTarget
			// only when a sender is set.
			if (sender != null)
			{
				Player myPlayer = sender as Player;
				if (myPlayer != null)
				{
					myPlayer.ProcessDamageInfo(damage, false, false, 0, GameStatistics.With.AutoTurret);
					GameStatistics.OnFireBullet(GameStatistics.With.AutoTurret);
				}
				if (damage.TargetDied)
				{
					currentTarget = null;
				}
			}
		}
	}

	public override void SetActive(bool activate)
	{
		UnityHelper.SetActiveRecursively (gameObject, activate);
		// Every toggle clears the fire state and hides the effect.
		doFire = false;
		lastDoFire = doFire;
		SetFireEffect(false);
		if (activate)
		{
			currentHealth = Power;
			// The owner runs the nav agent with position updates off and the rigidbody frozen, so
			// neither moves the turret.
			if (!ConnectionController.IsConnected ||
				((NetworkView)gameObject.GetComponent("NetworkView")).isMine)
			{
				navAgent.enabled = true;
				rigidbody.constraints = RigidbodyConstraints.FreezeAll;
				navAgent.updatePosition = false;
			}

			if (deploySound != null)
				CAudioManager.PlayClip(deploySound, transform.position, Sound);
			
			myCollider.enabled = true;
		}
		else
		{
			// Deactivation frees the rigidbody and disables the collider, so no further trigger
			// events arrive.
			navAgent.enabled = false;
			
			rigidbody.constraints = RigidbodyConstraints.None;
			myCollider.enabled = false;
		}
	}

	void OnTriggerStay(Collider other)
	{
		// Aggro messages go out only from the server or offline, and trigger colliders are
		// ignored.
		if (ConnectionController.IsConnected &&
			!Network.isServer)
			return;

		if (other.isTrigger)
			return;
		
		if (other.tag == "Enemy")
		{
			if ((Vector3.Distance(other.gameObject.transform.position, gameObject.transform.position) < AggroRange))
				other.gameObject.SendMessage(OnCollisionEvent, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}

	[RPC]
	void RPCDoDestroy()
	{
		// Runs on the owner when a server that doesn't own the turret emptied its health in
		// TakeDamage.
		if (((NetworkView)gameObject.GetComponent("NetworkView")).isMine)
			DestroyItem();
	}

	public virtual void DestroyItem()
	{
		// Other peers deactivate their copies through RPCDeactivateMyself.
		if (ConnectionController.IsConnected)
			((NetworkView)gameObject.GetComponent("NetworkView")).RPC("RPCDeactivateMyself", RPCMode.Others);
			
		if (DestroySound != null)
			CAudioManager.PlayClip(DestroySound, transform.position);

		SetActive(false);
	}

	public void Remove()
	{
		SetActive(false);
	}

	void Update()
	{
		// Only the owner, or any instance offline, runs targeting; other copies mirror the fire
		// state through RPCSetDoFire.
		if (!ConnectionController.IsConnected ||
			((NetworkView)gameObject.GetComponent("NetworkView")).isMine)
		{
			// Order matters: search sets or drops currentTarget before UpdateFire checks its aim.
			UpdateConditions();

			UpdateSearch();

			UpdateFire();

			if (lastDoFire != doFire)
			{
				lastDoFire = doFire;
				SetFireEffect(doFire);
				if (ConnectionController.IsConnected)
					((NetworkView)gameObject.GetComponent("NetworkView")).RPC("RPCSetDoFire", RPCMode.Others, doFire);
			}
			// With no ammo left the turret lasts DissapearTimer more seconds, then destroys
			// itself.
			if (currentBullets <= 0)
			{
				ooaTimer -= Time.deltaTime;
				if (ooaTimer < 0)
					DestroyItem();
			}
		}
	}

	void LateUpdate()
	{
		// Runs after the body has turned this frame and resets Base to world identity rotation, so
		// the base doesn't turn with it.
		Base.transform.rotation = Quaternion.identity;
	}

	[RPC]
	void RPCSetDoFire(bool enable)
	{
		// Non-owner mirror of the fire flag; the sound plays only when firing is on.
		doFire = enable;
		SetFireEffect(enable);
		if (doFire && fireSound != null)
			CAudioManager.PlayClip(fireSound, transform.position, Sound);
	}

	void UpdateSearch()
	{
		if (currentTarget != null)
		{
			// A tracked target is dropped as soon as it leaves the field of view or is blocked.
			if (CanSeeTarget(currentTarget, transform.forward) != 1)
			{
				currentTarget = null;
			}
			else
			{
				Vector3 tmp = currentTarget.transform.position - transform.position;
				tmp = new Vector3(tmp.x, transform.position.y, tmp.z);
				tmp.Normalize();
				// Turns a fraction Time.deltaTime * TurnSpeed of the way per frame; at 60 FPS and
				// TurnSpeed 5 that is about 8 percent of the remaining angle.
				tmp = Vector3.Slerp(transform.forward, tmp, Time.deltaTime * TurnSpeed);
				tmp += transform.position;
				transform.LookAt(tmp);
			}

		}
		else

		{
			// Idle sweep: the sine mapped to 0..1 lerps between maxLeft and maxRight;
			// TurnFrequency 0.5 gives one full cycle about every 12.6 seconds.
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Vector3.Lerp(maxLeft, maxRight,
			((Mathf.Sin(Time.realtimeSinceStartup * TurnFrequency) + 1) * 0.5f))), Time.deltaTime * TurnSpeed);

			if (availableTargets.Count <= 0)
				return;
			// Visits each candidate once, starting at testIndex and wrapping; e.g. 3 candidates
			// with testIndex 1 check 1, 2, 0. A later visible candidate replaces an earlier one; a
			// blocked one ends the scan, and the next scan starts after it.
			for (int i = testIndex; i < (availableTargets.Count + testIndex); i++)
			{
				testIndex = (i % availableTargets.Count);
				GameObject target = availableTargets[testIndex];
				int seeTarget = CanSeeTarget(target, transform.forward);
				if (seeTarget == 1)
				{
					currentTarget = target;
				}
				else if (seeTarget == -1)
				{
					testIndex++;
					break;
				}
			}
		}
	}

	void TakeDamage(PlayerDamageInfo damage)
	{
		// only the server makes damage decisions
		if (ConnectionController.IsConnected &&
			!Network.isServer)
			return;
		
		// A destroyed turret ignores further hits.
		if (currentHealth <= 0)
		{
			return;
		}

		currentHealth -= damage.destructivePower;

		if (currentHealth <= 0)
		{
			currentHealth = 0;

			// A server hitting a turret it does not own asks the owner to destroy it, so the
			// owner's DestroyItem broadcasts the deactivation.
			if (Network.isServer &&
				!((NetworkView)gameObject.GetComponent("NetworkView")).isMine)
				((NetworkView)gameObject.GetComponent("NetworkView")).RPC("RPCDoDestroy", gameObject.GetComponent<NetworkView>().owner);
			else
				DestroyItem();
		}
		else
		{
			// Hits it survives play the hurt sound here and on other peers.
			if (ConnectionController.IsConnected)
				((NetworkView)gameObject.GetComponent("NetworkView")).RPC("RPCPlayTakeDamageSound", RPCMode.Others);
			
			if (TakeDamageSound != null)
				CAudioManager.PlayClip(TakeDamageSound, transform.position);
		}
	}

	void UpdateConditions()
	{
		// Removal here skips the destroy sound and the RPC to other peers.
		if (Player.SharedInfo_RequireRestart)
		{
			Remove();
		}
	}

	void UpdateFire()
	{
		// First update the doFire
		// 0 Clear fire flag
		doFire = false;
		// Check to see if we have a current target
		if (currentTarget == null)
		{
			return;
		}
		// Check the current target for validity (could have been destroyed by someone else)
		if (!currentTarget.activeSelf)
		{
			currentTarget = null;
			return;
		}
		// Check to see if we are out of ammo
		if (currentBullets <= 0)
		{
			return;
		}
		// Next update the fire timer
		if (fireTimer <= 0)
		{
			// Check the angle between our current forward and the target
			if (Vector3.Angle((currentTarget.transform.position - transform.position).normalized,
				transform.forward) < FireAngle)
			{
				// Set fire flag
				doFire = true;
				// Play a fire sound
				if (fireSound != null)
					CAudioManager.PlayClip(fireSound, transform.position, Sound);
				// Damage the target
				DamageTarget(currentTarget, (int)maxDamage);
				// Update our fireTimer
				fireTimer = FireRate;
				// Deduct a bullet
				currentBullets--;
			}
		}
		else
		{
			// The timer counts down only while a valid target and ammo exist, since the checks
			// above return first.
			fireTimer -= Time.deltaTime;
			// Check to see if we are within the effect lifetime
			if ((FireRate - fireTimer) < EffectLifetime)
			{
				// E.g. FireRate 0.33 and EffectLifetime 0.1 keep the flag on for the first 0.1 s
				// after each shot.
				doFire = true;
			}
		}
	}

	// Check for what can be see
	// Returns 0 if nothing in the FOV
	// Returns -1 if something else in the way
	// Returns 1 if the target is visible
	internal int CanSeeTarget(GameObject obj, Vector3 ForwardVector)
	{
		Vector3 pos = obj.transform.position - transform.position;
		// Vector3.Angle gives 0 to 180 degrees, so FieldOfView acts as a half-angle around
		// ForwardVector.
		if (Vector3.Angle(pos.normalized, ForwardVector) > FieldOfView)
		{
			Vector3 from = transform.position;
			Vector3 to = obj.transform.position;
			to.y = to.y + EyeHeight;
			from.y = from.y + EyeHeight;
			// Editor debug lines: yellow for out of view, green for visible, red for blocked.
			Debug.DrawLine(from, to, Color.yellow);
			return 0;
		}
		Vector3 pos2 = transform.position;
		Vector3 obj2 = obj.transform.position;
		obj2.y = obj2.y + EyeHeight;
		pos2.y = pos2.y + EyeHeight;
		int trac = trackMask.value;
		// Line of sight is tested at EyeHeight above both positions against the trackMask layers.
		if (!Physics.Linecast(pos2,  obj2, trac))
		{
			Debug.DrawLine(pos2, obj2, Color.green);
			return 1;
		}
		Debug.DrawLine(pos2, obj2, Color.red);
		return -1;
	}

	void OnTriggerEnter(Collider other)
	{
		if (ConnectionController.IsConnected &&
			!((NetworkView)gameObject.GetComponent("NetworkView")).isMine)
			return;

		if (other.isTrigger)
			return;

		if (!UnityHelper.IsInLayerMask(other.gameObject, triggerTargets))
			return;
		// Sends the aggro message at once, then records the object as a candidate.
		OnTriggerStay(other);

		AddTarget(other.gameObject);
	}

	void OnTriggerExit(Collider other)
	{
		if (ConnectionController.IsConnected &&
			!((NetworkView)gameObject.GetComponent("NetworkView")).isMine)
			return;

		if (other.isTrigger)
			return;

		if (!UnityHelper.IsInLayerMask(other.gameObject, triggerTargets))
			return;
		// Leaving the trigger removes the candidate and drops it if it was the current target.
		RemoveTarget(other.gameObject);
	}
	void RemoveTarget(GameObject target)
	{
		if (availableTargets.Contains(target))
			availableTargets.Remove(target);
		if (target == currentTarget)
			currentTarget = null;
	}
	void AddTarget(GameObject target)
	{
		// An object is never listed twice, so one exit removes it.
		if (!availableTargets.Contains(target))
			availableTargets.Add(target);
	}

	[RPC]
	void RPCDeactivateMyself()
	{
		// Called on other peers by DestroyItem; mirrors its deactivation and sound.
		SetActive(false);
		if (DestroySound != null)
			CAudioManager.PlayClip(DestroySound, transform.position);

	}

	[RPC]
	void RPCPlayTakeDamageSound()
	{
		// Sent by TakeDamage for hits the turret survives.
		if (TakeDamageSound != null)
			CAudioManager.PlayClip(TakeDamageSound, transform.position);
	}
}
