/*
 * Drives one weapon held by a player. The constructor writes saved upgrade levels into its stats
 * and attaches the model to the camera. Fire resolves a shot as a projectile, as hitscan rays or
 * as a melee sphere check. Reload and UpdateReload move rounds from the player's category ammo
 * into the magazine. FixedUpdate counts down two millisecond timers: the attack delay gates Fire
 * and Reload, and the flash delay drives the muzzle effects, IsRecoiling and Reload. Start must
 * run before Fire or Reload because it creates AmmoInMag, and sounds and actions are sent by RPC
 * to other clients when connected.
 */
using System;
using System.Collections;
using UnityEngine;
using Dead;
public class PlayerWeapon
{
	/// <summary>
	/// The constructor writes upgrade modifiers into this object, and the rest of the class reads
	/// damage, range, ammo and reload settings from it.
	/// </summary>
	public WeaponStats Stats;
	/// <summary>
	/// Stays null until Start creates it, so Fire, Reload and ResetAmmoIfLow need Start to have run
	/// first.
	/// </summary>
	public SafeInt AmmoInMag;
	private PlayerHUD Hud;
	private Player player;
	private WeaponPrefab prefab;
	private bool isReloading = false;
	public bool GunCocked = false;
	/// <summary>
	/// Rest local position of the animated model, taken at construction; SetActive(false) moves the
	/// model one unit below it.
	/// </summary>
	Vector3 origin;
	/// <summary>
	/// Last value passed to SetActive; Warmup reads it after its rendered frame to decide whether
	/// the weapon stays shown.
	/// </summary>
	bool enabled;
	/// <summary>
	/// Incremented before each use, so attack clips cycle starting from index 1.
	/// </summary>
	private int prevAnimationIndexer = 0;

	/// <summary>
	/// Milliseconds of muzzle flash left; while nonzero, HandleFlash enables the effects,
	/// IsRecoiling is true and Reload is refused.
	/// </summary>
	private int LightFlashDelay = 0;
	/// <summary>
	/// Milliseconds until Fire may shoot again; while nonzero, Reload is refused and IsBusy is
	/// true.
	/// </summary>
	private int AttackRateDelay = 0;
	private bool hasMoveAnim = false;
	
    private AudioSource weaponSounds;
	/// <summary>
	/// Cleared by SetActive(true) and by any Reload call that is not a continuation; while set, a
	/// single-round reload stops chaining further rounds.
	/// </summary>
	private bool abortReload = false;
	public readonly int Hash;

