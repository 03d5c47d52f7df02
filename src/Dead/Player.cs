/*
 * Drives the local first-person player and its network copies. It turns HUD input into movement,
 * aiming, weapon switching, item use and firing; tracks health, energy, spread and per-category
 * ammunition; and routes damage, score, cash and experience into the statistics and progress
 * stores. Setup runs Awake, then DoAwake (at once offline, from Start when connected), which loads
 * character, weapons and items once through DoInitializations. Start then resets the session, and
 * StartGame unpauses and sets the Playing state. Online, the owning instance (networkView.isMine)
 * holds the real state, while proxies forward damage and rewards to it by RPC and mirror its
 * weapon, death and revive state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Dead
{

	[RequireComponent(typeof(CharacterController))]
	[AddComponentMenu("Scripts/Player/Player")]
	public class Player:MonoBehaviour
	{
		/// <summary>
		/// Degrees per second used to play out a queued turn; at 720 a 180-degree quick turn
		/// completes in 0.25 s of player time.
		/// </summary>
		private const float TurnSpeed = 180 * 4.0f;
		/// <summary>
		/// Spread added per degree of look rotation in a frame; a 20-degree swing adds 0.2.
		/// </summary>
		private const float RotAccuracyImpact = 0.01f;
		/// <summary>
		/// Spread added per unit of movement in a frame, after the movement has been scaled by
		/// delta time.
		/// </summary>
		private const float MovAccuracyImpact = 0.5f;

		/// <summary>
		/// Seconds spent lowering the old weapon at the start of a weapon change; also the base of
		/// ChangeWeaponDelay.
		/// </summary>
		const		float	HideWeaponTime			=	0.25f;
		/// <summary>
		/// Base time in seconds by which the new weapon has finished rising; ChangeWeapon adds any
		/// extra delay to it.
		/// </summary>
		const		float	DefaultShowWeaponTime	=	0.50f;
		/// <summary>
		/// Reach in world units for reviving another player, measured from the main camera.
		/// </summary>
		private const float MaxUseDistance = 2f;

		/// <summary>
		/// Set only for the instance that local input drives (offline, or the owner online); RPC
		/// handlers and other code act on the local player through it.
		/// </summary>
		public static Player Instance;
		
		/// <summary>
		/// Lazily filled cache of every Player in the scene; set to null whenever players join,
		/// leave or appear, so GetPlayers rebuilds it on next use.
		/// </summary>
		private static Player[] players;
		private static GameObject[] playerObjects;
		
		/// <summary>
		/// Restart flag that stays true for exactly one fixed step: BroadcastRestart raises
		/// toggleRestart, and FixedUpdate copies it here and then clears it.
		/// </summary>
		public static bool SharedInfo_RequireRestart;
		private bool toggleRestart;

		/// <summary>
		/// One-fixed-step flag in the same pattern, raised through WeaponFireSound.
		/// </summary>
		public static bool SharedInfo_PlayingFireSound;
		private bool toggleFireSound;
		
		public int MaxHealth = 100;
		public int MaxEnergy = 100;
		/// <summary>
		/// Multiplier for score, experience, cash and license drop chance. SetDifficulty overwrites
		/// it and ApplyBuffs multiplies into it, so buffs must be applied after the difficulty.
		/// </summary>
		private float rewardScale = 1f;
		public float reloadSpeedModifier = 1f;
		public CharacterController Collisions;
		public GameObject WarmupObject;
		public AudioSource[] musicContainers;
		/// <summary>
		/// Volumes the music sources had on the first SetMusic call; later volume settings scale
		/// these values, so repeated calls don't compound.
		/// </summary>
		private float[] orgMusicVolumes;
		
		/// <summary>
		/// Current health. Reaching 0 triggers Die, and any value below 1 turns further damage into
		/// a no-op and drives the death sequence in UpdateControls.
		/// </summary>
		public int CurHealth;
		public float CurEnergy;
		/// <summary>
		/// Current aim spread in degrees, kept between the current weapon's minimum and maximum
		/// impact by Update and raised by turning and moving in RotateTransform.
		/// </summary>
		public float CurAccuracy;
		
		/// <summary>
		/// Spawn position and rotation captured in DoAwake; Start and revive restore them with the
		/// height forced to 0.
		/// </summary>
		private Vector3 StartPos;
		private Vector3 StartRot;
		
		public ControlMapping controlMapping;
		
		public GameObject MainCamera;
		public GameObject WeaponCamera;
		public GameObject ScopeCamera;
		
		public int CurrentWeapon;
		/// <summary>
		/// Weapon being lowered during a change; Update's change handler animates it and finally
		/// deactivates it.
		/// </summary>
		private int PreviousWeapon;

		public int currentItem {get; private set;}
		private int previousItem;
		/// <summary>
		/// Index of the item whose "Use" animation is playing, or -1; Update hides the animation
		/// object once the clip stops and resets this.
		/// </summary>
		private int itemBeingUsed = -1;

		/// <summary>
		/// Number of frames spent recoiling, so that the same number of frames can later undo the
		/// recoil pitch.
		/// </summary>
		private float Recoil;
		/// <summary>
		/// Weapon-change timer in seconds. 0 means no change is in progress; any nonzero value
		/// blocks new changes and forces maximum spread.
		/// </summary>
		private float ChangeWeaponCounter;
		
		public PlayerWeapon[] weapons;

		public NestedLicenseList[] enemyDeathRewards;
		public NestedLicenseList[] bossDeathRewards;
		
		private PlayerItem[] items;
		/// <summary>
		/// Ammunition pooled per weapon category, indexed by the WeaponCategory value; Start
		/// creates 11 entries.
		/// </summary>
		private SafeInt[] categoryAmmunition;
		
		public AudioClip SndClick;
		public AudioClip SndPickup;
		public AudioClip SndChangeWeapon;

		[HideInInspector]
		public AudioSource playerAudio;

		[HideInInspector]
		public AudioSource weaponAudio;
		
		public SummaryScreen2 summaryScreen;
		
		public TimedEventController timedEvent;

		/// <summary>
		/// Reused for every outgoing hit, so each send overwrites the fields of the previous one.
		/// </summary>
		private DamageInfo myDamageInfo = new DamageInfo();
		
		/// <summary>
		/// Counts fixed steps; incremented once per FixedUpdate.
		/// </summary>
		private ulong Swing1;

		public CharacterState CharacterState { get { return currentState; } }
		
		private CHitMarking hitEffects;
		private int averageSpeedIndex;
		/// <summary>
		/// Ring buffer of the last 10 per-frame movement magnitudes, written by RotateTransform at
		/// averageSpeedIndex.
		/// </summary>
		private float[] averageSpeed;
		
		/// <summary>
		/// Starts at float.MinValue so the first critical or headshot yell always plays.
		/// </summary>
		private float lastCriticalSound = float.MinValue;
		public float CriticalSoundDelay = 1.0f;
		
		/// <summary>
		/// Camera shake state: TakeDamage sets the impact force and the hit time, and
		/// RotateTransform eases both back toward zero.
		/// </summary>
		private Vector3 damageImpactForce = Vector3.zero;
		private Vector3 damageRotAmount = Vector3.zero;
		
		/// <summary>
		/// Stage of the fall-and-rise animation handled in UpdateControls; only Standing lets input
		/// through.
		/// </summary>
		private enum PlayerPose
		{
			Falling =0,
			Rising,
			Standing,
		}


		private PlayerHUD hud;
		private IngameMenu menu;
		private bool isWaveConnected;
		/// <summary>
		/// Degrees of queued yaw still to turn. Each quick-turn request adds 180, wrapped below
		/// 360, and RotateTransform spends it at TurnSpeed.
		/// </summary>
		private float turnTarget;

		public AnimationCurve SlowmotionCurve;
		public AudioClip SlowmotionSound;
		private AudioSource slowmotionSource;
		public static float EyeHeight = 1.8f;

		private float damageTime;
		public bool allowedToRevive = true;
		private Player.PlayerPose activePose = Player.PlayerPose.Standing;
		/// <summary>
		/// When false, UpdateControls still runs but reads no HUD input, so the player stands
		/// still.
		/// </summary>
		private bool userHasControll = true;
		
		private CharacterState currentState;
		private TimedEventController.EventButton reviveOtherButton;
		
		public PlayerRecorder recorder;
		
		internal PlayerCharacter characterModel;
		internal FpsHandAsset characterHands;
		public LineRenderer line;
		
		/// <summary>
		/// Damps an additive correction that keeps changing direction. Each sign flip halves the
		/// step applied, and two steps in the same direction restore it to full. Starting from sign
		/// 0, amounts +1, -1, +1, +1 give coefficients 0.5, 0.25, 0.125, 1.
		/// </summary>
		private class DampingAdjuster {
			private float _sign;
			private float _coeff;
			
			public DampingAdjuster() {
				this._sign = 0f;
				this._coeff = 1f;
			}
			
			/// <summary>
			/// Writes fIn plus the damped amount to fOut; passing the same variable for both adds
			/// the damped amount in place.
			/// </summary>
			public void Adjust(ref float fOut, float fIn, float fAmt) {
				float newSign = Mathf.Sign(fAmt);
				if (newSign != this._sign) {
					_coeff *= 0.5f;
					this._sign = newSign;
				} else {
					_coeff = 1f;
				}
				fOut = fIn + _coeff * fAmt;
			}
		};
		private DampingAdjuster adjAimX = new DampingAdjuster();
		private DampingAdjuster adjAimY = new DampingAdjuster();

		private bool isInitialized = false;
		public static int CharCounter;
		private float ShowWeaponTime = 1f;
		private float ChangeWeaponDelay = 0.5f;

		public bool DoAutoFire;

		/// <summary>
		/// Sorts the incoming damage direction into one of four hit markers and shows it. The
		/// reference is the player's forward, turned -12 degrees about up and flattened; the
		/// flattened opposite of the damage direction is compared with it. A dot of at least 0.5 in
		/// magnitude (about 60 degrees when horizontal) picks back or forward. Otherwise the
		/// counter-clockwise angle from the reference to the source picks left when it is at most
		/// pi, and right when it is larger. Without a hit-marker component, the raw direction comes
		/// back unchanged.
		/// </summary>
		void BloodSplatterHitEffect(Vector3 direction,out Vector3 hitDirection)
		{
			hitDirection = direction;

			if (hitEffects)
			{
				if (direction.sqrMagnitude != 0.0f)
					direction.Normalize();

				hitDirection = Quaternion.AngleAxis(-12.0f, Vector3.up) * transform.forward;
				hitDirection.y = 0.0f;

				if (hitDirection.sqrMagnitude != 0.0f)
					hitDirection.Normalize();

				direction.y = 0.0f;

				float dot = Vector3.Dot(hitDirection, -direction);

				if (Mathf.Abs(dot) >= 0.5f)
				{
					if (dot > 0.0f)
					{
						hitDirection = Vector3.back;
					}
					else
					{
						hitDirection = Vector3.forward;
					}

				}
				else
				{
					float angle1 = Mathf.Atan2(hitDirection.z, hitDirection.x);
					float angle2 = Mathf.Atan2(-direction.z, -direction.x);

					if (angle1 < 0.0f)
						angle1 += 2.0f * Mathf.PI;

					if (angle2 < 0.0f)
						angle2 += 2.0f * Mathf.PI;

					// Example: a reference at 0 rad and a source at 1.5 rad give 1.5, so left; a
					// source at -1.5 wraps to 4.78 and gives right.
					angle2 -= angle1;

					if (angle2 < 0.0f)
						angle2 += 2.0f * Mathf.PI;

					if (angle2 <= Mathf.PI)
					{
						hitDirection = Vector3.left;
					}
					else
					{
						hitDirection = Vector3.right;
					}
				}

				hitEffects.Hit(hitDirection);
			}
		}
		
		public void ShowDamageEffect(Vector3 direction)
		{
			hitEffects.Hit(direction);
		}
		
		/// <summary>
		/// Applies incoming damage on the owning instance. A dummy model ignores it, a network
		/// proxy forwards it to the owner by RPC, and a dead player (health below 1) takes nothing.
		/// After the upgrade reduction, the removed health is capped at what remains: 30 health hit
		/// for 50 loses 30, reaches exactly 0 and triggers Die. Default-type damage also starts a
		/// camera shake from the marker direction.
		/// </summary>
		void TakeDamage(PlayerDamageInfo damageInfo)
		{
			if (currentState == CharacterState.DummyModel)
			{
				return;
			}
			
			if (ConnectionController.IsConnected && !networkView.isMine)
			{
				networkView.RPC("RPCTakeDamage", RPCMode.Others, damageInfo.amount, damageInfo.destructivePower, damageInfo.direction, (int)damageInfo.type);
				return;
			}

			if(CurHealth < 1)
				return;

			// If the reduction cancels the whole amount, the early return below skips the marker,
			// sounds, flash and vibration.
			damageInfo.amount -= PlayerUpgrades.GetDamageReduction(damageInfo.amount);

			if (damageInfo.amount == 0)
				return;

			Vector3 direction;
			
			BloodSplatterHitEffect(damageInfo.direction,out direction);

			int removeHealth = System.Math.Min(CurHealth,damageInfo.amount);

			GameStatistics.OnHit(GameStatistics.Who.Player,GameStatistics.With.Any,removeHealth);
			CurHealth -= removeHealth;

			if (CurHealth == 0)
			{
				Die();
				CAudioManager.Instance.PlayPackage("PlayerDeath", transform.position);
			}
			else
			{
				CAudioManager.Instance.PlayPackage("PlayerPain", transform.position);
			}

			if(UserGameSettings.vibration)
				Handheld.Vibrate();
			
			hud.Flash();
			
			if (damageInfo.type == DamageType.Default)
			{
				damageTime = Time.time;
				// The marker direction's z and x are swapped into the force; Vector3.back gives a
				// force of (-1, 0, 0).
				damageImpactForce.x = direction.z;
				damageImpactForce.z = direction.x;
			}
		}
		
		/// <summary>
		/// Scales by rewardScale with rounding, so 150 at 1.5 becomes 225. Proxies send the scaled
		/// score to the owner, which records it in RPCAddScore.
		/// </summary>
		void AddScore(int score)
		{
			score = Mathf.RoundToInt(score * rewardScale);
			if(!ConnectionController.IsConnected || networkView.isMine)
				GameStatistics.OnScore(score);
			else
				networkView.RPC("RPCAddScore", RPCMode.Others, score);
		}

		public void ResetVirtualInput()
		{
			if(hud == null)
				return;

			hud.ResetJoysticks();
		}
		
		/// <summary>
		/// Rolls for a random license from the reward table for the current skull count; the count
		/// is used minus one as an index, so it must be between 1 and the table length. A chance of
		/// 25 succeeds when Random.value*100 is below about 25. The epsilon lets a chance of 100
		/// pass even when Random.value returns 1. The prize is added with its sub-licenses and
		/// announced by its localized name.
		/// </summary>
		public void CheckForLicenseDrop(float chancePercentage, bool boss = false)
		{

			chancePercentage *= rewardScale;

			License[] licenseList;

			if(!boss)
				licenseList = enemyDeathRewards[GlobalGameSettings.SkullCount-1].items;
			else
				licenseList = bossDeathRewards[GlobalGameSettings.SkullCount-1].items;

			if (licenseList.Length > 0 && chancePercentage > Random.value * 100.0f - float.Epsilon)
			{
				License license = licenseList[Random.Range(0, licenseList.Length)];

				AddLicenseToInventory(license);

				var equip = license as EquipOptionAsset;
				var name = equip != null ? equip.Option.translatedFullName() : license.name;
				
				CGuiMessageHandler.PostMessage(HUDMessage.Pickup, string.Format(PickupsLocalized.Instance._YouGot_Upper,"1",name));
			}
		}
		
		/// <summary>
		/// Applies rewardScale. The owner then adds the experience directly on boss waves and
		/// through ExperienceCalculator on other waves, while proxies forward the scaled value.
		/// </summary>
		void AddExperience(int experience)
		{
			experience = Mathf.RoundToInt(experience * rewardScale);
			
			if (!ConnectionController.IsConnected || networkView.isMine)
			{
				if (WaveManager.IsBosswave)
				{
					PlayerProgress.AddPlayerExperience(experience);
				}
				else
				{
					PlayerProgress.AddPlayerExperience(PlayerProgress.ExperienceCalculator(experience));
				}
			}
			else
			{
				networkView.RPC("RPCAddExperience",RPCMode.Others, experience);
			}
		}
		
		/// <summary>
		/// The two conditions are exact opposites, so cash is either accumulated locally or sent to
		/// the owner, never both.
		/// </summary>
		void AddCash(float amount)
		{
			amount *= rewardScale;

			if (!ConnectionController.IsConnected || networkView.isMine)
			{
				HandleAddCash(amount);
				
			}
			
			if (ConnectionController.IsConnected && !networkView.isMine)
			{
				networkView.RPC("RPCAddCash", RPCMode.Others, amount);
				
			}
		}

		/// <summary>
		/// Adds each sub-license recursively with its own count, then the license itself;
		/// sub-license counts are not multiplied by the parent's count. A bundle holding 2 of one
		/// license, added with count 1, adds 2 of that license and 1 of the bundle.
		/// </summary>
		private static void AddLicenseToInventory(License license, int count = 1)
		{
			for (var i = 0; i < license.SubLicenses.Length; ++i)
			{
				AddLicenseToInventory(license.SubLicenses[i].License, license.SubLicenses[i].Count);
			}
			
			PlayerProgress.AddConsumable(license.Hash, count);
		}
		
		/// <summary>
		/// Grants one of the hashed consumable. The "found" message appears only when the hash
		/// resolves to an item option; other licenses are added silently.
		/// </summary>
		private void RewardByLicenseReference(int hash)
		{
			ItemNamesLocalized itemNames = ItemNamesLocalized.Instance;

			int count = 1;

			PlayerProgress.AddConsumable(hash, 1);
			
			string found_message = (itemNames._Found) + " {0}";
			string message = null;

			EquipOptionAsset eq = EquipOptionAsset.Get(hash);
			ItemOptionAsset item = eq as ItemOptionAsset;
			if (item != null)
			{
				message = item.Option.translatedFullName().ToUpper(itemNames.culture);
			}
			
			if (message != null)
			{
				CGuiMessageHandler.PostMessage(HUDMessage.Pickup, string.Format(found_message, message));
			}
		}

		/// <summary>
		/// Collects fractional cash and pays out whole gold once the total exceeds 1, keeping the
		/// remainder. Adding 0.6 twice gives 1.2, pays 1 and leaves 0.2, while exactly 1.0 waits
		/// for more. Boss waves pay the raw amount; other waves go through GoldCalculator.
		/// </summary>
		private void HandleAddCash(float addAmount)
		{
			goldAccumelator += addAmount;
			
			if (goldAccumelator > 1)
			{
				int intAmount = Mathf.FloorToInt(goldAccumelator);
				
				if (WaveManager.IsBosswave)
					GameStatistics.OnGold(intAmount);
				else
					GameStatistics.OnGold(PlayerProgress.GoldCalculator(intAmount));
				
				goldAccumelator -= intAmount;
			}
		}
		
		float goldAccumelator;
		
		/// <summary>
		/// Sent from a proxy so the owning instance can count the kill and headshots in
		/// RPCTargetDied.
		/// </summary>
		public void TargetDied(int numHeadshots, int who, int with)
		{
			networkView.RPC("RPCTargetDied", RPCMode.Others, numHeadshots, who, with);
		}
		
		/// <summary>
		/// Adds ammo from a pickup to its weapon category; a negative subtype picks a random
		/// category from 0 to 10. The pickup is refused, and stays unclaimed, only when that
		/// category is already at or above its boosted cap. Otherwise the addition is clamped, so
		/// 55 of a 60 cap plus 10 ends at 60. Non-ammo pickups go to UnityHelper.Crash.
		/// </summary>
		void PickUp(PickUp pickup)
		{
			if (pickup.ItemType == PickupType.Ammo)
			{
				int type = pickup.SubType;
								
				if (type < 0)
					type = Random.Range(0, 11);
				
				var category = (WeaponCategory)type;
				
				if(!CanModifyCategoryAmmo(category,pickup.Amount,false))
					return;

				var localize = PickupsLocalized.Instance;
				
				string found_message = localize._FoundAmmo_Upper;

				switch(category)
				{
					case WeaponCategory.Pistol: found_message = localize._FoundPistolAmmo_Upper; break;
					case WeaponCategory.Shotgun: found_message = localize._FoundShotgunAmmo_Upper; break;
					case WeaponCategory.SMG: found_message = localize._FoundSMGAmmo_Upper; break;
					case WeaponCategory.Rifle: found_message = localize._FoundRifleAmmo_Upper; break;
					case WeaponCategory.Revolver: found_message = localize._FoundRevolverAmmo_Upper; break;
					case WeaponCategory.AssaultRifle: found_message = localize._FoundAssaultRifleAmmo_Upper; break;
					case WeaponCategory.Grenade: found_message = localize._FoundGrenade_Upper; break; 
					case WeaponCategory.RocketLauncher: found_message = localize._FoundRocket_Upper; break;
					case WeaponCategory.ThrowingWeapon: found_message = localize._FoundThrowingAmmo_Upper; break;
				}

				ModifyCategoryAmmo(category,pickup.Amount,true);
				CGuiMessageHandler.PostMessage(HUDMessage.Pickup, string.Format(found_message, pickup.Amount));
			}
			else
			{
				UnityHelper.Crash("Can only pick up ammo!");
			}
			
			pickup.didPickup = true;
			CAudioManager.PlayClip(SndPickup, transform.position);
		}


		
		/// <summary>
		/// Resets every item count to the acquired amount capped by the carry limit; 7 owned with a
		/// limit of 5 gives 5.
		/// </summary>
		void ReloadItemCounts()
		{
			for(int i = 0; i < items.Length; i++)
			{
				var maxCount = GetMaxItemCount(items[i].prefab);
				int count = Mathf.Min(maxCount,PlayerProgress.GetAcquired(items[i].id, false));
				items[i].count = count;
			}
		}
		
		/// <summary>
		/// Ends the statistics session and raises the restart flag before restarting, so the flag
		/// is published on the next fixed step.
		/// </summary>
		public void BroadcastRestart()
		{
			GameStatistics.EndSession();
			toggleRestart = true;
			Restart();
		}
		
		/// <summary>
		/// Re-runs Start, which resets health, ammo, items, position and statistics; the current
		/// weapon restarts afterwards.
		/// </summary>
		public void Restart()
		{
			Start();
			currentState = CharacterState.Playing;
			hud.ShowGUI(true);
			weapons[CurrentWeapon].Restart();
		}
		
		public void WeaponFireSound()
		{
			toggleFireSound = true;
		}
		
		void SetupScopeCamera()
		{
			UnityHelper.SetActive(ScopeCamera, false);
		}
		
		/// <summary>
		/// Builds the weapon list from the loadout, skipping ids whose prefab fails to load. At
		/// least one must load, because the first weapon is activated at once. Character hands,
		/// when present, are swapped into each prefab's hand mesh, so InitializeCharacter must run
		/// first. The owner sets up the HUD and spawns ammo drops, while a proxy only puts the
		/// first weapon on its character model.
		/// </summary>
		void InitializeWeapons(PlayerLoadout loadout)
		{
			var list = new List<PlayerWeapon>();
			
			var resourceLoader = ResourceLoader.Instance;

			foreach (var weapon_id in loadout.Weapons.ToStandardArray())
			{
				var prefab = resourceLoader.LoadAs<WeaponPrefab>(weapon_id);
				
				if (prefab != null)
				{
					var weapon = new PlayerWeapon(this, prefab, weapon_id);
						
					if (characterHands != null && characterHands.mesh != null)
						SkinnedMeshSwapper.replace(
							prefab.transform, 
							prefab.handMesh,
							characterHands.mesh,
							characterHands.getAnimationOverride(weapon_id)
						);


					list.Add(weapon);
				}
			}
			
			weapons = list.ToArray();
			
			CurrentWeapon = 0;
			weapons[CurrentWeapon].SetActive(true);
			weapons[CurrentWeapon].Position = weapons[CurrentWeapon].Origin;
			
			if (!ConnectionController.IsConnected || networkView.isMine)
			{
				hud.InitializeWeapons(weapons.Length);
				for (int i = 0; i < weapons.Length; i++)
				{
					hud.LoadWeapon(i, weapons[i].Prefab());
					PickUp ammoDrop = weapons[i].Prefab().ammoDrop;
					if(ammoDrop != null)
					{
						ammoDrop.SubType = (int)weapons[i].Stats.Category;
						ammoDrop.transform.parent = null; // have to disconnect here because SetItemDrops requires the PickUp to have no parent
						// With fewer than six weapons each ammo drop is instantiated twice,
						// otherwise once, before all tagged drops are handed to the enemy drop
						// setup.
						if(weapons.Length < 6)
						{
							GameObject.Instantiate(ammoDrop.gameObject);
						}
						GameObject.Instantiate(ammoDrop.gameObject);
					}
				}
				GameObject[] itemDrops = GameObject.FindGameObjectsWithTag("ItemDrop");
				CEnemy.SetItemDrops(itemDrops);
				ShantyBoss.SetItemDrops(itemDrops);
			}
			else
			{
				characterModel.SetWeapon(weapons[CurrentWeapon].Category(), weapons[CurrentWeapon].Prefab().LowPolly);
			}
		}
		
		/// <summary>
		/// Carry limit for an item: the carry count from its stats plus the upgrade bonus for its
		/// type and subtype. Type and subtype pairs not listed fall back to 2.
		/// </summary>
		private int GetMaxItemCount(ItemPrefab itemPrefab)
		{
			ItemType itemType = itemPrefab.Stats.Type;
			int subType = itemPrefab.Stats.SubType;
			
			int value = 2;
			
			switch(itemType)
			{
			case ItemType.Heal:
				if(subType == (int)HealType.Bandage)
				{
					value = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease((int)UpgradeType.CarryBandage);
				}
				else if(subType == (int)HealType.MedKit)
				{
					value = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease((int)UpgradeType.CarryMedkit);
				}
				else if(subType == (int)HealType.Kit)
				{
					value = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease((int)UpgradeType.CarryKit);
				}
				break;
			case ItemType.Grenade:
				if(subType == (int)GrenadeType.Frag)
				{
					value = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease((int)UpgradeType.CarryFragNades);
				}
				else if(subType == (int)GrenadeType.Motion)
				{
					value = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease((int)UpgradeType.CarryMotionNades);
				}
				else if(subType == (int)GrenadeType.Flash)
				{
					value = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease((int)UpgradeType.CarryFlashNades);
				}
				else if(subType == (int)GrenadeType.Trip)
				{
					value = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease((int)UpgradeType.CarryTripNades);
				}
				else if(subType == (int)GrenadeType.Vortex)
				{
					value = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease((int)UpgradeType.CarryVortexNades);
				}
				break;
			case ItemType.Buff:
				if(subType == (int)BuffType.DmgBuff)
				{
					value = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease((int)UpgradeType.CarryDamageBuffs);
				}
				else if(subType == (int)BuffType.SpeedBuff)
				{
					value = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease((int)UpgradeType.CarrySpeedBuffs);
				}
				break;
			case ItemType.Revive:
				if(subType == 0)
				{
					value = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease((int)UpgradeType.CarryEnhancedRevive);
				}
				break;
			case ItemType.SlowTime:
				if(subType == 0)
				{
					value = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease((int)UpgradeType.CarryKungFuSlow);
				}
				break;
				
			}
			
			return value;
		}
		
		void InitializeItems(PlayerLoadout loadout)
		{
			var list = new List<PlayerItem>();
			var resourceLoader = ResourceLoader.Instance;

			foreach (var item_id in loadout.Items.ToStandardArray())
			{
				var prefab = resourceLoader.LoadAs<ItemPrefab>(item_id);
				
				if (prefab != null)
				{
					int maxCount = GetMaxItemCount(prefab);
					int count = Mathf.Min(maxCount,PlayerProgress.GetAcquired(item_id, false));
					list.Add(new PlayerItem(item_id, count, prefab, this));
				}
			}
			
			items = list.ToArray();
			
			// Selects the first item with a nonzero count, or index 0 when every count is zero or
			// there are no items.
			currentItem = System.Array.FindIndex(items, item => item.count != 0);
			if(currentItem < 0)
				currentItem = 0;
		}

		/// <summary>
		/// Builds the character model from the loadout and sets maximum health and energy from its
		/// stats plus health upgrades; a base of 100 with a modifier of 20 gives 120. A missing
		/// asset returns early, leaving the inspector defaults and no character model.
		/// </summary>
		private void InitializeCharacter(PlayerLoadout loadout) 
		{
			var character = ResourceLoader.Instance.Load(loadout.Character.Value) as CharacterAsset;
			
			if (character == null)
				return;
			
			characterModel = new PlayerCharacter(this, character);
			characterHands = character.Hands;

			if (currentState == CharacterState.DummyModel)
			{
				characterModel.ShowCharacter(false);
			}
			
			MaxHealth = character.Stats.MaxHealth + PlayerUpgrades.GetModifiedHealth(character.Stats.MaxHealth);
			MaxEnergy = character.Stats.MaxEnergy;
			
			PlayerUpgrades.AddUppgrades(character.Stats);
		}
		
		/// <summary>
		/// Runs character, weapon and item setup only once. The order matters because weapon setup
		/// uses the character's hands and model.
		/// </summary>
		public void DoInitializations(PlayerLoadout loadout)
		{
			if (isInitialized)
				return;

			InitializeCharacter(loadout);
			InitializeWeapons(loadout);
			InitializeItems(loadout);

			isInitialized = true;
		}

		/// <summary>
		/// Offline, initialization happens here; online, DoAwake runs from Start instead. Every
		/// instance is reparented under the "Root" object and starts in the Loading state.
		/// </summary>
		void Awake()
		{
			if(!ConnectionController.IsConnected || networkView.isMine)
			{
				Instance = this;
			}

			if(!ConnectionController.IsConnected)
				DoAwake();

			transform.parent = GameObject.Find("Root").transform;

			currentState = CharacterState.Loading;
		}

		/// <summary>
		/// Creates the weapon audio source on the first request and returns the same one
		/// afterwards.
		/// </summary>
		public AudioSource GetWeaponAudioSource()
		{
			if (weaponAudio == null)
			{
				weaponAudio = gameObject.AddComponent<AudioSource>();
			}

			return weaponAudio;
		}
		
		/// <summary>
		/// Shared setup for owner and proxies: wires the HUD and menu, prepares the audio sources
		/// and loads the loadout. For the owner it also sets up the cameras and the revive button.
		/// The owner sends its encoded loadout as Base64 so proxies on other machines build
		/// matching weapons through RPCDoInitializations. Offline, the game stays paused until
		/// StartGame.
		/// </summary>
		void DoAwake()
		{
			GameTime.SetSlowmotionCurve(SlowmotionCurve);
			
			hud = GetComponent<PlayerHUD>();
			hud.Player = this;

			menu = GetComponent<IngameMenu>();
			menu.Player = this;

			Screen.sleepTimeout = SleepTimeout.NeverSleep; // avoid screen dim while playing
			
			if(!ConnectionController.IsConnected || networkView.isMine)
			{
				WeaponCamera = MainCamera.transform.FindChild("WeaponCamera").gameObject;
				SetupScopeCamera();

				// hide UI layer from world camera
				MainCamera.camera.cullingMask = ~((1 << GuiScreen.GUILayer) | (1 << 8));
				
				reviveOtherButton = timedEvent.GetButton(false);
				reviveOtherButton.ButtonIndex = (int)IngameHUD.ButtonID.TimedEventButton;
			}
			
			if (playerAudio == null)
			{
				playerAudio = gameObject.AddComponent<AudioSource>();
			}
			
			if (slowmotionSource == null)
			{
				slowmotionSource = gameObject.AddComponent<AudioSource>();
			}
			
			slowmotionSource.ignoreListenerVolume = true;
			slowmotionSource.loop = true;
			slowmotionSource.clip = SlowmotionSound;
			// The slow-motion loop starts disabled; Update enables it only while the time scale is
			// neither 0 nor 1.
			slowmotionSource.playOnAwake = true;
			slowmotionSource.enabled = false;
			
			PlayerUpgrades.Initialize();
			
			var loadout = PlayerProgress.Loadout;
			
			DoInitializations(loadout);
			
			if (ConnectionController.IsConnected && networkView.isMine)
				using (var stream = new System.IO.BinaryWriter(new System.IO.MemoryStream()))
				{
					loadout.Encode(stream);
					var data = ((System.IO.MemoryStream)stream.BaseStream).ToArray();
					var stringdata = System.Convert.ToBase64String(data);
					networkView.RPC("RPCDoInitializations",RPCMode.Others, stringdata);
				}
			
			hud.SetupGUI();
			
			StartPos = transform.position;
			StartRot = transform.localEulerAngles;
			
			hitEffects = GetComponent<CHitMarking>();
			// Ten movement samples, all starting at zero.
			averageSpeed = new float[10];
			
			for (int i = 0; i < averageSpeed.Length; i++)
			{
				averageSpeed[i] = 0.0f;
			}

			if (!ConnectionController.IsConnected || networkView.isMine)
			{
				UpdateWeaponGraphics();
				
				if (!ConnectionController.IsConnected)
					GameTime.SetPaused(true);
				
				SetMusic(false, UserGameSettings.activeMusicVolume);
				timedEvent.EndEvent();
			}

			float SFXVol = UserGameSettings.isAudioMuted ? 0f : UserGameSettings.activeAudioVolume;
			AudioListener.volume = SFXVol;
		}
		
		/// <summary>
		/// Clears the statics so the next scene rebuilds them; proxies leave them alone.
		/// </summary>
		void OnDestroy()
		{
			if(!ConnectionController.IsConnected || networkView.isMine)
			{
				Instance = null;
				playerObjects = null;
				players = null;
			}
		}
		
		/// <summary>
		/// Draws the spread cone at the aim point in the editor. Its radius is distance times
		/// tan(CurAccuracy), so 5 degrees at 10 units gives about 0.87.
		/// </summary>
		void OnDrawGizmos()
		{
			if (MainCamera != null)
			{
				var ray = new Ray(MainCamera.transform.position, MainCamera.transform.forward);
				var hi = new RaycastHit();
				const float MAX_AIM_DISTANCE = 10.0f;
				var drawSphereCenter = ray.origin + ray.direction * MAX_AIM_DISTANCE;
				var drawSphereRadius = MAX_AIM_DISTANCE * Mathf.Tan(CurAccuracy * Mathf.Deg2Rad);
				
				if (Physics.Raycast(ray, out hi, MAX_AIM_DISTANCE))
				{
					drawSphereCenter = hi.point;
					drawSphereRadius = hi.distance * Mathf.Tan(CurAccuracy * Mathf.Deg2Rad);
				}
				
				Color color = Gizmos.color;
				Gizmos.color = Color.red;
				Gizmos.DrawWireSphere(drawSphereCenter, drawSphereRadius);
				Gizmos.color = color;
			}
		}
		
		/// <summary>
		/// Resets the session: first weapon, start ammo, item counts, full health and energy,
		/// maximum spread, and the spawn pose on the ground. If a saved session exists, it then
		/// replaces health, ammo and counters and resumes its wave. Restart calls this again.
		/// </summary>
		void Start()
		{
			if (ConnectionController.IsConnected)
			{
				DoAwake();
			}

			GameTime.Start();
			
			GameStatistics.StartSession();

			Recoil = 0;
			ChangeWeaponCounter = 0;
			
			// SetWeapon refuses the index already selected, so this starts a change only if
			// another weapon is current.
			SetWeapon(0);
			
			for (uint i = 0; i < weapons.Length; i++)
			{
				weapons[i].Start();
			}
			
			categoryAmmunition = SafeVariable.ToSafeArray(new int[11]);
			
			// The loop overwrites every entry with fresh start ammo, so the array built just above
			// only fixes the length at 11.
			for (int i = 0; i < 11; i++)
			{
				categoryAmmunition[i] = new SafeInt();
				categoryAmmunition[i].Value = WeaponStats.GetStartAmmo((WeaponCategory)i);
			}
			
			ReloadItemCounts();
			SetupPlayerItems(true);
			
			CurHealth = MaxHealth;
			CurEnergy = MaxEnergy;
			
			CurAccuracy = weapons[CurrentWeapon].MaxAccuracyImpact();
			
			transform.localEulerAngles = StartRot;
			
			StartPos.y = 0;
			
			transform.position = StartPos;
			
			activePose = PlayerPose.Standing;
			
			if (GameSessionBackup.HasPreviousSession())
			{
				LevelID hash;
				DifficultyValue difficultyHash;
				int wave;
				int health;
				int[] ammo;
				GameStatistics.Counters counters;
				
				GameSessionBackup.GetData(out hash, out difficultyHash, out wave, out health, out ammo, out counters);
				
				CurHealth = health;
				categoryAmmunition = SafeVariable.ToSafeArray(ammo);
				GameStatistics.Session.Add(counters);
				
				WaveManager.instance.StartWave(wave);
			}
		}

		/// <summary>
		/// Publishes and clears the one-step flags, so the SharedInfo values are true for exactly
		/// one fixed step after each request, and ticks the current weapon.
		/// </summary>
		void FixedUpdate()
		{
			// The input process happens here
			// its the only place where we are allowed to get input for
			// press and release events.

			hud.FixedUpdate();

			SharedInfo_RequireRestart = toggleRestart;
			toggleRestart = false;

			SharedInfo_PlayingFireSound = toggleFireSound;
			toggleFireSound = false;

			weapons[CurrentWeapon].FixedUpdate();
			Swing1++;
		}

		/// <summary>
		/// Per-frame logic: input delay, wave hookup, slow-motion audio, weapon update, controls,
		/// the weapon-change animation, item animation cleanup, spread decay, energy regeneration
		/// and statistics. Pausing, the in-game menu or the summary screen stops everything after
		/// the wave hookup.
		/// </summary>
		void Update()
		{
			// start input delay again if the game is paused
			if(GameTime.IsPaused())
			{
				// Input stays blocked for three frames after any paused frame, so the tap that
				// unpauses does not also act in the game.
				ticksUntilAllowInput = 3;
			}
			else if(ticksUntilAllowInput > 0)
			{
				ticksUntilAllowInput--;
			}

			if(!isWaveConnected && WaveManager.instance != null)
			{
				// Hooked only once, as soon as the wave manager exists.
				WaveManager.instance.AddListener(WaveManager.ListenerType.WaveCompleted, EventListener.CreateListener(gameObject, "OnWaveCompleted"));
				isWaveConnected = true;
			}
			
			if(GameTime.IsPaused() || menu.IsVisible || summaryScreen.IsActive)
			{
				slowmotionSource.enabled = false;
				return;
			}

			if (Time.timeScale == 0.0f || Time.timeScale == 1.0f)
			{
				slowmotionSource.enabled = false;
			}
			else
			{
				slowmotionSource.enabled = true;
				// Example: at time scale 0.5 and volume 1, the slow-motion loop plays at 0.5 and
				// other sounds at 0.25.
				slowmotionSource.volume = (1.0f - Time.timeScale) * UserGameSettings.activeAudioVolume;
				AudioListener.volume = Mathf.Pow(Time.timeScale, 2.0f) * UserGameSettings.activeAudioVolume;
			}

			weapons[CurrentWeapon].HandleFlash();
			weapons[CurrentWeapon].Update();
			
			#region Update Controls
			
			UpdateControls();
			
			#endregion

			#region Change Weapon Handler
			
			// Weapon-change timeline, advanced by delta time. Below HideWeaponTime the old weapon
			// sinks by counter*60*dt. Until ChangeWeaponDelay nothing moves. Until ShowWeaponTime
			// the new weapon rises. Then it snaps to its origin and the counter returns to 0. With
			// the defaults, the old weapon is hidden by 0.25 s and the new one is fully up at 0.5
			// s; a 1 s extra delay moves those times to 1.25 s and 1.5 s.
			if (ChangeWeaponCounter > 0)
			{
				float sf = 1.0f * Time.deltaTime;

				if (ChangeWeaponCounter < HideWeaponTime)
				{
					Vector3 newVector = new Vector3(0, ChangeWeaponCounter * 60 * sf, 0);
					Vector3 orgPos = weapons[PreviousWeapon].Origin;
					weapons[PreviousWeapon].Position = orgPos - newVector;
					
					ChangeWeaponCounter += sf;
				}
				else if (ChangeWeaponCounter < ChangeWeaponDelay)
				{
					ChangeWeaponCounter += sf;
				}
				else if (ChangeWeaponCounter < ShowWeaponTime)
				{
					Vector3 newVector = new Vector3(0, (ShowWeaponTime - ChangeWeaponCounter) * 60 * sf, 0);
					Vector3 orgPos = weapons[CurrentWeapon].Origin;
					weapons[CurrentWeapon].Position = orgPos - newVector;
					
					ChangeWeaponCounter += sf;

					if(!weapons[CurrentWeapon].IsActive())
					{
						// dont set new weapon active if we are in an event
						if (ConnectionController.IsConnected || !Player.Instance.timedEvent.isEventActive)
							weapons[CurrentWeapon].SetActive(true);
					}
					if(weapons[PreviousWeapon].IsActive() && PreviousWeapon != CurrentWeapon)
					{
						weapons[PreviousWeapon].SetActive(false);
					}
				}
				else
				{
					weapons[CurrentWeapon].Position = weapons[CurrentWeapon].Origin;
					ChangeWeaponCounter = 0;
				}
			}
			#endregion
			
			#region Item Usage Animation

			// Once the Use animation stops playing, its object is hidden and the item slot is
			// released.
			if(itemBeingUsed > -1 && itemBeingUsed < items.Length)
			{
				if(items[itemBeingUsed].animation != null && !items[itemBeingUsed].animation.IsPlaying("Use"))
				{
					UnityHelper.SetActive(items[itemBeingUsed].animation.gameObject, false);
					itemBeingUsed = -1;
				}
			}
			
			#endregion
			
			#region Accuracy Handle
			
			// Spread is forced to the maximum during a change and decays while above the minimum
			// with the scope off; otherwise it snaps to the minimum, so a scoped weapon always
			// aims at minimum spread.
			var minAccuracyImpact = weapons[CurrentWeapon].MinAccuracyImpact();
			var maxAccuracyImpact = weapons[CurrentWeapon].MaxAccuracyImpact();
			var accuracyStabilizationRate = weapons[CurrentWeapon].AccuracyStabilizationRate();

			if (ChangeWeaponCounter != 0)
			{
				CurAccuracy = maxAccuracyImpact;
			}
			else if(CurAccuracy > minAccuracyImpact && !IsScopeActive())
			{
				// Example: rate 10, dt 0.02 and spread 8 of a maximum 10 give a percent of 0.8 and
				// a drop of 0.2 + 0.2*1.6 = 0.52.
				var percent = CurAccuracy/maxAccuracyImpact;
				CurAccuracy -= (Time.deltaTime * accuracyStabilizationRate) + (Time.deltaTime * accuracyStabilizationRate) * percent * 2; // allow stronger stabalizing for high values, weaker if its closer to the minimum. This looks better and feels more balanced
				CurAccuracy = Mathf.Clamp(CurAccuracy,minAccuracyImpact,maxAccuracyImpact);
			}
			else
			{
				CurAccuracy = minAccuracyImpact;
			}
			
			if (line != null && line.enabled)
			{
				Vector3 vector = new Vector3(0, CurAccuracy, 0);
				line.transform.localEulerAngles = vector;
			}
			
			#endregion
			
			// Energy refills at 5 per real second regardless of slow motion, capped at the
			// maximum.
			CurEnergy = Mathf.Min(MaxEnergy, CurEnergy + Time.unscaledDeltaTime * 5);
			
			GameStatistics.Update(GameTime.ElapsedRealTime());
		}
		
		/// <summary>
		/// Offline only: saves health, ammo and session counters after each wave so that Start can
		/// resume the session from GameSessionBackup.
		/// </summary>
		public void OnWaveCompleted()
		{
			if (!ConnectionController.IsConnected)
			{
				GameSessionBackup.OnWave(GameStatistics.Level(), GlobalGameSettings.difficulty.enumValue, WaveManager.Wave, CurHealth, categoryAmmunition.ToStandardArray(), GameStatistics.Session);
				PlayerProgress.SaveSettings(false, PlayerProgress.ProgressArea.All);
			}

			// NOTE: Don't save the statistics here, it's saved in the update method
		}
		
		/// <summary>
		/// Enables or disables every music source and the slow-motion loop. A given volume scales
		/// each music source's original volume, so 0.5 on an original 0.8 gives 0.4, while the
		/// slow-motion source takes the volume directly.
		/// </summary>
		public void SetMusic(bool active, float? volume = null)
		{
			if (musicContainers == null || musicContainers.Length == 0)
				return;
			
			// First time? Store default settings
			if (orgMusicVolumes == null)
			{
				orgMusicVolumes = new float[musicContainers.Length];
				for (int i = 0; i < musicContainers.Length; i++)
				{
					orgMusicVolumes[i] = musicContainers[i].volume;
				}
			}
			
			for (int i = 0; i < musicContainers.Length; i++)
			{
				AudioSource musicContainer = musicContainers[i];
				
				musicContainer.enabled = active;
				
				if (volume.HasValue)
					musicContainer.volume = orgMusicVolumes[i] * volume.Value;
			}
			
			if (slowmotionSource != null)
			{
				slowmotionSource.enabled = active;
				if (volume.HasValue)
					slowmotionSource.volume = volume.Value;
			}
		}
		
		/// <summary>
		/// Replaces rewardScale and the revive rule, so any buff applied before this call is lost.
		/// </summary>
		public void SetDifficulty(DifficultyAsset difficulty)
		{
			rewardScale = difficulty.rewardScale;
			allowedToRevive = difficulty.playerCanRevive;
		}

		/// <summary>
		/// Multiplies into rewardScale; a difficulty of 1.5 and a buff of 2 give 3.
		/// </summary>
		public void ApplyBuffs(GlobalBuffs buffs)
		{
			rewardScale *= buffs.rewardScale;
		}
		
		/// <summary>
		/// Begins play: unpauses offline, starts music, shows the HUD, removes the warmup object,
		/// shows only the current weapon, hides all items and sets Playing. The owner then tells
		/// proxies to show its character.
		/// </summary>
		public void StartGame(bool reloadAnim)
		{
			if (!ConnectionController.IsConnected)
				GameTime.SetPaused(false);
			
			SetMusic(true, UserGameSettings.activeMusicVolume);
			
			if (weapons != null)
			{
				SetScopeMode(false);

				// reloadAnim has been added to the tutorial mission to avoid playing empty fire animation to early
				if(reloadAnim)
					weapons[CurrentWeapon].Restart();
			}
			
			hud.ShowGUI(true);
			
			if (WarmupObject)
				Destroy(WarmupObject);
			
			for (int i = 0; i < weapons.Length; i++)
			{
				weapons[i].SetActive(i == CurrentWeapon);
			}
			
			for (int i = 0; i < items.Length; i++)
			{
				items[i].SetActive(false);
			}
			
			currentState = CharacterState.Playing;
			
			if (ConnectionController.IsConnected && networkView.isMine)
				networkView.RPC("RPCShowCharacter", RPCMode.Others);
		}
		
		/// <summary>
		/// Drops the scope, plays the weapon's death and has the proxies show the death; the rest
		/// of the death sequence runs from UpdateControls.
		/// </summary>
		void Die()
		{
			SetScopeMode(false);
			
			weapons[CurrentWeapon].Die();
			
			if (ConnectionController.IsConnected && networkView.isMine)
				networkView.RPC("RPCDie", RPCMode.Others);
		}
		
		/// <summary>
		/// Runs once per death, because entering HandlingDeath makes later calls return. It offers
		/// an owned revive first, then a purchasable one, and otherwise ends the game.
		/// </summary>
		void HandleDeath()
		{
			if (currentState >= CharacterState.HandlingDeath)
				return;
			
			currentState = CharacterState.HandlingDeath;
			
			if (CanRevive())
			{
				menu.PromptRevive();
			}
			else if (CanPurchaseRevive())
			{
				RevivalPurchase();
			}
			else
			{
				DeterminEnding();
			}
		}
		
		public void Fall()
		{
			activePose = PlayerPose.Falling;
		}
		
		/// <summary>
		/// A non-instant rise is animated by UpdateControls; an instant one restores the spawn
		/// rotation and ground height at once.
		/// </summary>
		public void RiseUp(bool instant)
		{
			activePose = PlayerPose.Rising;
			
			if (instant)
			{
				activePose = PlayerPose.Standing;
				transform.localEulerAngles = StartRot;
				Vector3 pos = transform.position;
				pos.y = 0;
				transform.position = pos;
				activePose = PlayerPose.Standing;
			}
		}
		
		/// <summary>
		/// Always leaves scope mode, so taking control away cannot leave the scope camera on.
		/// </summary>
		public void SetPlayerControll(bool canControll,bool showHud)
		{
			SetScopeMode(false);
			userHasControll = canControll;
			hud.ShowGUI(showHud);
		}

		public void ShowWeapon(bool show)
		{
			weapons[CurrentWeapon].SetVisible(show);
		}

		/// <summary>
		/// Marks the player as awaiting death, which drops it from GetPlayersAlive, then shows the
		/// summary offline or runs the multiplayer ending.
		/// </summary>
		public void DeterminEnding()
		{
			currentState = CharacterState.AwaitingDeath;
			
			if (!ConnectionController.IsConnected)
			{
				ShowSummary(false);
			}
			else
			{
				MultiplayerEnding();
			}
		}
		
		public void ServerClosed()
		{
		}
		
		/// <summary>
		/// While teammates are still alive, the player sees a popup before the summary; either way,
		/// the other machines are told this player is finally down.
		/// </summary>
		public void MultiplayerEnding()
		{
			if (GetPlayersAlive() > 0)
			{
				var content = new GenericPopupContent(1);
				content.caption = "Your dead".ToUpper();
				content.message = "You died, but others are alive, disconect to leave game".ToUpper();
				content.buttonsText[0] = MenuLocalized.Instance.Get(MenuLocalizedID.Ok).ToUpper();
				content.buttonsResponses[0] = 1;
				content.callback = response =>
				{
					ShowSummary(false);
				};

				GenericPopup.Instance.EnqueuePopup(content);
			}
			else
			{
				ShowSummary(false);
			}
			
			networkView.RPC("RPCAwaitDeath", RPCMode.Others);
		}
		
		/// <summary>
		/// Counts players whose state is at most HandlingDeath, so a player that has reached
		/// AwaitingDeath is no longer counted; the local player is included while it qualifies.
		/// </summary>
		int GetPlayersAlive()
		{
			int alive = 0;
			
			if (players == null)
				GetPlayers();
			
			foreach (Player player in players)
			{
				if (player != null && player.currentState <= CharacterState.HandlingDeath)
				{
					alive++;
				}
			}
			
			return alive;
		}
		
		/// <summary>
		/// Clears pending popups, leaves the game paused, opens the summary and tries to show an
		/// interstitial ad before stopping the gameplay recording.
		/// </summary>
		public void ShowSummary(bool disconected)
		{
			ItemSale.Instance.ClearQueue();
			GenericPopup.Instance.ClearQueue();
			
			// Previous code "just works"(tm)
			GameTime.SetPaused(false, true);
			GameTime.SetPaused(true, false);
			
			UnityHelper.SetActive(summaryScreen.gameObject, true);
			summaryScreen.Setup(disconected);
			summaryScreen.SetActive(true, true);
			
			if (!showVideoAd())
			{
				
			}
			
			Everyplay.StopRecording();
		}
		
		static void EnableSound()
		{
			AudioListener.volume = UserGameSettings.activeAudioVolume;
			AudioListener.pause = false;
		}
		
		static void DisableSound()
		{
			AudioListener.volume = 0f;
			AudioListener.pause = true;
		}
		
		/// <summary>
		/// Installs a listener that restores sound when the ad reports "hide", then mutes and
		/// pauses audio only if an ad actually started. Returns whether one did.
		/// </summary>
		private static bool showVideoAd()
		{
			HZInterstitialAd.AdDisplayListener delgate = (string adState, string adTag) => {
				if(adState.Equals("hide"))
				{
					EnableSound();
				}
			};
			
			HZInterstitialAd.setDisplayListener(delgate);

			bool adWasPlayed = false;

			if (CCHeyzap.showInterstitial("default"))
			{
				adWasPlayed = true;
				DisableSound();
			}
			
			return adWasPlayed;
		}
		
		/// <summary>
		/// Both result callbacks restore sound whether or not the video played.
		/// </summary>
		private static void AdColonyCallback(bool didPlay)
		{
			// reenable game sounds
			EnableSound();
		}
			
		public void AdColonySuccess()
		{
			AdColonyCallback(true);
		}
			
		public void AdColonyFailure()
		{
			AdColonyCallback(false);
		}
		
		private void AdCallback(string message)
		{
			EnableSound();
		}
		
		/// <summary>
		/// Applies the control scheme to the HUD and the saved settings, the effect volume to the
		/// listener, and the music volume through SetMusic.
		/// </summary>
		public void SetOptions(ControlType controlType, float sfxVolume, float musicVolume)
		{
			hud.ChangeInputControl(controlType);
			UserGameSettings.activeController = controlType;
			AudioListener.volume = sfxVolume;
			SetMusic(true, musicVolume);
		}
		
		/// <summary>
		/// Refills health. For each weapon in list order, it calls AddAmmo with that weapon's list
		/// position as the category index and with its category's maximum minus the ammo in that
		/// slot.
		/// </summary>
		public void CheatWave()
		{
			CurHealth = MaxHealth;
			
			int i = 0;
			
			foreach (PlayerWeapon weapon in weapons)
			{
				var category = weapon.Category();
				var max = WeaponStats.GetMaxAmmo(category);
				var cur = categoryAmmunition[i].Value;
				
				AddAmmo(i, max - cur);
				
				i++;
			}
		}
		
		private bool _gotoPause = false;
		/// <summary>
		/// Losing focus queues a pause that UpdateControls consumes on its next run.
		/// </summary>
		void OnApplicationFocus(bool focusStatus)
		{
			if(!focusStatus) 
			{
				_gotoPause = true;
			}
		}

		private int ticksUntilAllowInput;
		/// <summary>
		/// Per-frame control. While dead, it rolls the view until the weapon's death finishes, then
		/// hands over to HandleDeath. While falling or rising, it animates the roll. Only when
		/// standing does it read input. At most one action runs per frame, in this priority: pause,
		/// scope, weapon switch, item switch, reload, item use, quick turn, revive, fire, restart.
		/// Movement and look apply every frame.
		/// </summary>
		void UpdateControls()
		{
			
			bool _pauseGamePause = false;
			if(_gotoPause) {
				_pauseGamePause = true;
				_gotoPause = false;
			}
			
			if(CurHealth < 1)
			{
				if(weapons[CurrentWeapon].IsDying())
				{
					float d = Time.deltaTime;
					var posvel = new Vector3(0.0f, 0.0f, 0.0f);
					var rotvel = new Vector3(0.0f, 0.0f, d * 50.0f);

					// localEulerAngles.z runs from 0 to 360, so the roll at 50 degrees per second
					// stops once it passes 75.
					if(Mathf.Abs(transform.localEulerAngles.z) <= 75.0f)
					{
						RotateTransform(posvel, rotvel);
					}
				}
				else
				{
					HandleDeath();
				}
			}
			else
			{
				
				if(activePose == PlayerPose.Falling)
				{
					float d = Time.deltaTime;
					var posvel = new Vector3(0.0f, 0.0f, 0.0f);
					// Falling rolls three times faster, at 150 degrees per second, up to 60.
					var rotvel = new Vector3(0.0f, 0.0f, d * 50.0f * 3);

					if(Mathf.Abs(transform.localEulerAngles.z) <= 60.0f)
					{
						RotateTransform(posvel, rotvel);
					}
				}
				else if(activePose == PlayerPose.Rising)
				{
					float d = Time.deltaTime;
					// Adds 3 degrees in the direction of the correction so the roll keeps closing
					// near zero. At z of 60 and dt of 0.02 the step is 0.02*6*(-63), about -7.6
					// degrees.
					float constantDirection = 3.0f * -transform.localEulerAngles.z / Mathf.Abs(-transform.localEulerAngles.z);
					var posvel = new Vector3(0.0f, 0.0f, 0.0f);
					var rotvel = new Vector3(0.0f, 0.0f, d * 6.0f * (-transform.localEulerAngles.z + constantDirection));

					if(Mathf.Abs(transform.localEulerAngles.z) > 1.0f)
					{
						RotateTransform(posvel, rotvel);
					}
					else
					{
						// Within 1 degree the roll is done, and the height is snapped back to the
						// ground.
						Vector3 pos = transform.position;
						pos.y = 0;
						transform.position = pos;

						activePose = PlayerPose.Standing;
					}
				}
				else
				{
					int weaponShift = 0;
					int fire = 0;
					int useItem = -1;
					int reviveOther = -1;
					bool reload = false;
					// Space triggers a restart, but only when no other action was requested.
					bool restart = Input.GetKeyDown(KeyCode.Space);
					
					bool pauseGame = _pauseGamePause;
					bool turn180 = false;
					bool scope = false;
					int shiftItem = 0;

					bool useCurrentItem = false;

					Vector3 position = new Vector3();
					Vector3 rotation = new Vector3();

					if(userHasControll && ticksUntilAllowInput == 0)
					{
						hud.GetInput(ref position, ref rotation, ref fire, ref reload, ref pauseGame, ref turn180, ref weaponShift, ref useItem, ref scope, ref shiftItem, ref useCurrentItem);

						Vector3 bestTarget;
						// Places the revive button over a dead teammate within reach and reads
						// whether it was pressed.
						if(CanReviveNearby(out bestTarget))
						{
							Vector3 reviveScreenpos = MainCamera.camera.WorldToScreenPoint(bestTarget);
							reviveOtherButton.Position = GUINavigator.ToUIManagerPosition(new Vector2(reviveScreenpos.x - reviveOtherButton.Texture.Width / 2, reviveScreenpos.y - reviveOtherButton.Texture.Height / 2));
							reviveOther = timedEvent.UpdateButton(reviveOtherButton, timedEvent.DrawButton(reviveOtherButton, timedEvent.reviveButton));
						}
					}

					// Firing or a fast turn (more than 10 in yaw) resets aim assist when
					// auto-targeting is off; otherwise auto-fire may shoot for the player.
					if ((fire > 0 || Mathf.Abs(rotation.y) > 10) && !GlobalGameSettings.difficulty.autoTargettingEnabled)
					{
						// need to reset the dampened changes at start of aim assist
						// so that you get immediate adjusting after firing
						PlayerAimAssist.Reset();
					}
					else if(DoAutoFire && GlobalGameSettings.difficulty.autoFireEnabled &&  UserGameSettings.autoFire && weapons[CurrentWeapon].AllowAutoFire())
					{
						fire = 1;
					}

					RotateTransform(position, rotation);

					if (pauseGame)
					{
						SetMusic(false, UserGameSettings.activeMusicVolume);
						hud.ShowGUI(false);
						menu.Pause();
					}
					else if (scope)
					{
						if (weapons[CurrentWeapon].HasScope() && !weapons[CurrentWeapon].IsReloading())
						{
							SetScopeMode(!IsScopeActive());
						}
					}
					else if (weaponShift != 0)
					{
						SwitchWeapon(weaponShift);
					}
					else if (shiftItem != 0)
					{
						SwitchItem(shiftItem);
					}
					else if (reload)
					{
						weapons[CurrentWeapon].Reload(false);
					}
					else if (useItem >= 0)
					{
						UseItem(useItem, false);
					}
					else if(useCurrentItem && currentItem >= 0){
						UseItem(currentItem, false);
					}
					else if (turn180)
					{
						// Queues half a turn; two requests before it plays out add up to 360,
						// which wraps to 0.
						turnTarget = (turnTarget + 180) % 360;
					}
					else if(reviveOther > -1)
					{
						if(reviveOther == reviveOtherButton.ButtonIndex)
						{
							Revive(true);
						}
					}
					else if (fire == 1 || fire == 2 && weapons[CurrentWeapon].IsAutomatic())
					{
						weapons[CurrentWeapon].Fire();
					}
					else if (restart)
					{
						BroadcastRestart();
					}
				}
			}
		}
		
		/// <summary>
		/// Applies one frame of look and movement. A nonzero roll is applied alone, which the death
		/// and fall animations use. Otherwise, rotation and movement are scaled by player delta
		/// time, and aim assist or auto-fire is decided. Queued quick turns and spread penalties
		/// are added and pitch is clamped to ±60 degrees. Finally, the character controller moves
		/// and the camera pitch and damage shake are set.
		/// </summary>
		void RotateTransform(Vector3 position, Vector3 rotation)
		{
			// Each recoiling frame adds the weapon's recoil pitch and counts up; the following
			// frames subtract it and count down, undoing the kick.
			if(weapons[CurrentWeapon].IsRecoiling())
			{
				Recoil++;
				rotation.x += weapons[CurrentWeapon].Recoil() * Mathf.Rad2Deg;
			}
			else if(Recoil > 0)
			{
				Recoil--;
				rotation.x -= weapons[CurrentWeapon].Recoil() * Mathf.Rad2Deg;
			}
			
			if (rotation.z != 0)
			{
				transform.Rotate(0, 0, rotation.z);
			}
			else
			{
				var deltaRotTime = GameTime.PlayerDeltaTime();
				rotation *= deltaRotTime;

				// Aim assist turns toward the tracked target by its angle in radians times a cap
				// of deltaTime*90, limited to 25; at dt 0.02 an angle of 0.1 adds 0.18 degrees. It
				// also nudges the pitch toward the target's upper body. Auto-fire is allowed when
				// the pitch is within 0.1 of the target and the aim distance is under 0.1.
				if(GlobalGameSettings.difficulty.autoAimEnabled) {
					PlayerAimAssist.UpdateAt(MainCamera.transform, 2.0f, 0.8f);
					bool doFire = false;
					bool closeToTarget = false;
					if(PlayerAimAssist.s_targetIsGood) {
						var target = PlayerAimAssist.s_lastTarget;
						
						var dir = MainCamera.transform.TransformDirection(new Vector3(0, 0, 1));
						var dirToTarget = target.which.transform.position - MainCamera.transform.position;
						var cross = Vector3.Cross(dir, dirToTarget);
						var angleToRotDown = Mathf.Acos(target.cos);
						if(cross.y < 0.0f) angleToRotDown = -angleToRotDown; // rotate to the otherside if cross prod is down
						// desire to cap the amount the target rotates ourselves, feels
						// terrible otherwise
						if(Mathf.Abs(angleToRotDown) > 0.015f) {
							// cap amount of rotation
							float cap = deltaRotTime * (360.0f / 4.0f); // in 4 seconds 360 degrees
							if(cap > 25.0f) cap = 25.0f;
							rotation.y += cap * angleToRotDown;
						}

						// check to see whether we are looking directly at the target first.
						closeToTarget = Mathf.Abs(target.aimDist) < 0.1f;
						
						// for the vertical case, because aiming rays are straight ahead of the
						// players direction, to aim at the correct spot we need to know
						// dist in the direction of the camera towards the player
						// (so its not just the distance along the ground, its the actual
						// up/down)
						// right now hardcoded to the upper body because we know where that will be
						var targetCol = target.which.GetComponentsInChildren<Collider>();
						float targetUpperBodyY = 1;
						foreach(var col in targetCol) {
							if(col.gameObject.name == "Enemy_Body") {
								// Marks a point 75 percent of the way up the body collider; a
								// target without one is treated as being at height 1.
								targetUpperBodyY = 0.25f * col.bounds.min.y + 0.75f * col.bounds.max.y;
							}
						}
						Vector3 cameraPos = MainCamera.transform.position;
						// Height of the aim ray at the target's distance, compared with the body
						// height to get the pitch correction.
						float rayheight = cameraPos.y + dirToTarget.magnitude * dir.y;
						float fAdjAimHeight = rayheight - targetUpperBodyY;
						
						if(Mathf.Abs(fAdjAimHeight) > 0.1f) {
							const float adjAccel = 10.0f;
							// Damped through DampingAdjuster so the pitch correction does not
							// oscillate around the target.
							adjAimX.Adjust(ref rotation.x,
							               rotation.x, -fAdjAimHeight*adjAccel*deltaRotTime);
						}
						else {
							doFire = true;
						}
					}
					DoAutoFire = doFire && closeToTarget;
				}
				else if (GlobalGameSettings.difficulty.autoTargettingEnabled) {
					DoAutoFire = hud.shouldAutoFire();
				}
				else {
					DoAutoFire = false;
				}

				// Spends at most TurnSpeed*dt of queued yaw per frame, 14.4 degrees at dt 0.02, so
				// 180 degrees plays out over about 12.5 frames.
				float moveTurn = Mathf.Min(turnTarget, TurnSpeed * deltaRotTime);
				turnTarget -= moveTurn;
				rotation.y += moveTurn;
				
				CurAccuracy += rotation.magnitude * RotAccuracyImpact;
				
				rotation.y = transform.localEulerAngles.y + rotation.y;
				rotation.x = MainCamera.transform.localEulerAngles.x - rotation.x;
				// Camera pitch, read as 0 to 360, is mapped to ±180 first, so 350 becomes -10
				// before the clamp.
				rotation.x = Mathf.Clamp(rotation.x > 180 ? rotation.x - 360 : rotation.x, -60.0f, 60.0f);
				
				transform.localEulerAngles = new Vector3(0, 0, 0); // removes z rotation
				transform.Rotate(0, rotation.y, 0);
				// Movement grows by the boost fraction, so a boost of 0.2 makes it 1.2 times
				// faster.
				position += position * PlayerUpgrades.GetBoostedMovespeed(1.0f);
				float moveMagnitude = position.magnitude;
				position *= deltaRotTime;
				
				CurAccuracy += position.magnitude * MovAccuracyImpact;
				
				Vector3 motion = new Vector3(0, 0, 0);
				motion = transform.forward * position.z;
				motion += transform.right * position.x;
				motion += transform.up * position.y;

				bool useGravity = PlayerPrefsUtility.GetBoolValue(PlayerPrefsUtility.UseGravity, false);
				
				if (useGravity)
				{
					motion += Physics.gravity;
				}
				else
				{
					// Without gravity, the motion pulls the player back to height 0 each frame.
					motion.y = -transform.position.y; // temp fix for players falling through ground
				}
				
				GameStatistics.OnMove(motion.magnitude);
				
				Collisions.Move(motion);
				
				transform.localEulerAngles = new Vector3(0, rotation.y, 0);
				MainCamera.transform.localEulerAngles = new Vector3(rotation.x, 0, 0);


				// more here, when taking damage.
				if (damageImpactForce != Vector3.zero)
				{
					// The previous frame's shake rotation is undone before the new one is applied,
					// so the shake never accumulates in the camera pitch.
					MainCamera.transform.Rotate(new Vector3(-damageRotAmount.x, -damageRotAmount.y, -damageRotAmount.z));
					// Both terms ease toward zero as time since the hit grows; one second after
					// the hit, the impact force is fully zero.
					damageImpactForce = Vector3.Lerp(damageImpactForce, Vector3.zero, Time.time - damageTime);
					damageRotAmount = Vector3.Lerp(damageRotAmount, damageImpactForce * 35, (Time.time - damageTime) * 4);
					MainCamera.transform.Rotate(new Vector3(damageRotAmount.x, damageRotAmount.y, damageRotAmount.z));
				}
				
				#region AverageSpeed
				
				// Recorded before delta-time scaling, so the samples hold boosted input speed
				// rather than distance.
				averageSpeed[averageSpeedIndex] = moveMagnitude;
				averageSpeedIndex = (averageSpeedIndex + 1) % averageSpeed.Length;
				
				#endregion
			}
		}
		
		/// <summary>
		/// Mean of the ten samples; during the first ten frames it still includes the initial
		/// zeros.
		/// </summary>
		private float GetAverageSpeed()
		{
			float averageMovSpeed = 0;
			
			for (int i = 0; i < averageSpeed.Length; i++)
			{
				averageMovSpeed += averageSpeed[i];
			}
			
			return averageMovSpeed / averageSpeed.Length;
		}
		
		/// <summary>
		/// The scope camera's active state is the only record of scope mode.
		/// </summary>
		bool IsScopeActive()
		{
			return UnityHelper.IsActive(ScopeCamera);
		}
		
		/// <summary>
		/// Swaps the weapon camera for the scope camera and sets the field of view to the weapon's
		/// scope value or to 45; the HUD gets the ratio, such as 15/45 = 0.33. Does nothing when
		/// the mode already matches.
		/// </summary>
		public void SetScopeMode(bool enabled)
		{
			if (IsScopeActive() == enabled)
				return;
			
			UnityHelper.SetActive(ScopeCamera, enabled);
			UnityHelper.SetActive(WeaponCamera, !enabled);
			
			var scopedFov = weapons[CurrentWeapon].ScopeFov();
			var defaultFov = 45.0f;
			MainCamera.camera.fieldOfView = enabled ? scopedFov : defaultFov;
			
			hud.ShowScope(enabled, scopedFov / defaultFov);
		}
		
		/// <summary>
		/// Changes the weapon.
		/// </summary>
		/// <param name="weapon">Weapon.</param>
		/// <returns>True if succeeded, otherwise false.</returns>
		bool SetWeapon(int weapon)
		{
			// Refused while a change is animating, for an index out of range, or for the weapon
			// already held. Otherwise the change animation starts and the owner tells proxies by
			// RPC.
			if (ChangeWeaponCounter != 0)
				return false;
			
			if (weapon < 0)
				return false;
			
			if (weapon >= weapons.Length)
				return false;
			
			if (CurrentWeapon == weapon)
				return false;
			
			PreviousWeapon = CurrentWeapon;
			CurrentWeapon = weapon;
			
			ChangeWeapon();
			
			UpdateWeaponGraphics();
			
			if (ConnectionController.IsConnected && networkView.isMine) {
				networkView.RPC("RPCSetWeapon", RPCMode.Others, CurrentWeapon);
			}
			
			return true;
		}
		
		void UpdateWeaponGraphics()
		{
			SetScopeMode(false);
			hud.UpdateWeapon(CurrentWeapon, weapons[CurrentWeapon].HasScope(), weapons[CurrentWeapon].IsMelee());
		}
		
		/// <summary>
		/// Steps through the weapon list with wrap-around; the direction must be -1 or 1. With ammo
		/// set, weapons whose category is empty are skipped, and if none has ammo the loop comes
		/// back to the start weapon and nothing changes. Example: with three weapons, current 2 and
		/// direction 1, the result is 0.
		/// </summary>
		public void SwitchWeapon(int direction, bool ammo = false)
		{
			// No switching while recoiling or while a change is animating.
			if (weapons[CurrentWeapon].IsRecoiling())
				return;
			
			if (ChangeWeaponCounter != 0)
				return;
			
			if (direction != -1 && direction != 1)
				return;
			
			PreviousWeapon = CurrentWeapon;
			
			while(true)
			{
				CurrentWeapon += direction;
				
				if (CurrentWeapon >= weapons.Length)
				{
					CurrentWeapon = 0;
				}
				else if (CurrentWeapon < 0)
				{
					CurrentWeapon = weapons.Length - 1;
				}
				
				if (PreviousWeapon == CurrentWeapon)
				{
					break;
				}
				
				if (ammo && GetCategoryAmmo(weapons[CurrentWeapon].Category()) == 0)
				{
					continue;
				}
				
				break;
			}
			
			if (PreviousWeapon != CurrentWeapon)
			{
				ChangeWeapon();
				UpdateWeaponGraphics();
				
				if (ConnectionController.IsConnected && networkView.isMine) {
					networkView.RPC("RPCChangeWeapon", RPCMode.Others, CurrentWeapon);
				}
			}
		}
		
		/// <summary>
		/// Moves, with wrap-around, to the next item in the given direction that has a count above
		/// zero; if none has, it stops back on the starting item. Any direction is clamped to a
		/// single step.
		/// </summary>
		public void SwitchItem(int direction)
		{
			previousItem = currentItem;
			direction = Mathf.Clamp(direction, -1,1);
			
			int length = items.Length;
			if(length > 0)
			{
				do
				{
					currentItem += direction;
					
					if (currentItem >= length)
					{
						currentItem = 0;
					}
					else if (currentItem < 0)
					{
						currentItem = items.Length - 1;
					}
				} while (previousItem != currentItem && items[currentItem].count <= 0);
			}
		}

		/// <summary>
		/// Starts the change timeline. A delay extends both the wait and the rise, and a counter of
		/// 0.001 is just nonzero enough to start Update's handler.
		/// </summary>
		void ChangeWeapon(float delayTime = 0f)
		{
			// relay for the show/hide weapon handler
			ChangeWeaponDelay = HideWeaponTime + delayTime;
			ShowWeaponTime = DefaultShowWeaponTime + delayTime;
			ChangeWeaponCounter = 0.001f;

			weapons[CurrentWeapon].ResetWeaponStates();

			if (SndChangeWeapon)
				CAudioManager.PlayClip(SndChangeWeapon, transform.position);
		}

		/// <summary>
		/// Uses the first revive item with a count left; testOthers lets UseItem apply it to a
		/// nearby teammate when this player is not dead.
		/// </summary>
		public void Revive(bool testOthers)
		{
			for(int i = 0; i < items.Length; i++)
			{
				PlayerItem item = items[i];
				if(item.Stats.Type == ItemType.Revive && item.count > 0)
				{
					UseItem(i, testOthers);
					break;
				}
			}
		}

		/// <summary>
		/// Offers a revive purchase in a dialog and pauses the game offline. A callback of -1 means
		/// declined and ends the game. Any other value revives with subtype 5, unpauses offline and
		/// consumes one of the purchased consumable.
		/// </summary>
		public void RevivalPurchase()
		{
			EquipOptionAsset reviveOption = EquipOptionAsset.Get(104);
			MenuLocalized localize = MenuLocalized.Instance;
			var content = new ItemDialogContent(reviveOption, ItemSaleType.Purchase, localize.Get(MenuLocalizedID.RevivalDialogueTItle).ToUpper(), localize.Get(MenuLocalizedID.RevivalDialogueMessage).ToUpper(),
												(Callback) => {
													bool wasPurchased = true;
													if(Callback == -1)
													{
														wasPurchased = false;
														DeterminEnding();
													}
													if(wasPurchased)
													{
														UseRevive(5);
														if (!ConnectionController.IsConnected)
															GameTime.SetPaused(false);

														PlayerProgress.UseConsumable(104, 1);
													}
											   },
												"revive_screen");

			hud.ShowGUI(false);
			
			ItemSale.Instance.EnqueuePopup(content);
			
			if (!ConnectionController.IsConnected)
				GameTime.SetPaused(true);
		}

		/// <summary>
		/// The parameter has no effect; the HUD simply gets the current item list.
		/// </summary>
		private void SetupPlayerItems(bool newItems = false)
		{
			hud.SetupItems(items, items.Length);
		}
		
		/// <summary>
		/// Heals up to the maximum, so 80 + 50 with a maximum of 100 ends at 100. Amounts over 100
		/// are counted as medkits and smaller ones as bandages.
		/// </summary>
		void UseMedKit(int healAmount)
		{
			if (healAmount > 100)
			{
				GameStatistics.OnHeal(GameStatistics.With.MedKit);
				GameStatistics.Session.Add(GameStatistics.Property.Heal, GameStatistics.Who.Player, GameStatistics.With.MedKit, healAmount);
			}
			else
			{
				GameStatistics.OnHeal(GameStatistics.With.Bandage);
				GameStatistics.Session.Add(GameStatistics.Property.Heal, GameStatistics.Who.Player, GameStatistics.With.Bandage, healAmount);
			}
			
			CurHealth = System.Math.Min(CurHealth + healAmount,MaxHealth);
		}
		
		void AddAmmo(int weapon, int amount)
		{
			WeaponCategory type = (WeaponCategory)weapon;
			
			int maxAmmo = WeaponStats.GetMaxAmmo(type);
			categoryAmmunition[weapon] = new SafeInt();
			categoryAmmunition[weapon].Value = System.Math.Max(categoryAmmunition[weapon].Value + amount,maxAmmo);
		}
		
		/// <summary>
		/// Uses an item unless the weapon is busy recoiling or reloading, the index is out of
		/// range, or no count is left. The item applies to this player when CanUseItem allows it;
		/// otherwise, with testOthers set, it goes to a teammate found by CanUseItemOther.
		/// </summary>
		void UseItem(int itemIndex,bool testOthers)
		{
			if(weapons[CurrentWeapon].IsBusy() && weapons[CurrentWeapon].IsRecoiling())
				return;
			
			if(weapons[CurrentWeapon].IsReloading())
				return;
			
			if(itemIndex >= items.Length )
				return;
			
			PlayerItem item = items[itemIndex];
			
			if(item.count <= 0)
				return;
			
			var stats = item.Stats;

			// There are cases when you reference an item but use it on another player!
			if(CanUseItem(stats))
			{
				UseItemSelf(item, stats, itemIndex);
			}
			else {
				NetworkViewID networkViewID;
				if(testOthers && CanUseItemOther(stats, out networkViewID)) {
					UseItemOther(item, stats, itemIndex, networkViewID);
				}
			}
		}
		
		/// <summary>
		/// Consumes one, moves the selection on when the last one is used, then applies the effect
		/// by type; item types without an effect here act only through ShowUseItem's spawn. If the
		/// spawn projectile cannot be found, nothing is consumed.
		/// </summary>
		void UseItemSelf(PlayerItem playerItem, ItemStats item, int itemIndex)
		{
			if (!ShowUseItem(itemIndex))
				return;
			
			playerItem.count--;
			
			if (playerItem.count <= 0)
			{
				SwitchItem(1);
			}
			
			PlayerProgress.UseConsumable(playerItem.id, 1);
			
			switch (item.Type)
			{
			case ItemType.Heal: 	UseMedKit(item.Amount); break;
			case ItemType.Revive:	UseRevive(item.SubType); break;
			case ItemType.SlowTime:	UseSlowTime(item.Amount); break;
			case ItemType.Buff:		UseBuff(playerItem.prefab.buffAsset, item.Amount); break;
			}
			
			ReportItemUsage(item);
			
			if (playerItem.sndUse)
				CAudioManager.PlayClip(playerItem.sndUse, transform.position);
			
			SetupPlayerItems(false);
		}

		/// <summary>
		/// Consumes the item locally but applies nothing here; the RPC makes the target's own
		/// instance apply it.
		/// </summary>
		void UseItemOther(PlayerItem playerItem, ItemStats item, int itemIndex, NetworkViewID viewID)
		{
			if (!ShowUseItem(itemIndex))
				return;
			
			if (ConnectionController.IsConnected && networkView.isMine)
			{
				networkView.RPC("RPCUseItemOther", RPCMode.Others, viewID, (int)item.Type, item.SubType, item.Amount);
			}
			
			playerItem.count--;
			
			PlayerProgress.UseConsumable(playerItem.id, 1);
			
			ReportItemUsage(item);
			
			if (playerItem.sndUse)
				CAudioManager.PlayClip(playerItem.sndUse, transform.position);
			
			SetupPlayerItems(false);
		}
		
		/// <summary>
		/// Uses the same 100-point split as UseMedKit so the two statistics agree.
		/// </summary>
		void ReportItemUsage(ItemStats item)
		{
			GameStatistics.With with = GameStatistics.With.Any;
			switch (item.Type)
			{
			case ItemType.Heal:
				if (item.Amount > 100)
				{
					with = GameStatistics.With.MedKit;
				}
				else
				{
					with = GameStatistics.With.Bandage;
				}
				break;
			case ItemType.Revive: with = GameStatistics.With.Revive; break;
			case ItemType.SlowTime: with = GameStatistics.With.SlowTime; break;
			case ItemType.Buff: with = GameStatistics.With.Buff; break;
			case ItemType.Grenade: with = GameStatistics.With.Grenade; break;
			}
			GameStatistics.OnUseItem(with);
		}
		
		/// <summary>
		/// Health items need missing health, revives need this player to be dead, and slow time
		/// needs normal speed so that it cannot stack.
		/// </summary>
		bool CanUseItem(ItemStats item)
		{
			switch (item.Type)
			{
			case ItemType.Heal: return CurHealth < MaxHealth;
			case ItemType.Revive: return CurHealth <= 0;
			case ItemType.SlowTime: return Time.timeScale == 1.0f;
			default: return true;
			}
		}
		
		/// <summary>
		/// Finds the first dead teammate within reach and within 30 degrees of the camera's
		/// forward, and returns its view id. Nearby dead teammates outside that angle only produce
		/// a notice. Offline, and for every item type except revive, this returns false.
		/// </summary>
		bool CanUseItemOther(ItemStats item,out NetworkViewID networkViewID)
		{
			networkViewID = networkView.viewID;
			
			switch (item.Type)
			{
			case ItemType.Revive: 
				{
					if (!ConnectionController.IsConnected)
						return false;

					bool foundPlayers = false;
					
					if (players == null)
						GetPlayers();
					
					foreach (Player player in players)
					{
						if(player.networkView == null)
							continue;
						
						if(player.networkView == networkView)
							continue;
						
						var dir = player.transform.position - MainCamera.transform.position;
						if(dir.magnitude > MaxUseDistance) // check within 2m
							continue;
						
						// States after Playing count as dead here.
						bool isDead = player.currentState > CharacterState.Playing;
						
						if(!isDead)
							continue;
						foundPlayers = true;
						if(Vector3.Angle(dir.normalized,MainCamera.transform.forward) > 30) {
							// can't use
							Debug.DrawRay(MainCamera.transform.position, dir.normalized);
							Debug.DrawRay(MainCamera.transform.position, MainCamera.transform.forward);
							CGuiMessageHandler.Reset();
							CGuiMessageHandler.PostMessage(HUDMessage.Notification, "Player not in line of sight");
						}
						else {
							// found good player
							CGuiMessageHandler.Reset();
							networkViewID = player.networkView.viewID;
							return true;
						}
					}

					if(!foundPlayers) {
						CGuiMessageHandler.Reset();
						CGuiMessageHandler.PostMessage(HUDMessage.Notification, "There is no nearby dead player");
					}

					return false;
				}
			default: return false;
			}
		}
		
		private bool AllowedToRevive()
		{
			return allowedToRevive;
		}
		
		/// <summary>
		/// True when revives are allowed and any revive item has a count left.
		/// </summary>
		bool CanRevive()
		{
			if(items != null && AllowedToRevive())
			{
				foreach(PlayerItem item in items)
				{
					if(item.Stats.Type == ItemType.Revive && item.count > 0)
					{
						return true;
					}
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Like CanUseItemOther, but silent. It returns the first qualifying teammate's root raised
		/// by 0.5 for placing the revive button, or zero when there is none.
		/// </summary>
		bool CanReviveNearby(out Vector3 position)
		{
			if(CanRevive())
			{
				if(players == null)
					GetPlayers();
				
				foreach(Player player in players)
				{
					if(player.networkView == null)
						continue;
					
					if(player.networkView == networkView)
						continue;
					if(player == null || MainCamera == null) {
						continue;
					}
					var dir = player.transform.position - MainCamera.transform.position;
					if(dir.magnitude > MaxUseDistance) // check within 2m
						continue;

					if(player.currentState <= CharacterState.Playing)
					{
						continue;
					}
					if(Vector3.Angle(dir.normalized, MainCamera.transform.forward) > 30) {
						continue;
					}

					position = player.characterModel.GetRoot();
					
					position.y += 0.5f;
					return true;
				}
			}
			
			position = Vector3.zero;
			return false;
		}
		
		/// <summary>
		/// Requires a store and revive permission, then checks whether the revive option can be
		/// bought with either currency.
		/// </summary>
		bool CanPurchaseRevive()
		{
			if (!Store.isInstanceAvailable || !AllowedToRevive())
				return false;
			
			EquipOptionAsset revivalKit = EquipOptionAsset.Get(104);
			
			if (Store.Instance.CanBuy(revivalKit, Store.Currency.Cash) || Store.Instance.CanBuy(revivalKit, Store.Currency.Gold))
				return true;
			
			return false;
		}
		
		/// <summary>
		/// Restores full health, energy and spread, levels the view and sets Playing, then applies
		/// the subtype's extra effect. Subtype 0 adds nothing, and online any positive subtype only
		/// grants immortality. Offline, 1 grants immortality and 2 also pushes back enemies within
		/// 10 units without damage. Subtypes 3 and 4 kill enemies nearby or everywhere unless the
		/// next wave is a multiple of 10. Subtype 5 refills low ammo and resets the wave.
		/// </summary>
		public void UseRevive(int subtype)
		{
			menu.ClearPromopts();
			CurHealth = MaxHealth;
			CurEnergy = MaxEnergy;
			CurAccuracy = weapons[CurrentWeapon].MaxAccuracyImpact();
			
			Vector3 angle = transform.localEulerAngles;
			transform.localEulerAngles = new Vector3(0, angle.y, 0);
			StartPos.y = 0;
			
			hud.ShowGUI(true);
			currentState = CharacterState.Playing;
			
			if (subtype > 0)
			{
				GameStatistics.OnRevive(GameStatistics.With.Revive);
				GameStatistics.Session.Add(GameStatistics.Property.Revive, GameStatistics.Who.Player, GameStatistics.With.Revive, 1);
				
				if (!ConnectionController.IsConnected)
				{
					switch (subtype)
					{
					case 1:
						ActivateImmortality();
						
						break;
					case 2:
						ActivateImmortality();
						
						const int combinedMask = (1 << 10) | (1 << 14);
						
						Collider[] colliders = Physics.OverlapSphere(MainCamera.transform.position, 10f, combinedMask);
						
						foreach (Collider collider in colliders)
						{
							if (collider.gameObject.tag == "Enemy")
							{
								DealPushbackDamage(collider, MainCamera.transform.position, 0, 10f);
							}
						}
						break;
					case 3:
						
						// Example: at wave 9 the next wave is 10, so only immortality is granted
						// instead of the kill.
						if ((WaveManager.Wave + 1) % 10 == 0)
						{
							ActivateImmortality();
						}
						else
						{
							const int combinedMask_sub3 = (1 << 10) | (1 << 14);
							
							Collider[] colliders_sub3 = Physics.OverlapSphere(MainCamera.transform.position, 8f, combinedMask_sub3);
							
							foreach (Collider collider in colliders_sub3)
							{
								if (collider.gameObject.tag == "Enemy")
								{
									DealPushbackDamage(collider, MainCamera.transform.position, int.MaxValue, 3f);
								}
							}
						}
						break;
					case 4:
						
						if ((WaveManager.Wave + 1) % 10 == 0)
						{
							ActivateImmortality();
						}
						else
						{
							GameObject[] objs = GameObject.FindGameObjectsWithTag("Enemy");
							List<Collider> colliders_sub4 = new List<Collider>();
							foreach (GameObject obj in objs)
							{
								if (obj.activeInHierarchy && obj.name == "Enemy_Body")
								{
									colliders_sub4.Add(obj.GetComponent<Collider>());
								}
							}
							foreach (Collider collider in colliders_sub4)
							{
								DealPushbackDamage(collider, MainCamera.transform.position, int.MaxValue, 3f);
							}
						}
						break;
					case 5:
						
						for (uint i = 0; i < weapons.Length; i++)
						{
							weapons[i].ResetAmmoIfLow();
						}
						
						WaveManager.instance.DoReviveWaveClearAndReset();
						
						ActivateImmortality();
						
						break;
					}
				}
				else
				{
					ActivateImmortality();
				}
			}
			
			// Brings the weapon back from its death state.
			weapons[CurrentWeapon].Restart();
			
			
			
			if (ConnectionController.IsConnected && networkView.isMine)
			{
				networkView.RPC("RPCPlayerRevived", RPCMode.Others);
			}
		}

		/// <summary>
		/// Full damage reduction as a timed buff; the default lasts 3.5 seconds.
		/// </summary>
		private void ActivateImmortality(int milliseconds = 3500) 
		{
			UpgradeAsset buff = new UpgradeAsset();
			
			buff.type = UpgradeType.DamageReduction;
			buff.amount = 100;
			
			UseBuff(buff, milliseconds);
		}
		
		/// <summary>
		/// Sends damage with the impact direction pointing from the origin toward the target; as in
		/// DamageHelper, the Sender is cleared online.
		/// </summary>
		void DealPushbackDamage(Collider target, Vector3 damageOrigin, int damage, float pushbackForce)
		{
			myDamageInfo.ImpactDirection = (damageOrigin - target.transform.position).normalized * -1;
			myDamageInfo.HitPosition = target.transform.position;

			myDamageInfo.Amount = damage;
			myDamageInfo.Name = target.name;
			myDamageInfo.TargetDied = false;

			myDamageInfo.PushbackForce = pushbackForce;
			myDamageInfo.Sender = this;
			myDamageInfo.With = CurrentWeaponType();

			if (ConnectionController.IsConnected)
			{
				myDamageInfo.Sender = null;
			}
			
			target.SendMessageUpwards("TakeDamage", myDamageInfo, SendMessageOptions.DontRequireReceiver);
		}
		
		/// <summary>
		/// Uses the slow time.
		/// </summary>
		/// <param name="milliseconds"></param>
		void UseSlowTime(int milliseconds)
		{
			// Converts milliseconds to seconds, so 2500 becomes 2.5.
			float seconds = milliseconds;
			seconds *= 0.001f;
			GameTime.StartSlowmotion(this, seconds);
		}

		void UseBuff(UpgradeAsset buff, int milliseconds)
		{
			float seconds = milliseconds;
			seconds *= 0.001f;
			Playerbuffs.Apply(this, buff, seconds);
		}
		
		/// <summary>
		/// Starts the delayed spawn for items that spawn something. It returns false, so the item
		/// is not consumed, when the spawn projectile cannot be resolved; items without a spawn
		/// always succeed.
		/// </summary>
		private bool ShowUseItem(int itemIndex)
		{
			ItemSpawn itemSpawn = null;
			
			if (items[itemIndex].spawn != null)
			{
				itemSpawn = ItemPrefab.GetProjectile(items[itemIndex].spawn);
				if(itemSpawn == null)
					return false;
				StartCoroutine(ItemSpawnDelayed(itemIndex,items[itemIndex], itemSpawn));
			}
			
			return true;
		}
		
		/// <summary>
		/// For an item with an animation, it starts a weapon change extended by the Use clip's
		/// length so the weapon stays lowered while the clip plays. After animationDelay it plays
		/// the clip and marks the slot for cleanup in Update. After spawnDelay, the spawn is used
		/// from the camera along its forward.
		/// </summary>
		IEnumerator ItemSpawnDelayed(int itemIndex,PlayerItem item,ItemSpawn itemSpawn)
		{
			if (item.animation != null)
			{
				PreviousWeapon = CurrentWeapon;
				
				// use cur weapon first and then animate
				ChangeWeapon(item.animation["Use"].length);
				yield return new WaitForSeconds(item.animationDelay);
				
				item.SetActive(true);
				item.animation.Play("Use");
				itemBeingUsed = itemIndex;
			}
			
			yield return new WaitForSeconds(item.spawnDelay);
			
			itemSpawn.Use(this, MainCamera.transform.position, MainCamera.transform.forward);
			
			yield return false;
		}
		
		/// <summary>
		/// Maps the current weapon category to its statistics label; unlisted categories count as
		/// nail gun when the weapon is named "Nailgun" and as Any otherwise.
		/// </summary>
		public GameStatistics.With CurrentWeaponType()
		{
			switch (weapons[CurrentWeapon].Category())
			{
			case WeaponCategory.Rifle: 				return GameStatistics.With.Rifle;
			case WeaponCategory.Pistol: 			return GameStatistics.With.Pistol;
			case WeaponCategory.Melee: 				return GameStatistics.With.Melee;
			case WeaponCategory.SMG: 				return GameStatistics.With.Smg;
			case WeaponCategory.Shotgun: 			return GameStatistics.With.Shotgun;
			case WeaponCategory.Revolver: 			return GameStatistics.With.Revolver;
			case WeaponCategory.AssaultRifle: 		return GameStatistics.With.AssaultRifle;
			case WeaponCategory.RocketLauncher:		return GameStatistics.With.Launcher;
			default:
				if (weapons[CurrentWeapon].Name() == "Nailgun")
					return GameStatistics.With.NailGun;
				return GameStatistics.With.Any;
			}
		}
		
		/// <summary>
		/// Flashes the owner's screen white when the origin is closer than 30 units and not behind
		/// the camera (within 90 degrees of its forward).
		/// </summary>
		public void TryFlashScreen(Vector3 flashOrigin)
		{
			if (ConnectionController.IsConnected && !networkView.isMine)
				return;
			
			var originVector = flashOrigin - MainCamera.transform.position;
			
			if (originVector.magnitude < 30 && (Vector3.Dot(originVector.normalized, MainCamera.transform.forward) >= 0))
			{
				hud.Flash(UIColor.White);
			}
		}
		
		public void FlashScreen(Color32 color)
		{
			hud.Flash(color);
		}
		
		/// <summary>
		/// Damages only objects on layer 10. A non-melee hit on "Enemy_Achilles_Heel" doubles the
		/// damage and adds 100 bonus points, and a critical roll multiplies by the weapon's
		/// critical multiplier and adds 150. Example: damage 40, a headshot and a critical
		/// multiplier of 1.5 give (int)(40*2*1.5) = 120. The hit is sent to the target's TakeDamage
		/// receivers, and then its outcome is recorded.
		/// </summary>
		bool DamageHelper(GameObject target, Vector3 position, Vector3 direction, float damageModifier, float critModifier = 1.0f)
		{
			if (target.layer != 10)
				return false;
			
			float modifier = damageModifier;
			
			bool isCritical = false;
			bool isHeadshot = false;
			int bonusScore = 0;

			if(target.tag == "Enemy_Achilles_Heel" && !weapons[CurrentWeapon].IsMelee())
			{
				modifier *= 2.0f; // hear that? 2x dmg!!!
				isHeadshot = true;
				bonusScore += 100; // 100 bonus points
			}
			
			if (Random.value < weapons[CurrentWeapon].CriticalChance() * critModifier)
			{
				modifier *= weapons[CurrentWeapon].CriticalMultiplier();
				isCritical = true;
				bonusScore += 150; // 150 bonus points if you manage to get a critical + a headshot combo
			}
			
			myDamageInfo.ImpactDirection = direction;
			myDamageInfo.HitPosition = position;

			myDamageInfo.Amount = (int)(weapons[CurrentWeapon].Damage() * modifier);
			myDamageInfo.Name = target.name;
			myDamageInfo.With = CurrentWeaponType();

			//melee hit sounds:
			if(weapons[CurrentWeapon].IsMelee())
			{
				// Renames the hit object after its old name has already been copied into the
				// damage info.
				target.name = "Enemy_Body";
			}

			myDamageInfo.TargetDied = false;
			myDamageInfo.PushbackForce = weapons[CurrentWeapon].PushbackForce();
			myDamageInfo.Sender = this;
			myDamageInfo.With = CurrentWeaponType();

			if (ConnectionController.IsConnected)
			{
				myDamageInfo.Sender = null;
			}
			
			Debug.Log("current weapon " + weapons[CurrentWeapon].Name());
			Debug.Log("myDamageInfo " + myDamageInfo.Amount + " " + modifier + "*" + weapons[CurrentWeapon].Damage());

			target.SendMessageUpwards("TakeDamage", myDamageInfo, SendMessageOptions.DontRequireReceiver);

			ProcessDamageInfo(myDamageInfo, isCritical, isHeadshot, bonusScore);
			
			return true;
		}

		/// <summary>
		/// Records the hit for the owner, and when the target died, the kill and any headshot
		/// against a zombie or boss. Zero-amount hits are ignored. Against anything other than the
		/// player, a critical starts 4 s of slow motion offline, and a headshot does so with a 10
		/// percent chance. Either one plays a yell at most once per CriticalSoundDelay.
		/// </summary>
		internal void ProcessDamageInfo(DamageInfo damageInfo, bool wasCritical, bool wasHeadshot, int bonusScore, GameStatistics.With weaponType = GameStatistics.With.Any)
		{
			if (damageInfo.Amount == 0)
				return;

			if (weaponType == GameStatistics.With.Any)
				weaponType = CurrentWeaponType();

			if (!ConnectionController.IsConnected || networkView.isMine)
				GameStatistics.OnHit(GameStatistics.Who.Zombie, weaponType, damageInfo.Amount);
			
			if(damageInfo.TargetDied)
			{
				if (!ConnectionController.IsConnected || networkView.isMine)
				{
					if (damageInfo.Who == GameStatistics.Who.Zombie)
					{
						GameStatistics.OnKill(GameStatistics.Who.Zombie, weaponType);
						GameStatistics.OnKillMission(GameStatistics.Who.Zombie, weapons[CurrentWeapon].Hash, PlayerProgress.Loadout.Character.Value);
					}
					else if (damageInfo.Who == GameStatistics.Who.Boss)
					{
						GameStatistics.OnKill(GameStatistics.Who.Boss, weaponType);
						GameStatistics.OnKillMission(GameStatistics.Who.Boss, weapons[CurrentWeapon].Hash, PlayerProgress.Loadout.Character.Value);
					}
					
					if (damageInfo.Who == GameStatistics.Who.Boss || damageInfo.Who == GameStatistics.Who.Zombie)
					{
						if (damageInfo.Headshots > 0)
						{
							GameStatistics.OnHeadshot(damageInfo.Who, weaponType);
							GameStatistics.OnHeadshotMission(damageInfo.Who, weapons[CurrentWeapon].Hash, PlayerProgress.Loadout.Character.Value);
						}
					}
				}
			}
			
			if (damageInfo.Who != GameStatistics.Who.Player)
			{
				if (wasCritical) 
				{
					if (!ConnectionController.IsConnected)
						GameTime.StartSlowmotion(this, 4f);
					
					if (Time.time - lastCriticalSound > CriticalSoundDelay)
					{
						CAudioManager.Instance.PlayPackage("CriticalHitBodyYell", transform.position);
						lastCriticalSound = Time.time;
					}
				}
				else if (wasHeadshot) 
				{
					if (Random.value > 0.9 && !ConnectionController.IsConnected)
						GameTime.StartSlowmotion(this, 4f);

					if (Time.time - lastCriticalSound > CriticalSoundDelay)
					{
						CAudioManager.Instance.PlayPackage("CriticalHitHeadYell", transform.position);
						lastCriticalSound = Time.time;
					}
				}
			}
			
		}
		
		/// <summary>
		/// Uses the collider's own position as the hit point; DamageHitinfo uses the ray's hit
		/// point instead.
		/// </summary>
		public bool DamageCollider(Collider collider, Vector3 direction, float damageModifier = 1.0f, float critModifier = 1.0f)
		{
			return DamageHelper(collider.gameObject, collider.gameObject.transform.position, direction, damageModifier, critModifier);
		}
		
		public bool DamageHitinfo(RaycastHit HitInfo, Vector3 direction, float damageModifier, float critModifier = 1.0f)
		{
			return DamageHelper(HitInfo.collider.gameObject, HitInfo.point, direction, damageModifier, critModifier);
		}
		
		public int GetCategoryAmmo(WeaponCategory category)
		{
			return categoryAmmunition[(int)category].Value;
		}
		
		/// <summary>
		/// Checks an ammo change against the category's boosted cap. With limits enforced, the
		/// result must stay below the cap, so 50 plus 10 with a cap of 60 is refused. Without
		/// enforcement, only a category already at or above the cap is refused. A result below 0 is
		/// refused in both cases.
		/// </summary>
		public bool CanModifyCategoryAmmo(WeaponCategory category, int change, bool enforceLimits)
		{
			var maxAmmo = WeaponStats.GetMaxAmmo(category);
			var maxAmmoMod = maxAmmo + PlayerUpgrades.GetBoostedMaxAmmo(category,maxAmmo);
			var cat = (int)category;
			if (enforceLimits)
			{
				if (categoryAmmunition[cat].Value + change >= maxAmmoMod || categoryAmmunition[cat].Value + change < 0)
					return false;
			}
			else
			{
				if (categoryAmmunition[cat].Value >= maxAmmoMod || categoryAmmunition[cat].Value + change < 0)
					return false;
			}
			return true;
		}
		
		/// <summary>
		/// Adds the change and, with limits enforced, clamps the result to between 0 and the
		/// boosted cap; without enforcement the value may exceed the cap.
		/// </summary>
		public void ModifyCategoryAmmo(WeaponCategory category, int change, bool enforceLimits)
		{
			categoryAmmunition[(int)category] += change;
			
			if (enforceLimits)
			{
				var maxAmmo = WeaponStats.GetMaxAmmo(category);
				var maxAmmoMod = maxAmmo + PlayerUpgrades.GetBoostedMaxAmmo(category,maxAmmo);

				var cat = (int)category;
				if (categoryAmmunition[cat].Value > maxAmmoMod)
				{
					categoryAmmunition[cat].Value = maxAmmoMod;
				}
				else if (categoryAmmunition[cat].Value < 0)
				{
					categoryAmmunition[cat].Value = 0;
				}
			}
		}
		
		public PlayerWeapon GetWeapon(int index)
		{
			return weapons[index];
		}
		
		public WeaponCategory GetWeaponCategory(int index)
		{
			return weapons[index].Category();
		}
		
		/// <summary>
		/// A lost connection shows an error popup that returns to the main menu; other disconnects
		/// are only logged.
		/// </summary>
		void OnDisconnectedFromServer(NetworkDisconnection connectionInfo)
		{
			if (connectionInfo == NetworkDisconnection.LostConnection)
			{
				var content = new GenericPopupContent(1);
				content.caption = "ERROR";
				content.message = "LOST CONNECTION TO SERVER";
				content.buttonsText[0] = MenuLocalized.Instance.Get(MenuLocalizedID.Ok).ToUpper();
				content.buttonsResponses[0] = 0;
				content.callback = response =>
				{
					Loader.LoadScene("MainMenu");
				};
				GenericPopup.Instance.EnqueuePopup(content);
			}
			else
			{
				Debug.Log("Disconnected from server");
			}
		}
		
		/// <summary>
		/// RPCMode.Others skips the server, so the server also runs the handler itself. Every
		/// player except the new one then resends its status, and the new player is told which
		/// shared items are active.
		/// </summary>
		void OnPlayerConnected(NetworkPlayer networkPlayer)
		{
			if (Network.isServer)
			{
				networkView.RPC("RPCNewPlayerConnected", RPCMode.Others, networkPlayer);
				RPCNewPlayerConnected(networkPlayer);
				SendActiveItems(networkPlayer);
			}
		}
		
		/// <summary>
		/// Forces GetPlayers to rebuild the cache on next use.
		/// </summary>
		void OnPlayerDisconnected(NetworkPlayer netWorkPlayer)
		{
			players = null;
		}
		
		[RPC]
		void RPCNewPlayerConnected(NetworkPlayer networkPlayer)
		{
			// The newly connected player has no status to resend to itself.
			if (Network.player == networkPlayer)
				return;
			
			if (Instance != null)
			{
				Instance.SendStatus();
			}
		}
		
		/// <summary>
		/// Sends only to the new player, activating each active child of "ForMultiplayer" that has
		/// a network view.
		/// </summary>
		void SendActiveItems(NetworkPlayer networkPlayer)
		{
			Transform items = GameObject.Find("ForMultiplayer").transform;
			NetworkView view = null;
			
			for (int i = 0; i < items.childCount; i++)
			{
				view = items.GetChild(i).GetComponent<NetworkView>();
				
				if (view != null && items.GetChild(i).gameObject.activeSelf)
				{
					networkView.RPC("RPCActivateItem", networkPlayer, view.viewID, false);
				}
			}
		}
		
		/// <summary>
		/// Builds a proxy's character, weapons and items from the owner's Base64 loadout. The owner
		/// ignores it, and DoInitializations ignores repeats.
		/// </summary>
		[RPC]
		void RPCDoInitializations(string stringdata)
		{
			if(networkView.isMine)
				return;
			
			var data = System.Convert.FromBase64String(stringdata);
			var loadout = new PlayerLoadout();
			
			var stream = new System.IO.BinaryReader(new System.IO.MemoryStream(data));
			loadout.Decode(stream);
			
			DoInitializations(loadout);
		}
		
		/// <summary>
		/// Only the owner applies damage forwarded by a proxy.
		/// </summary>
		[RPC]
		void RPCTakeDamage(int amount, int destructivePower, Vector3 direction, int type)
		{
			if (!networkView.isMine)
				return;
			
			PlayerDamageInfo damageInfo;
			damageInfo.amount = amount;
			damageInfo.destructivePower = destructivePower;
			damageInfo.direction = direction;
			damageInfo.type = (DamageType)type;
			
			TakeDamage(damageInfo);
		}

		[RPC]
		void RPCAddScore(int score)
		{
			if(ConnectionController.IsConnected && networkView.isMine)
				GameStatistics.OnScore(score);
		}

		[RPC]
		void RPCAddExperience(int xp)
		{
			if(ConnectionController.IsConnected && networkView.isMine)
			{
				if (WaveManager.IsBosswave)
				{
					PlayerProgress.AddPlayerExperience(xp);
				}
				else
				{
					PlayerProgress.AddPlayerExperience(PlayerProgress.ExperienceCalculator(xp));
				}
			}
		}

		[RPC]
		void RPCAddCash(float amount)
		{
			if(ConnectionController.IsConnected && networkView.isMine)
				HandleAddCash(amount);
		}
		
		/// <summary>
		/// Counts a kill reported by a proxy; a weapon label of Any falls back to the owner's
		/// current weapon.
		/// </summary>
		[RPC]
		void RPCTargetDied(int numHeadshots, int who, int with)
		{
			if (!networkView.isMine)
				return;
			
			GameStatistics.Who whose = (GameStatistics.Who)who;
			GameStatistics.With withWhat = (GameStatistics.With)with;
			if (withWhat == GameStatistics.With.Any)
				withWhat = CurrentWeaponType();
			
			if (whose == GameStatistics.Who.Zombie)
			{
				GameStatistics.OnKill(GameStatistics.Who.Zombie, withWhat);
			}
			else if (whose == GameStatistics.Who.Boss)
			{
				GameStatistics.OnKill(GameStatistics.Who.Boss, withWhat);
			}
			
			if (numHeadshots > 0)
			{
				GameStatistics.OnHeadshot(whose, withWhat);
			}
		}
		
		/// <summary>
		/// Activates the matching child of "ForMultiplayer" and optionally plays the character's
		/// use animation.
		/// </summary>
		[RPC]
		void RPCActivateItem(NetworkViewID viewId, bool showAnim)
		{
			Transform obje = GameObject.Find("ForMultiplayer").transform;
			NetworkView fornetworkview = null;
			
			for (int i = 0; i < obje.childCount; i++)
			{
				fornetworkview = obje.GetChild(i).GetComponent<NetworkView>();
				if (fornetworkview != null && fornetworkview.viewID == viewId)
				{
					UnityHelper.SetActiveRecursively(obje.GetChild(i).gameObject, true);
					break;
				}
			}
			
			if (showAnim)
			{
				characterModel.UseItem();
			}
		}
		
		/// <summary>
		/// Every instance receives this, but the effect is applied only by the local player, and
		/// only when its view id is the target; only revives are handled.
		/// </summary>
		[RPC]
		void RPCUseItemOther(NetworkViewID viewID, int itemType, int itemSubsType, int itemAmount)
		{
			if (Instance == null)
				return;
			
			if (Instance.networkView.viewID != viewID)
				return;

			switch ((ItemType)itemType)
			{
			case ItemType.Revive:
				Instance.UseRevive(itemSubsType);
				break;
			}
		}
		
		[RPC]
		void RPCPlayWeaponSound(float volume, float pitch, string name)
		{
			if (weapons == null)
				return;
			
			weapons[CurrentWeapon].MultiplayerPlayWeaponSound(volume, pitch, name);
		}
		
		/// <summary>
		/// Mirrors the owner's fire and reload on this proxy's character model.
		/// </summary>
		[RPC]
		void RPCWeaponAction(int weaponAction)
		{
			var action = (PlayerWeapon.WeaponAction)weaponAction;
			
			if (action == PlayerWeapon.WeaponAction.Fire)
			{
				if (characterModel != null)
				{
					characterModel.ShowFire();
				}
			}
			else if (action == PlayerWeapon.WeaponAction.Reload)
			{
				if (characterModel != null)
				{
					characterModel.ReloadWeapon();
				}
			}
		}
		
		/// <summary>
		/// Shows this proxy's character, invalidates the player cache so the proxy is counted, and
		/// counts the appearance in CharCounter.
		/// </summary>
		[RPC]
		void RPCShowCharacter()
		{
			currentState = CharacterState.Playing;
			
			if (characterModel != null)
			{
				characterModel.ShowCharacter(true);
			}
			
			players = null;
			CharCounter++;
		}
		
		[RPC]
		void RPCDie()
		{
			currentState = CharacterState.HandlingDeath;
			
			if (characterModel.IsAlive())
			{
				characterModel.Die();
			}
		}
		
		/// <summary>
		/// After this proxy is marked as finally down, the local player shows the summary if nobody
		/// is left alive.
		/// </summary>
		[RPC]
		void RPCAwaitDeath()
		{
			currentState = CharacterState.AwaitingDeath;
			
			CheckFinalDeath();
		}
		
		/// <summary>
		/// Returns while this player is still handling death. Otherwise, when GetPlayersAlive
		/// counts nobody, the local Instance shows the summary.
		/// </summary>
		void CheckFinalDeath()
		{
			if (currentState == CharacterState.HandlingDeath)
				return;
			
			if (GetPlayersAlive() <= 0)
			{
				Instance.ShowSummary(false);
			}
		}
		
		/// <summary>
		/// Sets a proxy's weapon at once, without the change animation, and updates the character
		/// model when the low-poly model exists.
		/// </summary>
		[RPC]
		void RPCSetWeapon(int weapon)
		{
			if (weapons == null || weapon < 0 || weapon >= weapons.Length)
				return;
			
			if (CurrentWeapon == weapon)
				return;
			
			CurrentWeapon = weapon;
			weapons[CurrentWeapon].ResetWeaponStates();
			if (characterModel != null && weapons[CurrentWeapon] != null && weapons[CurrentWeapon].Prefab().LowPolly != null)
			{
				characterModel.SetWeapon(weapons[CurrentWeapon].Category(), weapons[CurrentWeapon].Prefab().LowPolly);
			}
		}
		
		/// <summary>
		/// Like RPCSetWeapon, but it runs the change animation and does not skip the weapon already
		/// held.
		/// </summary>
		[RPC]
		void RPCChangeWeapon(int weapon)
		{
			if (weapons == null || weapon < 0 || weapon >= weapons.Length)
				return;
			
			CurrentWeapon = weapon;
			ChangeWeapon();
			characterModel.SetWeapon(weapons[CurrentWeapon].Category(), weapons[CurrentWeapon].Prefab().LowPolly);
		}
		
		[RPC]
		void RPCPlayerRevived()
		{
			currentState = CharacterState.Playing;
			characterModel.Alive();
		}

		/// <summary>
		/// Replays the owner's state to the others: loadout, visibility, death, final death and
		/// current weapon. The loadout goes first so proxies are built before they are updated.
		/// </summary>
		[RPC]
		void SendStatus()
		{
			if(!networkView.isMine)
				return;
			
			var loadout = PlayerProgress.Loadout;
			
			using (var stream = new System.IO.BinaryWriter(new System.IO.MemoryStream()))
			{
				loadout.Encode(stream);
				var data = ((System.IO.MemoryStream)stream.BaseStream).ToArray();
				var stringdata = System.Convert.ToBase64String(data);
				networkView.RPC("RPCDoInitializations", RPCMode.Others, stringdata);
			}
			
			if (currentState >= CharacterState.Playing)
			{
				networkView.RPC("RPCShowCharacter", RPCMode.Others);
			}
			
			if (CurHealth <= 0)
			{
				networkView.RPC("RPCDie", RPCMode.Others);
			}
			
			if (currentState == CharacterState.AwaitingDeath)
			{
				networkView.RPC("RPCAwaitDeath", RPCMode.Others);
			}
			
			networkView.RPC("RPCSetWeapon", RPCMode.Others, CurrentWeapon);
		}
		
		/// <summary>
		/// Fills the cache from every player object; an object without a Player component leaves a
		/// null entry.
		/// </summary>
		void GetPlayers()
		{
			playerObjects = UnityHelper.GetPlayers();
			players = new Player[playerObjects.Length];
			for (int i = 0; i < players.Length; i++)
			{
				players[i] = playerObjects[i].GetComponent<Player>();
			}
		}
	}
}