    public PlayerWeapon(Player player, WeaponPrefab prefab, int weaponHash)
	{
		this.player = player;
		Hud = player.GetComponent<PlayerHUD>();
		this.prefab = prefab;
        Stats = prefab.weaponStats;
        origin = prefab.weaponAnimations.gameObject.transform.localPosition;
        weaponSounds = player.GetWeaponAudioSource();
		Hash = weaponHash;
		
		// Levels apply in order up to the saved level, capped at the number of defined levels, and
		// each modifier overwrites its field instead of adding to it, so the last level that sets
		// a field wins. For example, saved level 2 with Damage 30 in level 0 and 40 in level 1
		// leaves Damage at 40.
		int level = PlayerProgress.GetWeaponUpgradeLevel(weaponHash);
		for (int i = 0; i < level && i < Stats.UpgradeLevels.Length; ++i) {
			WeaponUpgradeLevelSet levelSet = Stats.UpgradeLevels[i];
			for (int j = 0; j < levelSet.Modifiers.Length; ++j) {
				float value = levelSet.Modifiers[j].Value;
				switch (levelSet.Modifiers[j].Field) {
					case UpgradeFieldModifier.Range:
						Stats.Range = value;
						break;
					case UpgradeFieldModifier.Recoil:
						Stats.Recoil = value;
						break;
					case UpgradeFieldModifier.CriticalChance:
						Stats.CriticalChance = value;
						break;
					case UpgradeFieldModifier.Accuracy:
						Stats.Accuracy = value;
						break;
					case UpgradeFieldModifier.ReloadTime:
						Stats.ReloadTime = value;
						break;
					case UpgradeFieldModifier.Damage:
						// The cast truncates, so a modifier value of 12.9 gives Damage 12; the
						// same holds for AmmoSize and AmmoMax.
						Stats.Damage = (int)value;
						break;
					case UpgradeFieldModifier.AmmoSize:
						Stats.AmmoSize = (int)value;
						break;
					case UpgradeFieldModifier.AmmoMax:
						Stats.AmmoMax = (int)value;
						break;
					case UpgradeFieldModifier.CriticalDamage:
						Stats.CriticalDamage = value;
						break;
				}
			}
		}

		// Offline, or for the locally owned player, the prefab is counted as used and parented to
		// the main camera, and its low-poly copy is detached and hidden.
		if (!ConnectionController.IsConnected || player.networkView.isMine)
		{
			++prefab.UseCount;
			prefab.gameObject.transform.parent = player.MainCamera.transform;
			if (prefab.LowPolly != null) {
				prefab.LowPolly.transform.parent = null;
				UnityHelper.SetActive(prefab.LowPolly, false);
			}
		}
		else 
		{
			// For a remote player, the prefab is hidden completely unless this weapon hash is in
			// the local loadout, and construction ends here without positioning or warm-up.
			bool equipped = false;
			foreach (int weaponHaz in PlayerProgress.Loadout.Weapons.ToStandardArray()) {
				if (weaponHaz == weaponHash) {
					equipped = true;
					break;
				}
			}
			if (!equipped) {
				if (prefab.LowPolly != null) {
					prefab.LowPolly.transform.parent = null;
				}	
				UnityHelper.SetActiveRecursively(prefab.gameObject, false);
			}
			return;
		}
		// Only the local-owner path reaches this point, so every local weapon starts Warmup.
		prefab.gameObject.transform.rotation = player.transform.rotation;
		prefab.gameObject.transform.localPosition = Vector3.zero;  
		if (!ConnectionController.IsConnected || player.networkView.isMine) {
			player.StartCoroutine(Warmup());
		}
	}
	
	// ==================== Accessors ====================
	Animation weaponAnimation { get { return prefab.weaponAnimations.animation; } }
    public Vector3 Origin { get { return origin; } }
	public Vector3 Position {
		get { return weaponAnimation.gameObject.transform.localPosition; }
		set { weaponAnimation.gameObject.transform.localPosition = value; }
	}

	// ==================== Public methods ====================
	public void HandleFlash() {
		bool flash = (LightFlashDelay != 0);

		prefab.MussleEffect1.enabled = flash;
		prefab.MussleEffect2.enabled = flash;
	}

    public WeaponPrefab Prefab ()
    {
        return prefab;
    }

	public bool AllowAutoFire() {
		return prefab.weaponStats.AllowAutoFire;
	}	

	public void SetVisible(bool visible) {
		UnityHelper.SetActive(weaponAnimation.gameObject, visible);
	}

	/// <summary>
	/// Shows the weapon with the flash on for one sampled frame, then applies the recorded active
	/// state. That state is forced to false first, so the weapon ends hidden unless SetActive(true)
	/// runs during that frame.
	/// </summary>
	IEnumerator Warmup() {
		SetActive(true);
		enabled = false;
		weaponAnimation.Sample();	// Render one frame:
		LightFlashDelay = 1;		// This is rendered active
		HandleFlash();
		yield return new WaitForEndOfFrame();
		SetActive(enabled);
		LightFlashDelay = 0;
		HandleFlash();
	}

	public bool IsRecoiling() {
		return (LightFlashDelay != 0);
	}

	public bool IsBusy() {
        return (AttackRateDelay != 0);
	}

    public void Update()
    {
		// Reload completion is polled every frame; UpdateReload waits for the reload clip to stop
		// before it moves any ammo.
		if (isReloading) UpdateReload();
		if (IsActive() && GlobalGameSettings.difficulty.autoTargettingEnabled)
		{
			Hud.UpdateCrossHairOffset(!prefab.weaponStats.IsMelee());
			UpdateWeaponCamera();
		}
    }
	
	public void FixedUpdate()
    {
		// Each physics step subtracts its length in whole milliseconds, with a floor of zero. At a
		// 0.02 s step each delay loses 20, so a delay of 100 clears after five steps.
		AttackRateDelay = System.Math.Max(0, AttackRateDelay - Mathf.RoundToInt(Time.fixedDeltaTime * 1000.0f));
		LightFlashDelay = System.Math.Max(0, LightFlashDelay - Mathf.RoundToInt(Time.fixedDeltaTime * 1000.0f));
    }

    public void Restart()
	{
		// Rewinding restarts a reload clip that is already playing; otherwise it starts, and Idle
		// is queued after it.
		if (weaponAnimation.IsPlaying("Reload")) weaponAnimation.Rewind("Reload");
		else weaponAnimation.Play("Reload");
        weaponAnimation.CrossFadeQueued("Idle");
        CAudioManager.PlayClip(prefab.SndReload, player.transform.position);
	}

    public void Idle() { weaponAnimation.Play("Idle"); }

	public void Die()
	{
		weaponAnimation.CrossFade("Death");
	}

	public bool IsDying()
	{
		return weaponAnimation.IsPlaying("Death");
	}

	public bool IsReloading() {
		return weaponAnimation.IsPlaying("Reload");
	}
	
	/// <summary>
	/// Nothing changes between 0.1 and 0.2, so the clip does not switch back and forth around a
	/// single threshold. Weapons without a Move clip, as found by ResetWeaponStates, and reloads
	/// are left alone.
	/// </summary>
	public void ShowWeaponMoveAnimation(float averageSpeed) {
		if (!hasMoveAnim || IsPlayingReloadAnim()) return;
		
		if (averageSpeed > 0.2f) {
			if (weaponAnimation.IsPlaying("Idle") && !weaponAnimation.IsPlaying("Move")) {
				weaponAnimation.CrossFade("Move", 0.25f);
			}
		} else if (averageSpeed < 0.1f) {
			if (weaponAnimation.IsPlaying("Move") && !weaponAnimation.IsPlaying("Idle")) {
				weaponAnimation.CrossFade("Idle", 0.25f);
			}
		}
	}

	public float MinAccuracyImpact() {
		return Stats.MinAccuracyImpact();
	}

	public float MaxAccuracyImpact() {
		return Stats.MaxAccuracyImpact();
	}

	public float AccuracyStabilizationRate() {
		return Stats.AccuracyStabilizationRate();
	}

	/// <summary>
	/// The boost is added to base damage, then split across the pellets and rounded. For example,
	/// Damage 60, boost 12 and 8 bullets give 72 / 8 = 9. A bullet count below 1 counts as 1.
	/// </summary>
	public float Damage() {
        int bullets = Mathf.Max(1, Stats.Bullets);
        float Dmg = (Stats.Damage + PlayerUpgrades.GetBoostedDamage(Stats.Category, Stats.Damage)) / bullets;
        return Mathf.Round(Dmg);
	}

	public float PushbackForce() {
		return Stats.PushbackForce;
	}
	
	/// <summary>
	/// Turns the parent of the animated model, not the model itself, so Position offsets are kept.
	/// </summary>
	void RotateWeapon(Vector3 rotation) {
		Transform parent = weaponAnimation.gameObject.transform.parent;
		parent.localEulerAngles = rotation;
	}

	public float CriticalChance() { return Stats.CriticalChance + PlayerUpgrades.GetBoostedCritChance(Stats.Category); }
	public float CriticalMultiplier() { return Stats.CriticalDamage; }
	public WeaponCategory Category() {
		return Stats.Category;
	}
	public string Name() {
		return Stats.GetName();
	}
	public bool IsMelee() {
		return Stats.IsMelee();
	}

	public float ScopeFov() {
		return WeaponStats.GetFovAmount(Stats.Aim);
	}

	public float Recoil() {
		return Stats.Recoil;
	}

	public bool IsAutomatic() { return Stats.Automatic; }
	public bool HasScope() { return (Stats.Aim != WeaponScope.None); }

	/// <summary>
	/// Resets both delays and creates a full magazine; this must happen before any code reads
	/// AmmoInMag.
	/// </summary>
	public void Start()
	{
		LightFlashDelay = 0;
        AttackRateDelay = 0;
        AmmoInMag = new SafeInt();
        AmmoInMag.Value = Stats.AmmoSize;
	}
	
	public void ResetAmmoIfLow() {
		if (AmmoInMag.Value < Stats.AmmoSize) {
			AmmoInMag.Value = Stats.AmmoSize;
		}
	}
	
	public void ResetWeaponStates() {
		isReloading = false;
		// Caches whether a Move clip exists; ShowWeaponMoveAnimation does nothing until this runs
		// on a weapon that has one.
		hasMoveAnim = (weaponAnimation["Move"] != null);
	}


	/// <summary>
	/// Activating clears abortReload, plays Idle and zeroes the parent rotation; deactivating drops
	/// the model one unit below its origin. Both paths refresh the flash first.
	/// </summary>
	public void SetActive(bool active)
	{
		enabled = active;
        HandleFlash();
        UnityHelper.SetActive(weaponAnimation.gameObject, active);
		if (active)
		{
			abortReload = false;
			weaponAnimation.Play("Idle");
			RotateWeapon(Vector3.zero);
		}
		else
		{
			Position = origin - Vector3.up;
		}
	}

	public bool IsActive()
	{
       return UnityHelper.IsActive(weaponAnimation.gameObject);
	}

	/// <summary>
	/// True when the position lies on or in front of the camera plane, that is, a dot product with
	/// the camera forward of at least zero.
	/// </summary>
	bool InFront(Vector3 position) {
		Vector3 diff = position - player.MainCamera.transform.position;
		return (Vector3.Dot(diff, player.MainCamera.transform.forward) >= 0.0f);
	}

	/// <summary>
	/// Tilts forward by a random angle of up to `angle` degrees about the view's right axis, then
	/// spins the result by a random whole degree from 0 to 359 about forward. This gives a
	/// direction inside a cone with that half-angle.
	/// </summary>
	Vector3 RandomOffset(Vector3 forward, float angle) {
		Quaternion delta = Quaternion.AngleAxis(UnityEngine.Random.Range(0.0f, angle), Quaternion.LookRotation(forward) * Vector3.right);
		Vector3 offset = delta * forward;
		delta = Quaternion.AngleAxis(UnityEngine.Random.Range(0, 360), forward);
		offset = delta * offset;
		
		return offset;
	}
	
	public void FireProjectile(Vector3 pos, Vector3 dir, int damage)
	{
		WeaponProjectile projectile = WeaponPrefab.GetProjectile(prefab.Projectile);
		projectile.Fire(player, pos, dir, damage);
		if (!ConnectionController.IsConnected || player.networkView.isMine)
		{
		    GameStatistics.OnFireBullet(player.CurrentWeaponType());
		}
	}

	/// <summary>
	/// dx and dy are the crosshair's distance from screen centre as a fraction of screen size. For
	/// example, a crosshair at three quarters of the width gives dx 0.25 and a yaw of -10 times the
	/// aspect ratio in degrees.
	/// </summary>
	void UpdateWeaponCamera() {
		// Turn the weapon camera relative to the main camera
		Vector3 cameraOffset = Hud.GetCrossHairOffset();
		float dx = (cameraOffset.x - Screen.width / 2) / Screen.width;
		float dy = (cameraOffset.y - Screen.height / 2) / Screen.height;
		player.WeaponCamera.transform.rotation = player.MainCamera.transform.rotation;
		player.WeaponCamera.transform.Rotate(new Vector3(dy * 65.0f / player.MainCamera.camera.aspect, dx * -40.0f * player.MainCamera.camera.aspect, dx * 10.0f * player.MainCamera.camera.aspect));
	}

	/// <summary>
	/// Gates come first, in order: the attack delay, then energy for melee, or for ranged weapons a
	/// running magazine reload and an empty magazine, which starts Reload instead. A shot that
	/// passes then resolves its hits, pays ammo or energy, sets both delays, and plays sound and
	/// animation.
	/// </summary>
	public void Fire()
	{
        if (AttackRateDelay != 0) return;
        if (prefab.weaponStats.IsMelee())
        {
            if (player.CurEnergy < prefab.weaponStats.AmmoCost) return;
        }
        else
		{
			// Firing during a magazine reload only marks it aborted; no shot is made.
			if (IsPlayingReloadAnim() && prefab.weaponStats.ReloadType == ReloadType.Magazine) { abortReload = true; return; }
			if (AmmoInMag.Value < 1) { Reload(); return; }
		}

		// The ray goes through the crosshair position, which can be off screen centre when
		// auto-targeting moves it.
		Ray ray = player.MainCamera.camera.ScreenPointToRay(Hud.GetCrossHairOffset());
		RaycastHit raycast = new RaycastHit();
		if (prefab.Projectile != null) 
		{
			WeaponProjectile projectile = WeaponPrefab.GetProjectile(prefab.Projectile);
            if (projectile != null)
            {
                // Projectiles spread from the camera forward, not from the crosshair ray.
                Vector3 dir = RandomOffset(player.MainCamera.transform.forward, player.CurAccuracy);
                int damage = Mathf.FloorToInt(Damage());
                if (ConnectionController.IsConnected && player.networkView.isMine)
                {
                    player.networkView.RPC("RPCActivateItem", RPCMode.Others, projectile.networkView.viewID, false);
                }
                FireProjectile(player.MainCamera.transform.position, dir, damage);
            }
            else { return; }
		}
        else if(Stats.Category != WeaponCategory.Melee)
        {
            // For multi-pellet weapons, the pellet count is scaled by the share of the ammo cost
            // the magazine can pay. For example, Bullets 8, AmmoCost 2 and 1 round left give 8 * 1
            // / 2 = 4 pellets.
            int bullets = Stats.Bullets;
            if (bullets != 1)
            {
                bullets *= Math.Min(AmmoInMag.Value, Stats.AmmoCost);
                bullets /= Stats.AmmoCost;
            }

            int layerMask = 1 << 10 |// players and networkcontrolled
                            1 << 14;// static geometry
        
            // Each pellet's falloff multiplier is its share of the shot, so 4 pellets pass 0.25
            // each.
            float falloffMultiplier = 1.0f / bullets;
			for (int i = 0; i < bullets; ++i) {
				// ray.direction is overwritten for each pellet, so each pellet's spread is applied
				// on top of the previous pellet's direction.
				if (player.CurAccuracy > 0.01) {
					ray.direction = RandomOffset(ray.direction, player.CurAccuracy);
				}
				
                // Damage enemys based on raycast hit
                if (prefab.weaponStats.Penetration)
                {
                    float d = 1.0f;
                    // The Range stat is multiplied by 20 for ray length; the melee sphere below
                    // uses 10.
                    RaycastHit[] raycasts = Physics.RaycastAll(ray, Stats.Range * 20.0f, layerMask);
                    // RaycastAll returns hits in no guaranteed order, so they are sorted before
                    // the walk.
                    Array.Sort(raycasts, RaycastDepthSorter.Instance);
                    if (raycasts.Length > 0)
                    {
                        // The walk covers at most the first four hits. d, the damage scale, is
                        // multiplied by PenetrationFalloff after each hit the bullet passes
                        // through; falloff 0.5 gives 1, 0.5, 0.25.
                        int hitcount = Mathf.Min(4, raycasts.Length);
                        float newFalloff = falloffMultiplier / (float)hitcount;

                        for (int j = 0, i_end = hitcount; j < i_end; j++ )
                        {
                            RaycastHit hit = raycasts[j];
                            if (player.DamageHitinfo(hit, ray.direction, d, falloffMultiplier)) // true if bullet did not stop at this hit
                            {
                                d *= Stats.PenetrationFalloff;
                                hitcount++;
                            }
                            else
                                break;
                        }
                    }
                }
                else
                {
                    // Without penetration, only the first hit is damaged, at full scale.
                    if (Physics.Raycast(ray, out raycast, Stats.Range * 20.0f, layerMask))
                    {
                        player.DamageHitinfo(raycast, ray.direction, 1.0f, falloffMultiplier);
                    }
                }
			}
			// Statistics count one fired bullet per shot, whatever the pellet count.
			if (!ConnectionController.IsConnected || player.networkView.isMine)
			{
			    GameStatistics.OnFireBullet(player.CurrentWeaponType());
			}
		}
		else
		{
			// Damage enemys based on the player is in front of them
			int layerMask = 1 << 10 | 1 << 14;
			bool hit = false;
			// The sphere is centred one unit in front of the camera with a radius of Range times
			// 10.
			Vector3 target = player.MainCamera.transform.position + player.MainCamera.transform.forward;
			Collider[] enemys = Physics.OverlapSphere(target, Stats.Range * 10.0f, layerMask);
			// With fewer than two colliders, or with penetration, every collider in front is
			// damaged; otherwise only the nearest one in front is.
			if (enemys.Length < 2 || Stats.Penetration)
			{
                foreach (Collider enemy in enemys)
				{
					if (InFront(enemy.transform.position) && player.DamageCollider(enemy, ray.direction))
					{
						hit = true;
					}
				}
			} 
			else
			{
				// Find the closest enemy
				Collider closest = null;
				float distance = float.MaxValue;
                foreach (Collider enemy in enemys)
				{
					if (InFront(enemy.transform.position)) {
						float newDistance = Vector3.Distance(enemy.transform.position, player.MainCamera.transform.position);
						if (newDistance < distance) {
							distance = newDistance;
							closest = enemy;
						}
					}
				}

				if (closest != null && player.DamageCollider(closest, ray.direction)) {
					hit = true;
				}
			}

            if (hit)
            {
                if (prefab.SndMeleeHit) PlayWeaponSound(prefab.SndMeleeHit);
            }
            else
            {
                // Play a sound based on terrain hit
                layerMask = 1 << 14;
                // On a miss, only static geometry is checked: nearby geometry plays the thud clip,
                // and empty space plays the miss clip.
                enemys = Physics.OverlapSphere(target, Stats.Range * 10.0f, layerMask);
                if (enemys.Length != 0)
                {
                    if (prefab.SndMeleeThud) PlayWeaponSound(prefab.SndMeleeThud);
                }
                else
                {
                    if (prefab.SndMeleeMiss) PlayWeaponSound(prefab.SndMeleeMiss);
                }
            }
		}

        // The cost is clamped to what is available, so energy and magazine never go below zero;
        // for example, 1 round left with cost 2 leaves 0.
        if (Stats.Category == WeaponCategory.Melee)
        {
            player.CurEnergy -= Mathf.Min(player.CurEnergy, (float)Stats.AmmoCost);
            
        }
        else
            AmmoInMag.Value -= Mathf.Min(AmmoInMag.Value, Stats.AmmoCost);
		
        player.CurAccuracy += Stats.FireAccuracyImpact();
		AttackRateDelay = (int)Stats.FirerateDelay;
        // Flash and recoil last the attack sequence length plus six, counted down by FixedUpdate.
        LightFlashDelay = Stats.AttackSeqLen + 3 + 3;
        // Clearing this stops UpdateReload from completing a reload that this shot interrupted.
        isReloading = false;
        if (Stats.Category != WeaponCategory.Melee)
        {
            // A silent weapon still plays its fire clip at 0.1 volume but skips
            // player.WeaponFireSound.
            float soundVol = 0.1f; // In case of a silent weapon
            if (!Stats.IsSilent())
            {
                soundVol = 1.0f;
                player.WeaponFireSound();
            }
            if (prefab.SndFire) PlayWeaponSound(prefab.SndFire, soundVol);

        }
        // With more than one attack clip, shots cycle through them; otherwise the Fire clip is
        // used. A clip that is already playing is rewound instead of being queued again.
        AnimationClip attackAnimation = GetWeaponAnimation();
        if (attackAnimation != null)
        {
            if (weaponAnimation.IsPlaying(attackAnimation.name)) weaponAnimation.Rewind();
            else
            {
                weaponAnimation.CrossFade(attackAnimation.name, 0.05f);
                weaponAnimation.PlayQueued("Idle");
            }
        }
        else
        {
            if (weaponAnimation.IsPlaying("Fire")) weaponAnimation.Rewind();
            else
            {
                weaponAnimation.Play("Fire");
                weaponAnimation.PlayQueued("Idle");
            }
        }
		DoWeaponAction(PlayerWeapon.WeaponAction.Fire);
	}
	/// <summary>
	/// Pitch is random between 0.95 and 1.2 unless randomPitch is false. The pitch and volume
	/// actually used are sent with the clip name so that other clients play the same sound.
	/// </summary>
	private void PlayWeaponSound(AudioClip soundClip, float volume = 1.0f, bool randomPitch = true)
	{
		weaponSounds.clip = soundClip;
		if (randomPitch)
			weaponSounds.pitch = UnityEngine.Random.Range(0.95f, 1.2f);
		else
			weaponSounds.pitch = 1.0f;
		weaponSounds.volume = volume;
		weaponSounds.Play();
		if (ConnectionController.IsConnected && !GameTime.IsPaused())
		{
			player.networkView.RPC("RPCPlayWeaponSound", RPCMode.Others, volume, weaponSounds.pitch, soundClip.name);
		}
	}

	public enum WeaponAction
	{
		Fire,
		Reload
	}

	public void DoWeaponAction(PlayerWeapon.WeaponAction action)
	{
		if (ConnectionController.IsConnected && !GameTime.IsPaused())
		{
			player.networkView.RPC("RPCWeaponAction", RPCMode.Others, (int)action);
		}
	}

	/// <summary>
	/// Finds the clip by comparing names with the prefab's five clips in a fixed order, so the
	/// first match wins. An unknown name plays nothing.
	/// </summary>
	public void MultiplayerPlayWeaponSound(float volume, float pitch, string name) {
		weaponSounds.clip = null;
		if (prefab.SndFire != null && name == prefab.SndFire.name) {
			weaponSounds.clip = prefab.SndFire;
		} else if (prefab.SndMeleeHit != null && name == prefab.SndMeleeHit.name) {
			weaponSounds.clip = prefab.SndMeleeHit;
		} else if (prefab.SndMeleeMiss != null && name == prefab.SndMeleeMiss.name) {
			weaponSounds.clip = prefab.SndMeleeMiss;
		} else if (prefab.SndMeleeThud != null && name == prefab.SndMeleeThud.name) {
			weaponSounds.clip = prefab.SndMeleeThud;
		} else if (prefab.SndReload != null && name == prefab.SndReload.name) {
			weaponSounds.clip = prefab.SndReload;
		}
		
		if (weaponSounds.clip != null) {
			weaponSounds.volume = volume;
			weaponSounds.pitch = pitch;
			weaponSounds.Play();
		}
	}
	/// <summary>
	/// Returns null for zero or one clips. With three clips, successive shots use indices 1, 2, 0,
	/// 1 and so on.
	/// </summary>
	private AnimationClip GetWeaponAnimation()
	{
		if (prefab.attackAnimations.Length > 1)
		{
			return prefab.attackAnimations[++prevAnimationIndexer % prefab.attackAnimations.Length];
		}
        return null;
    }
	/// <summary>
	/// continued is true only when UpdateReload chains the next single round; a new call clears
	/// abortReload instead.
	/// </summary>
	public void Reload (bool continued = false) 
	{
		if (LightFlashDelay != 0 || AttackRateDelay != 0) return;
        if (IsPlayingReloadAnim()) return;
		if (!continued) abortReload = false;
        
		if (AmmoInMag.Value == Stats.AmmoSize) return;
		// With no reserve ammo, the player switches weapon only when the magazine is also empty.
		if (player.GetCategoryAmmo(Stats.Category) == 0) // No ammo
		{
			if (AmmoInMag.Value == 0) player.SwitchWeapon(1);
			return; // Exit
		}

        // If reloading entire mag, set ammo to 0 instantly
        if (Stats.ReloadType == ReloadType.Magazine)
        {
            // Rounds left in the magazine go back to the reserve first, so UpdateReload can later
            // take a full magazine from it.
            player.ModifyCategoryAmmo(Stats.Category, AmmoInMag.Value, false);
            AmmoInMag.Value = 0;
        }

		GunCocked = true;
		isReloading = true;
		player.SetScopeMode(false);
        if (Stats.ReloadType == ReloadType.Magazine)
        {
            // Clip speed is set so the clip lasts ReloadTime, then scaled by the player's
            // modifier. A 2 s clip with ReloadTime 1.5 plays at 1.33; ReloadTime 0 keeps the
            // clip's own length.
            float newSpeed = 1.0f;
            float newTime = Stats.ReloadTime;
            if (newTime > 0)
            {
                float length = (float)weaponAnimation["Reload"].length;
                newSpeed = length / newTime;
            }
            newSpeed *= player.reloadSpeedModifier;
            weaponAnimation.CrossFade("Reload");
            weaponAnimation["Reload"].speed = newSpeed;
            weaponAnimation.CrossFadeQueued("Idle");
        }
        else if (Stats.ReloadType == ReloadType.SingleRound)
        {
            // Chained rounds replay Reload only; the first round plays Reload_Start and then Idle.
            if (continued && !abortReload) weaponAnimation.CrossFade("Reload");
            else
            {
                weaponAnimation.CrossFade("Reload_Start");
                weaponAnimation.CrossFadeQueued("Idle");
            }
        }
        PlayWeaponSound(prefab.SndReload, 1.0f, false);
		DoWeaponAction(PlayerWeapon.WeaponAction.Reload);
	}

	/// <summary>
	/// Single-round reloads count any of their three clips as reloading, so gates hold through the
	/// start and end clips.
	/// </summary>
	bool IsPlayingReloadAnim()
	{
        if (Stats.ReloadType == ReloadType.Magazine) return weaponAnimation.IsPlaying("Reload");
        else
        {
            if (weaponAnimation.IsPlaying("Reload")) return true;
            if (weaponAnimation.IsPlaying("Reload_Start")) return true;
            if (weaponAnimation.IsPlaying("Reload_End")) return true;
            return false;
        }
	}

    /// <summary>
    /// Acts once the reload clip has stopped. A magazine reload takes the lesser of AmmoSize and
    /// the reserve; AmmoSize 30 with 12 in reserve loads 12 and leaves 0. A single-round reload
    /// adds one round per pass and chains Reload(true) until the magazine is full, the reserve is
    /// empty or the reload is aborted, then plays Reload_End.
    /// </summary>
    private void UpdateReload()
    {
		if (!isReloading) return;
        if (IsPlayingReloadAnim()) return;

        isReloading = false;
        WeaponCategory category = Stats.Category;
		if (Stats.ReloadType == ReloadType.Magazine)
		{
			if (Stats.AmmoSize > player.GetCategoryAmmo(category)) {
				int reloadAmount = player.GetCategoryAmmo(category);
				AmmoInMag.Value = reloadAmount;
				player.ModifyCategoryAmmo(category, -reloadAmount, true);
			} else {
				AmmoInMag.Value = Stats.AmmoSize;
				player.ModifyCategoryAmmo(category, -Stats.AmmoSize, true);
			}
		}
		else if (Stats.ReloadType == ReloadType.SingleRound)
		{
            if (player.GetCategoryAmmo(category) > 0 && AmmoInMag.Value < Stats.AmmoSize)
            {
                player.ModifyCategoryAmmo(category, -1, true);
                AmmoInMag += 1;
            }

            if (AmmoInMag.Value < Stats.AmmoSize && player.GetCategoryAmmo(category) != 0 && !abortReload)
            {
                Reload(true);
            }
            else
            {
                weaponAnimation.CrossFade("Reload_End");
                weaponAnimation.CrossFadeQueued("Idle");
            }
		}
    }
}
