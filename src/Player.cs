/*
 * Drives the first-person player: it loads the character, weapons and items from the saved
 * loadout, turns HUD input each frame into turning, moving, firing, weapon switching and item use,
 * and tracks health, energy, spread and per-category ammunition. Awake (offline) or Start
 * (connected) runs DoAwake, Start resets the round, and Update calls UpdateControls, which moves
 * the body through RotateTransform. Damage comes in through TakeDamage and goes out through
 * DamageHelper and ProcessDamageInfo. Death runs as Die, then HandleDeath once the weapon's dying
 * state ends, then a revive or DeterminEnding. In multiplayer the owning copy runs the game logic,
 * while other copies forward score, damage and rewards to it by RPC and mirror its weapon, pose
 * and state on a character model.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

[AddComponentMenu("Scripts/Player/Player")]
[RequireComponent(typeof(CharacterController))]
public class Player : MonoBehaviour
{
    /// <summary>
    /// The offline or locally owned player, set in Awake and cleared in OnDestroy; remote copies
    /// use it to reach the local player.
    /// </summary>
    public static Player Instance;
    /// <summary>
    /// Lazily filled cache of every Player in the scene, shared by all instances and rebuilt after
    /// a disconnect or after a remote character appears.
    /// </summary>
    private static Player[] players;
    private static GameObject[] playerObjects;

    // ---------------------------------------------------------------
    // Set in FixedUpdate.
    public static bool SharedInfo_RequireRestart = false; //Set when restart is needed.
    /// <summary>
    /// Both flags are true for exactly one fixed step after a request, because FixedUpdate copies
    /// the private toggles into them and then clears the toggles.
    /// </summary>
    public static bool SharedInfo_PlayingFireSound = false; //Set when fireing sound should be played.
    //---------------------------------------------------------------
    private const float TurnSpeed = 720; //Degrees per second.
    /// <summary>
    /// Spread gained per degree turned in a frame; example: turning 5 degrees adds 0.05.
    /// </summary>
    private const float RotAccuracyImpact = 0.01f; //Accuracy impact when moving. Is multiplied by moved angle per second.
    /// <summary>
    /// Spread gained per metre moved in a frame; example: moving 0.1 m adds 0.05.
    /// </summary>
    private const float MovAccuracyImpact = 0.5f; //Accuracy impact when moving. Is multiplied by moved meters per second.
    private bool toggleRestart = false;
    private bool toggleFireSound = false;
    public CharacterController Collisions;
    public GameObject WarmupObject;
    public AudioSource[] musicContainers;
    /// <summary>
    /// Music volumes captured on the first SetMusic call and used as the base for every later
    /// volume change.
    /// </summary>
    private float[] orgMusicVolumes;
    public int MaxHealth = 100;
    public int CurHealth;
    public int MaxEnergy = 100;
    public float CurEnergy;
    public float CurAccuracy;
    private Vector3 StartPos;
    private Vector3 StartRot;
    public GameObject MainCamera;
    public GameObject WeaponCamera;
    public GameObject ScopeCamera;
    public float reloadSpeedModifier = 1.0f;
    /// <summary>
    /// Switch timings in seconds since the change began; ChangeWeapon adds any extra delay to
    /// ShowWeaponTime and ChangeWeaponDelay.
    /// </summary>
    private float ShowWeaponTime = 1.0f;
    const float HideWeaponTime = 0.25f;
    const float DefaultShowWeaponTime = 0.5f;
    private Player.PlayerPose activePose = Player.PlayerPose.Standing;
    public int CurrentWeapon;
    int PreviousWeapon;
    private bool userHasControll = true;
    /// <summary>
    /// Frames of recoil kick still to be undone by RotateTransform.
    /// </summary>
    private float Recoil;
    /// <summary>
    /// Seconds into the current weapon change. 0 means no change is running; any other value blocks
    /// SetWeapon and SwitchWeapon.
    /// </summary>
    private float ChangeWeaponCounter;
    private float ChangeWeaponDelay = 0.5f;
    public PlayerWeapon[] weapons;
    PlayerItem[] items;
    /// <summary>
    /// Index into items whose Use animation is playing, or -1 when none is.
    /// </summary>
    int itemBeingUsed = -1;
    /// <summary>
    /// Per-category ammunition pool indexed by WeaponCategory cast to int, with 11 entries.
    /// </summary>
    SafeInt[] categoryAmmunition;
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
    /// Fixed-step counter that drives aim sway in UpdateControls.
    /// </summary>
    private ulong Swing1 = 0;
    /// <summary>
    /// Reach for reviving a teammate, in metres, measured from the camera.
    /// </summary>
    const float MaxUseDistance = 2; // meters
    /// <summary>
    /// A single DamageInfo instance reused for every outgoing hit.
    /// </summary>
    private DamageInfo myDamageInfo = new DamageInfo();

    // Hit effect
    private CHitMarking hitEffects;
    /// <summary>
    /// Write position in the averageSpeed ring buffer.
    /// </summary>
    private int averageSpeedIndex = 0;
    private float[] averageSpeed;
    private PlayerHUD hud;
    private IngameMenu menu;
    /// <summary>
    /// True once the wave-completed listener has been added.
    /// </summary>
    private bool isWaveConnected = false;

    // Critical
    private float lastCriticalSound = -float.MaxValue;
    /// <summary>
    /// Seconds between critical or headshot yells. lastCriticalSound starts at -float.MaxValue, so
    /// the first yell is not held back.
    /// </summary>
    public float CriticalSoundDelay = 1f;

    // Slow motion
    private float turnTarget = 0.0f;
    public static float EyeHeight = 1.8f;
    public AnimationCurve SlowmotionCurve;
    public AudioClip SlowmotionSound;
    private AudioSource slowmotionSource;

    // Damage effect
    Vector3 damageImpactForce = Vector3.zero;
    /// <summary>
    /// Time.time of the last Normal hit; the camera shake decays relative to it.
    /// </summary>
    float damageTime = 0;
    /// <summary>
    /// Camera offset currently applied by the shake, removed and reapplied each frame.
    /// </summary>
    Vector3 damageRotAmount = Vector3.zero;

    /// <summary>
    /// Lifecycle state. Several checks compare it by order rather than by equality.
    /// </summary>
    private CharacterState currentState;
    public CharacterState CharacterState
    {
        get
        {
            return currentState;
        }
    }

    /// <summary>
    /// HUD button shown over a downed teammate; only the owning copy sets it up.
    /// </summary>
    private TimedEventController.EventButton reviveOtherButton;

    // Multiplayer
    internal PlayerCharacter characterModel;
    public LineRenderer line;
    /// <summary>
    /// Guards DoInitializations so setup runs once per object.
    /// </summary>
    private bool isInitialized = false;
    /// <summary>
    /// Incremented on every RPCShowCharacter.
    /// </summary>
    public static int CharCounter = 0; //used by name Tag

    // ---------------------------------------------------------------
    // Gold is accumulated as a fraction and handed out in whole units.
    private float goldAccumelator = 0;
    /// <summary>
    /// Frames left before input is accepted again after a pause.
    /// </summary>
    private int ticksUntilAllowInput;


    /// <summary>
    /// Maps an incoming hit to one of four screen-relative directions for CHitMarking and returns
    /// it through hitDirection. When there is no hit effect component, the input direction is
    /// handed back unchanged. The reference axis is the player's forward, turned -12 degrees about
    /// the vertical and flattened.
    /// </summary>
    private void BloodSplatterHitEffect( Vector3 direction, out Vector3 hitDirection)
    {
        hitDirection = direction;
        if (hitEffects)
        {
            //Direction is inverted before we get here.
            if (direction.sqrMagnitude != 0)
            {
                direction.Normalize();
            }

            //Get flat back dir
            hitDirection = (Quaternion.AngleAxis(-12f, Vector3.up) * transform.forward);
            hitDirection.y = 0;
            if (hitDirection.sqrMagnitude != 0)
            {
                hitDirection.Normalize();
            }

            direction.y = 0;

            //Dot between back and direction (-1 means direction is an exact match)
            float dotRelative = Vector3.Dot(hitDirection, -direction);

            // A dot product of at least 0.5 in size means the hit lies within 60 degrees of the
            // reference axis or its opposite, so it is classed as back or forward; example: a dot
            // of 0.8 gives back and -0.8 gives forward.
            if (Mathf.Abs(dotRelative) >= 0.5f)
            {
                if (dotRelative > 0)
                    hitDirection = Vector3.back;
                else
                    hitDirection = Vector3.forward;
            }
            else
            {
                // Otherwise both flat vectors are turned into angles in 0..2π, and the hit's angle
                // is taken relative to the reference and wrapped back into 0..2π.
                float radiansRelativeBack = Mathf.Atan2(hitDirection.z, hitDirection.x);
                float radiansRelative = Mathf.Atan2(-direction.z, -direction.x);

                if (radiansRelativeBack < 0)
                    radiansRelativeBack += 2 * Mathf.PI;

                if (radiansRelative < 0)
                    radiansRelative += 2 * Mathf.PI;

                radiansRelative -= radiansRelativeBack;

                if (radiansRelative < 0)
                    radiansRelative += 2 * Mathf.PI;

                // A relative angle up to π yields Vector3.left and anything beyond yields
                // Vector3.right; example: reference at 0.3 rad and hit at 1.2 rad give 0.9, so
                // left.
                if (radiansRelative <= Mathf.PI)
                {
                    //Right side.
                    hitDirection = Vector3.left;
                }
                else
                {
                    //Left side.
                    hitDirection = Vector3.right;
                }
            }

            hitEffects.Hit(hitDirection);
        }
    }

    /// <summary>
    /// Passes a direction straight to the hit marker without the four-way classification; unlike
    /// BloodSplatterHitEffect, it does not check hitEffects for null.
    /// </summary>
    public void ShowDamageEffect(Vector3 direction)
    {
        hitEffects.Hit(direction);
    }

    /// <summary>
    /// Applies an incoming hit to this player: reduction, health loss, death or pain sound,
    /// vibration, HUD flash and camera kick.
    /// </summary>
    private void TakeDamage(PlayerDamageInfo damageInfo)
    {
        // Damage is ignored until StartGame or RPCShowCharacter moves the state out of Loading.
        if (currentState == CharacterState.Loading)
        {
            UnityHelper.Log("Player is not ready, skipp damage");
            return;
        }

        // Only the owning peer applies damage. A remote copy sends the hit to the owner's copy,
        // whose RPCTakeDamage calls back into this method.
        if (ConnectionController.IsConnected && !networkView.isMine)
        {
            networkView.RPC("RPCTakeDamage", RPCMode.Others, damageInfo.amount,
                                                        damageInfo.destructivePower,
                                                        damageInfo.direction,
                                                        (int) damageInfo.type);
            return;
        }

        // An already dead player drops further hits, so Die runs once per death.
        if (CurHealth < 1)
            return;

        // The upgrade reduction is subtracted from the raw amount. If that leaves exactly zero,
        // nothing else happens: no marker, sound or statistic.
        damageInfo.amount -= PlayerUpgrades.GetDamageReduction(damageInfo.amount);
        if (damageInfo.amount == 0) // did not hit any thing
            return;

        Vector3 angle;
        BloodSplatterHitEffect(damageInfo.direction, out angle);

        //not allow death lower than 0, print the correct end time
        int healthLost = Math.Min(CurHealth, damageInfo.amount);
        // healthLost is capped at current health, so statistics never count overkill; example: 30
        // health and a 45 hit records 30 and leaves 0.
        GameStatistics.OnHit(GameStatistics.Who.Player, GameStatistics.With.Any, healthLost);

        Debug.Log("Got damage: " + healthLost);
        CurHealth -= healthLost;

        // Death triggers only on reaching exactly zero, which the cap above guarantees for any
        // killing blow.
        if (CurHealth == 0)
        {
            Die();
            CAudioManager.Instance.PlayPackage("PlayerDeath", transform.position);
        }
        else
        {
            CAudioManager.Instance.PlayPackage("PlayerPain", transform.position);
        }

        if (UserGameSettings.vibration)
        {
            Handheld.Vibrate();
        }

        hud.Flash();
        // Only Normal damage kicks the camera. The four-way hit direction is swapped into the
        // impact force, so left/right hits (x) become roll (z) and front/back hits (z) become
        // pitch (x), which RotateTransform then eases out; example: Vector3.left gives a force of
        // (0,0,-1).
        if (damageInfo.type == DamageType.Normal)
        {
            damageTime = Time.time;
            damageImpactForce.x = angle.z;
            damageImpactForce.z = angle.x;
        }
    }

    /// <summary>
    /// Score, experience and cash are credited only on the owning peer. A non-owning copy forwards
    /// the value by RPC, and each RPC handler applies it only where networkView.isMine.
    /// </summary>
    private void AddScore(int score)
    {
        if (!ConnectionController.IsConnected || networkView.isMine)
            GameStatistics.OnScore(score);
        else
            networkView.RPC("RPCAddScore", RPCMode.Others, score);
    }

    private void AddExperience(int experience)
    {
        if (!ConnectionController.IsConnected || networkView.isMine)
        {
            // Boss waves grant experience as given; other waves pass it through
            // PlayerProgress.ExperienceCalculator first.
            if (WaveManager.IsBosswave)
                PlayerProgress.AddPlayerExperience(experience);
            else
                PlayerProgress.AddPlayerExperience(PlayerProgress.ExperienceCalculator(experience));
        }
        else
            networkView.RPC("RPCAddExperience", RPCMode.Others, experience);
    }

    /// <summary>
    /// The two conditions are complementary, so exactly one of the local apply or the RPC forward
    /// happens.
    /// </summary>
    private void AddCash(float amount)
    {
        if (!ConnectionController.IsConnected || networkView.isMine)
            HandleAddCash(amount);

        if (ConnectionController.IsConnected && !networkView.isMine )
            networkView.RPC("RPCAddCash", RPCMode.Others, amount);
    }

    /// <summary>
    /// Grants one consumable identified by hash and posts a pickup message with the item's name. If
    /// the asset is not an ItemOptionAsset, the consumable is still granted but only an error is
    /// logged.
    /// </summary>
    private void RewardByLicenseReference(int hash)
    {
        int count = 1;

        UnityHelper.Log("I got a reward with hash [" + hash + "]");
        
        PlayerProgress.AddConsumable(hash, 1);

        string text = "FOUND {0}";
        string itemName = null;
        EquipOptionAsset asset = EquipOptionAsset.Get(hash);
        ItemOptionAsset item = asset as ItemOptionAsset;
        if (item != null)
        {
            itemName = item.Option.name;
        }

        if (itemName != null)
        {
            CGuiMessageHandler.PostMessage(HUDMessage.Pickup, String.Format(text, itemName, count));
        }
        else
        {
            UnityHelper.LogError("Failed to get description for item with hash " + hash);
        }
    }

    /// <summary>
    /// Fractional cash accumulates, and whole units go to GameStatistics only once the total
    /// exceeds 1; example: 0.6 then 2.1 gives 2.7, pays 2 (or GoldCalculator(2) outside boss waves)
    /// and keeps 0.7.
    /// </summary>
    private void HandleAddCash(float addAmount)
    {
        goldAccumelator += addAmount;

        if (goldAccumelator > 1.0f)
        {
            int toAdd = Mathf.FloorToInt(goldAccumelator);

            if (WaveManager.IsBosswave)
                GameStatistics.OnGold(toAdd);
            else
                GameStatistics.OnGold(PlayerProgress.GoldCalculator(toAdd));

            goldAccumelator -= toAdd;
        }
    }

    /// <summary>
    /// Sends kill details to the other peers, where RPCTargetDied records them only on the copy
    /// that is owned there.
    /// </summary>
    public void TargetDied(int numHeadshots, int who, int with)
    {
        networkView.RPC("RPCTargetDied", RPCMode.Others, numHeadshots, who, with);
    }

    //Called when a pickup is collected.
    private void PickUp(PickUp pickup)
    {
        // Only ammo pickups are handled; any other type goes to UnityHelper.Crash.
        if (pickup.ItemType == PickupType.Ammo)
        {
            //Get ammo type.
            int SubType = pickup.SubType;
            // A negative SubType means any category. Random.Range with ints excludes the upper
            // bound, so the result is 0..10, matching the 11 entries of categoryAmmunition.
            if(SubType < 0)
                SubType = UnityEngine.Random.Range(0, 11);
            WeaponCategory category = (WeaponCategory) SubType;
            //Will modify ammo?
            if (!CanModifyCategoryAmmo(category, pickup.Amount, false))
            {
                // The pickup is refused, with no sound, when the category is already at its
                // boosted maximum or the change would go negative. Because the check runs without
                // limits, a pickup that only partly fits is still accepted.
                return;
            }

            // Default text for categories without a specific message below, such as Melee.
            string text = "FOUND AMMO X{0}";

            switch (category)
            {
                case WeaponCategory.Pistol:
                    text = "FOUND PISTOL AMMO X{0}";
                    break;
                case WeaponCategory.Revolver:
                    text = "FOUND REVOLVER AMMO X{0}";
                    break;
                case WeaponCategory.Shotgun:
                    text = "FOUND SHOTGUN AMMO X{0}";
                    break;
                case WeaponCategory.SMG:
                    text = "FOUND SMG AMMO X{0}";
                    break;
                case WeaponCategory.Rifle:
                    text = "FOUND RIFLE AMMO X{0}";
                    break;
                case WeaponCategory.AssaultRifle:
                    text = "FOUND ASSAULT RIFLE AMMO X{0}";
                    break;
                case WeaponCategory.RocketLauncher:
                    text = "FOUND ROCKET X{0}";
                    break;
                case WeaponCategory.Grenade:
                    text = "FOUND GRENADE X{0}";
                    break;
                case WeaponCategory.ThrowingWeapon:
                    text = "FOUND THROWING AMMO X{0}";
                    break;
                default:
                    break;
            }

            //Set ammo.
            ModifyCategoryAmmo(category, pickup.Amount, true);
            // The amount applied above is clamped to the boosted maximum, but the message shows
            // the full pickup amount; example: 110 of 120 plus a 30 pickup stores 120 and shows
            // X30.
            CGuiMessageHandler.PostMessage(HUDMessage.Pickup, String.Format(text, pickup.Amount));
        }
        else
        {
            UnityHelper.Crash("Can only pick up ammo!");
        }
        // Refused pickups return before this line, so didPickup stays unset for them.
        pickup.didPickup = true;
        CAudioManager.PlayClip(SndPickup, transform.position);
    }

    /// <summary>
    /// Re-reads how many of each loadout item the player owns and caps it at the carry limit;
    /// example: 7 owned with a limit of 5 gives 5 usable this round.
    /// </summary>
    private void ReloadItemCounts()
    {
        for (int i = 0; i < items.Length; ++i)
        {
            int maxCount = GetMaxItemCount(items[i].prefab);
            int itemCount = Mathf.Min(maxCount, PlayerProgress.GetAcquired(items[i].id));
            items[i].count = itemCount;
        }
    }

    /// <summary>
    /// Ends the statistics session and raises toggleRestart, so the next FixedUpdate exposes
    /// SharedInfo_RequireRestart for one step, then restarts locally.
    /// </summary>
    public void BroadcastRestart()
    {
        GameStatistics.EndSession();
        toggleRestart = true;
        Restart();
    }

    /// <summary>
    /// Re-runs Start to reset ammo, health, items and position, then goes straight to Playing with
    /// the HUD shown and the current weapon restarted.
    /// </summary>
    public void Restart()
    {
        Start();
        currentState = CharacterState.Playing;
        hud.ShowGUI(true);
        weapons[CurrentWeapon].Restart();
    }

    /// <summary>
    /// Raises a flag that FixedUpdate copies into SharedInfo_PlayingFireSound for one fixed step
    /// and then clears.
    /// </summary>
    public void WeaponFireSound()
    {
        toggleFireSound = true;
    }

    void SetupScopeCamera()
    {
        UnityHelper.SetActive( ScopeCamera, false );
    }

    /// <summary>
    /// Builds the weapons array from the loadout hashes, skipping any that fail to load, and shows
    /// the first weapon at its rest position. At least one weapon must load, because weapons[0] is
    /// used right away.
    /// </summary>
    private void InitializeWeapons(PlayerLoadout loadout)
    {
        List<PlayerWeapon> playerWeapons = new List<PlayerWeapon>();

        ResourceLoader loader = ResourceLoader.Instance;

        foreach (int weapon in SafeVariable.ToStandardArray(loadout.Weapons))
        {
            WeaponPrefab weaponPrefab = loader.LoadAs<WeaponPrefab>(weapon);
            UnityHelper.Assert(weaponPrefab != null, "Trying to load non-existing weapon");
            if (weaponPrefab != null)
            {
                playerWeapons.Add(new PlayerWeapon(this, weaponPrefab, weapon));
            }
        }

        weapons = playerWeapons.ToArray();

        CurrentWeapon = 0;
        weapons[CurrentWeapon].SetActive(true);

        weapons[CurrentWeapon].Position = weapons[CurrentWeapon].Origin;

        // The owning copy sets up HUD slots and ammo drops. A remote copy only needs the low-poly
        // weapon on its character model, which InitializeCharacter must have created first.
        if (!ConnectionController.IsConnected || networkView.isMine)
        {
            hud.InitializeWeapons(weapons.Length);
            for (int i = 0; i < weapons.Length; i++)
            {
                hud.LoadWeapon(i, weapons[i].Prefab());
                #region ScaryFeatures
                // Each weapon's ammo drop prefab is tagged with that weapon's category and
                // detached. One copy is spawned per weapon, and a second one when the loadout has
                // fewer than 6 weapons.
                PickUp ammoDrop = weapons[i].Prefab().ammoDrop;
                if (ammoDrop != null)
                {
                    ammoDrop.SubType = (int)weapons[i].Stats.Category;
                    ammoDrop.transform.parent = null;

                    if (weapons.Length < 6) {
                        Instantiate(ammoDrop.gameObject);
                    }

                    Instantiate(ammoDrop.gameObject);
                }
                #endregion

            }
            //fallback to find objects by tag
            GameObject[] dropItems = GameObject.FindGameObjectsWithTag("ItemDrop");
            // All objects currently tagged ItemDrop are handed to the enemy and boss classes.
            CEnemy.SetItemDrops(dropItems);
            ShantyBoss.SetItemDrops(dropItems);

        }
        else
        {
            characterModel.SetWeapon(weapons[CurrentWeapon].Category(), weapons[CurrentWeapon].Prefab().LowPolly);
        }
    }

    /// <summary>
    /// An item's carry limit is its CarryCount plus an upgrade bonus; each known type/subtype pair
    /// passes its own integer to GetCarryCapacityIncrease. An unknown type falls back to 2 with a
    /// warning, while a known type with an unlisted subtype keeps 2 silently.
    /// </summary>
    private int GetMaxItemCount(ItemPrefab itemPrefab)
    {
        ItemType type = itemPrefab.Stats.Type;
        int subType = itemPrefab.Stats.SubType;

        int maxCount = 2;

        switch (type)
        {
            case ItemType.Heal:
                if (subType == 0) { maxCount = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease(0); /* Bandage */}
                else if (subType == 1) { maxCount = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease(2); /* Medkit */}
                else if (subType == 2) { maxCount = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease(4); /* Superkit */}
                break;
            case ItemType.Grenade:
                if (subType == 0) { maxCount = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease(12); /* Frag */}
                else if (subType == 1) { maxCount = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease(3); /* Smoke */}
                else if (subType == 2) { maxCount = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease(5); /* Flash */}
                else if (subType == 3) { maxCount = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease(7); /* Sticky */}
                else if (subType == 4) { maxCount = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease(11); /* Gas */}
                break;
            case ItemType.Buff:
                if (subType == 0) { maxCount = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease(1); /* Defensive buff */}
                else if (subType == 1) { maxCount = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease(9); /* Ammo Trick */}
                break;
            case ItemType.Revive:
                if (subType == 0) { maxCount = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease(6); /* Revive */}
                break;
            case ItemType.SlowTime:
                if (subType == 0) { maxCount = itemPrefab.Stats.CarryCount + PlayerUpgrades.GetCarryCapacityIncrease(8); /* Slow time */}
                break;
            default:
                Debug.LogWarning("Unknown item for max carry count! Type: " + type + ", SubType: " + subType + ". Will default to " + maxCount);
                break;
        }

        return maxCount;
    }

    /// <summary>
    /// Builds the items array from the loadout, each item starting with its owned count capped by
    /// GetMaxItemCount. Items that fail to load are skipped, so item indexes follow loaded order
    /// rather than loadout order.
    /// </summary>
    private void InitializeItems(PlayerLoadout loadout)
    {
        List<PlayerItem> playerItems = new List<PlayerItem>();

        ResourceLoader loader = ResourceLoader.Instance;

        foreach (int item in SafeVariable.ToStandardArray(loadout.Items))
        {
            ItemPrefab itemPrefab = loader.LoadAs<ItemPrefab>(item);
            UnityHelper.Assert(itemPrefab != null, "Trying to load non-existing item");
            if (itemPrefab != null)
            {
                int maxCount = GetMaxItemCount(itemPrefab);
                int itemCount = Mathf.Min(maxCount, PlayerProgress.GetAcquired(item));

                playerItems.Add(new PlayerItem(item, itemCount, itemPrefab, this));
            }
        }

        items = playerItems.ToArray();
    }

    /// <summary>
    /// Creates the character model and sets the health and energy caps from the character asset
    /// plus upgrades. On a load failure it returns early, leaving characterModel null and the
    /// inspector MaxHealth and MaxEnergy in place.
    /// </summary>
    private void InitializeCharacter(PlayerLoadout loadout)
    {
        CharacterAsset character = ResourceLoader.Instance.Load(loadout.Character.Value) as CharacterAsset;
        if (character == null)
        {
            UnityHelper.LogWarning("Failed to load character");
            return;
        }

        characterModel = new PlayerCharacter(this, character);
        // While still loading, the model is hidden; StartGame later tells other peers to show it
        // through RPCShowCharacter.
        if (currentState == CharacterState.Loading)
        {
            characterModel.ShowCharacter(false);
        }

        MaxHealth = character.Stats.MaxHealth + PlayerUpgrades.GetModifiedHealth(character.Stats.MaxHealth);
        MaxEnergy = character.Stats.MaxEnergy;

        // Character stats feed into PlayerUpgrades, which DoAwake has already initialized.
        PlayerUpgrades.AddUppgrades(character.Stats);
    }

    /// <summary>
    /// Runs character, weapon and item setup once per object; later calls from DoAwake or from
    /// repeated RPCDoInitializations are ignored. The character must come first, because the remote
    /// branch of InitializeWeapons uses characterModel.
    /// </summary>
    public void DoInitializations(PlayerLoadout loadout)
    {
        if (isInitialized)
        {
            return;
        }

        InitializeCharacter(loadout);
        InitializeWeapons(loadout);
        InitializeItems(loadout);

        isInitialized = true;
    }

    /// <summary>
    /// Only the offline or owned copy becomes Player.Instance, so remote copies never overwrite the
    /// local reference.
    /// </summary>
    private void Awake()
    {
        if (!ConnectionController.IsConnected || networkView.isMine)
        {
            Instance = this;
        }

        // Offline, the full setup runs now; when connected, it waits for Start.
        if (!ConnectionController.IsConnected)
        {
            DoAwake();
        }

        // Requires a scene object named Root.
        transform.parent = GameObject.Find("Root").transform;

        currentState = CharacterState.Loading;
    }

    /// <summary>
    /// Lazily adds an AudioSource the first time one is asked for, so all weapons share one source.
    /// </summary>
    public AudioSource GetWeaponAudioSource()
    {
        if (weaponAudio == null)
            weaponAudio = gameObject.AddComponent<AudioSource>();

        return weaponAudio;
    }

    private void DoAwake()
    {
        GameTime.SetSlowmotionCurve(SlowmotionCurve);
        hud = GetComponent<PlayerHUD>();
        hud.Player = this;
        menu = GetComponent<IngameMenu>();
        menu.Player = this;


        // -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen on during play.
        Screen.sleepTimeout = -1;

        if (!ConnectionController.IsConnected || networkView.isMine)
        {
            WeaponCamera = MainCamera.transform.FindChild("WeaponCamera").gameObject;

            SetupScopeCamera();
            // The main camera skips the GUI layer and layer 8.
            MainCamera.camera.cullingMask = ~((1 << GuiScreen.GUILayer) | (1<<8)) ;

            // Button index 20 is what UpdateControls compares against to recognise a press on the
            // revive-other button.
            reviveOtherButton = timedEvent.GetButton(false);
            reviveOtherButton.ButtonIndex = 20;
        }

        // Audio sources are added only when missing, so a second DoAwake, which Restart causes in
        // connected mode, does not stack components.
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
        // The source stays disabled until Update sees a time scale between 0 and 1; enabling it
        // then starts the looped slow-motion sound.
        slowmotionSource.playOnAwake = true;
        slowmotionSource.enabled = false;

        // Upgrades must be ready before DoInitializations, which reads health and carry bonuses
        // from them.
        PlayerUpgrades.Initialize();

        PlayerLoadout loadout = PlayerProgress.Loadout;
        DoInitializations(loadout);

        // The owner serializes its loadout and sends it, so other peers can build matching weapons
        // for its remote copy.
        if (ConnectionController.IsConnected && networkView.isMine)
        {
            using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
            {
                loadout.Encode(writer);
                networkView.RPC("RPCDoInitializations", RPCMode.Others, ((MemoryStream) writer.BaseStream).ToArray());
            }
        }

        hud.SetupGUI();


        //store start transform and setup speed buffer
        StartPos = transform.position;
        // The spawn pose is saved here. Start and RiseUp return to it, with height forced to 0.
        StartRot = transform.localEulerAngles;

        hitEffects = GetComponent<CHitMarking>();
        // Ten-sample ring buffer of recent movement speeds, filled by RotateTransform.
        averageSpeed = new float[10];
        for( int i = 0; i < averageSpeed.Length; i++ )
            averageSpeed[i] = 0.0f;

        //update the shown weapon
        if (!ConnectionController.IsConnected || networkView.isMine )
        {
            UpdateWeaponGraphics();
			
            // Offline, the game stays paused until StartGame unpauses it.
            if (!ConnectionController.IsConnected)
                GameTime.SetPaused(true, true);
            
            SetMusic(false, UserGameSettings.activeMusicVolume);
            timedEvent.EndEvent();
        }

        // Muting sets the listener volume to 0 rather than disabling audio sources.
        float volume = (UserGameSettings.isAudioMuted) ? 0.0f : UserGameSettings.activeAudioVolume;
        AudioListener.volume = volume;
    }

    /// <summary>
    /// Only the local copy clears the static references and the player cache; slow motion is
    /// stopped for any copy.
    /// </summary>
    private void OnDestroy()
    {
        if (!ConnectionController.IsConnected || networkView.isMine)
        {
            Instance = null;
            playerObjects = null;
            players = null;
        }

        GameTime.StopSlowmotion(this);
    }

    private void Start()
    {
        // Connected mode defers DoAwake to here. Restart also comes through here and relies on the
        // guards in DoAwake and DoInitializations.
        if (ConnectionController.IsConnected)
        {
            DoAwake();
        }

        GameTime.Start();
        GameStatistics.StartSession();

        //set recoil, accuracy and other variables
        Recoil = 0;
        ChangeWeaponCounter = 0;
        // Returns without a change when weapon 0 is already current. After a restart from another
        // weapon, it starts the lower/raise sequence back to weapon 0.
        SetWeapon(0);
        for (uint i = 0; i < weapons.Length; i++)
            weapons[i].Start();

        //reset the ammo
        categoryAmmunition = SafeVariable.ToSafeArray(new int[11]);
        for (int i = 0; i < 11; i++)
        {
            categoryAmmunition[i] = new SafeInt();
            categoryAmmunition[i].Value = WeaponStats.GetStartAmmo((WeaponCategory)i);
        }

        //get item count
        ReloadItemCounts();
        SetupPlayerItems(true);

        //handle interface
        CurHealth = MaxHealth;
        CurEnergy = MaxEnergy;
        CurAccuracy = weapons[CurrentWeapon].MaxAccuracyImpact();

        transform.localEulerAngles = StartRot;
        // Position is reset to the start point at floor height 0.
        StartPos.y = 0;
        transform.position = StartPos;

        //avoid bugs when restarting the game
        activePose = Player.PlayerPose.Standing;

        // Start with session, if needed
        if (GameSessionBackup.HasPreviousSession())
        {
            // A saved session overrides health and ammunition with the stored values, merges the
            // saved statistics and jumps the wave manager to the saved wave.
            LevelID level;
            int wave;
            int playerHealth;
            int[] ammo;
            GameStatistics.Counters sessionStats;

            GameSessionBackup.GetData(out level, out wave, out playerHealth, out ammo, out sessionStats);

            CurHealth = playerHealth;
            categoryAmmunition = SafeVariable.ToSafeArray(ammo);

            GameStatistics.Session.Add(sessionStats, 0, 1f);

            UnityEngine.Debug.Log("Got wave " + wave + " from session");
            WaveManager.instance.StartWave(wave);
        }


    }

    /// <summary>
    /// Publishes the one-shot restart and fire-sound flags for exactly one fixed step by copying
    /// and then clearing them. It then advances the current weapon and Swing1, the tick count that
    /// drives aim sway.
    /// </summary>
    private void FixedUpdate()
    {
        hud.FixedUpdate();

        SharedInfo_RequireRestart = toggleRestart;
        toggleRestart = false;

        SharedInfo_PlayingFireSound = toggleFireSound;
        toggleFireSound = false;

        weapons[CurrentWeapon].FixedUpdate();
        Swing1++;
    }

    private void Update()
    {
        // While paused, the input delay is reloaded to 3, so the first 3 unpaused frames ignore
        // input.
        if (GameTime.IsPaused())
        {
            ticksUntilAllowInput = 3;
        }
        else if (ticksUntilAllowInput > 0)
        {
            ticksUntilAllowInput--;
        }

        // The wave-completed listener is registered once, on the first frame the wave manager
        // exists.
        if (!isWaveConnected && WaveManager.instance != null)
        {
            WaveManager.instance.AddListener(WaveManager.ListenerType.WaveCompleted, EventListener.CreateListener(gameObject, "OnWaveCompleted", 0f));
            isWaveConnected = true;
        }

        // Pause, the in-game menu or the summary screen freeze all player logic and silence the
        // slow-motion loop.
        if (GameTime.IsPaused() || menu.IsVisible || summaryScreen.IsActive)
        {
            slowmotionSource.enabled = false;
            return; //Pause = nothing happens.
        }

        // Slow-motion audio: between scales 0 and 1 the loop gets louder as time slows, while the
        // listener gets quieter; example: timeScale 0.5 gives the loop 0.5 and the listener 0.25
        // of the user volume.
        if (Time.timeScale == 0f || Time.timeScale == 1f)
        {
            slowmotionSource.enabled = false;
        }
        else
        {
            slowmotionSource.enabled = true;
            slowmotionSource.volume = (1 - Time.timeScale)*UserGameSettings.activeAudioVolume;
            AudioListener.volume = Mathf.Pow(Time.timeScale, 2)*UserGameSettings.activeAudioVolume;
        }

        //update weapon flash
        weapons[CurrentWeapon].HandleFlash();

        //update animation of current weapon
        weapons[CurrentWeapon].Update();

        //update controls
        UpdateControls();

        //changing weapons?
        if (ChangeWeaponCounter > 0)
        {
            // Weapon change timeline, with the counter in seconds since ChangeWeapon. Below
            // HideWeaponTime the previous weapon sinks, up to ChangeWeaponDelay it waits, up to
            // ShowWeaponTime the current weapon rises, then the weapon snaps to Origin and the
            // counter returns to 0. With no extra delay, lowering runs from 0 to 0.25 and raising
            // from 0.25 to 0.5.
            float deltaTime = 1 * Time.deltaTime;
            if (ChangeWeaponCounter < HideWeaponTime)
            {
                //get weapons pos diff
                Vector3 Diff = new Vector3(0, ChangeWeaponCounter * 60.0f * deltaTime, 0.0f);

                //check what weapon is being changed
                Vector3 ChangeVector = weapons[PreviousWeapon].Origin;

                //move active weapon down
                weapons[PreviousWeapon].Position = ChangeVector - Diff;

                //inc change counter
                ChangeWeaponCounter += deltaTime;
            }
            else if (ChangeWeaponCounter < ChangeWeaponDelay)
            {
                // This waiting phase lasts only when ChangeWeapon was given an extra delay, such
                // as an item's animation length.
                ChangeWeaponCounter += deltaTime;
            }
            else if (ChangeWeaponCounter < ShowWeaponTime)
            {
                //get weapons pos diff
                Vector3 Diff = new Vector3(0, (ShowWeaponTime - ChangeWeaponCounter) * 60 * deltaTime, 0);

                //check what weapon is being changed
                Vector3 ChangeVector = weapons[CurrentWeapon].Origin;

                //move active weapon up
                weapons[CurrentWeapon].Position = ChangeVector - Diff;

                //inc change counter
                ChangeWeaponCounter += deltaTime;

                //set active
                if (!weapons[CurrentWeapon].IsActive())
                {
                    // Offline, the new weapon is not activated while a timed event is running;
                    // connected play activates it regardless.
                    if (ConnectionController.IsConnected || !Player.Instance.timedEvent.isEventActive)
                    {
                        weapons[CurrentWeapon].SetActive(true);
                    }
                }

                //deactivate previous
                if (weapons[PreviousWeapon].IsActive() && PreviousWeapon != CurrentWeapon)
                {
                    // When an item animation lowers and raises the same weapon, PreviousWeapon
                    // equals CurrentWeapon and the weapon stays active.
                    weapons[PreviousWeapon].SetActive(false);
                }
            }
            else
            {
                weapons[CurrentWeapon].Position = weapons[CurrentWeapon].Origin;
                ChangeWeaponCounter = 0;
            }
        }

        // ItemSpawnDelayed sets itemBeingUsed. Once the Use animation stops, the item model is
        // hidden and the index goes back to -1.
        if (itemBeingUsed > -1)
        {
            UnityHelper.FatalAssert(itemBeingUsed < items.Length, "Invalid item index");
            if (itemBeingUsed < items.Length)
            {
                if (items[itemBeingUsed].animation != null)
                {
                    if (!items[itemBeingUsed].animation.IsPlaying("Use"))
                    {
                        UnityHelper.SetActive(items[itemBeingUsed].animation.gameObject, false);
                        itemBeingUsed = -1;
                    }
                }
            }
        }

        //get stats
        float MinAccuracy = weapons[CurrentWeapon].MinAccuracyImpact();
        float MaxAccuracy = weapons[CurrentWeapon].MaxAccuracyImpact();
        float AccuracyStabilizationRate = weapons[CurrentWeapon].AccuracyStabilizationRate();

        //Check for weapon change.
        if (ChangeWeaponCounter != 0)
            CurAccuracy = MaxAccuracy;
        //decrease impact by standing still
        else if (CurAccuracy > MinAccuracy && !IsScopeActive())
        {
            // CurAccuracy is a spread value: it resets to the weapon maximum during a switch,
            // snaps to the minimum while scoped or already at minimum, and otherwise decays faster
            // when higher; example: max 10, current 5, rate 4 and deltaTime 0.02 give ratio 0.5
            // and a drop of 0.08 + 0.08, to 4.84.
            float Ratio = CurAccuracy / MaxAccuracy;
            CurAccuracy -= (Time.deltaTime * AccuracyStabilizationRate) + (Time.deltaTime * AccuracyStabilizationRate * Ratio * 2.0f);
            CurAccuracy = Mathf.Clamp(CurAccuracy, MinAccuracy, MaxAccuracy);
        }
        else
            CurAccuracy = MinAccuracy;

        if (line != null && line.enabled)
        {
            // The optional line is tilted by the current spread value, in degrees, around its
            // local y axis.
            Vector3 vector = new Vector3(0f, CurAccuracy, 0f);
            line.transform.localEulerAngles = vector;
        }

        // Energy regenerates at 5 per real second, unaffected by slow motion, up to MaxEnergy.
        CurEnergy = Mathf.Min(MaxEnergy, CurEnergy + Time.unscaledDeltaTime * 5.0f);

        GameStatistics.Update(GameTime.ElapsedRealTime());
    }

    /// <summary>
    /// Called through the listener added in Update. Offline, it saves level, wave, health, ammo and
    /// session statistics to GameSessionBackup, which Start restores from, and saves progress.
    /// </summary>
    public void OnWaveCompleted()
    {
        UnityHelper.Log("ON WAVE COMPLETED");

        if (!ConnectionController.IsConnected)
        {
            GameSessionBackup.OnWave(GameStatistics.Level(), WaveManager.Wave, CurHealth, SafeVariable.ToStandardArray(categoryAmmunition), GameStatistics.Session);

            PlayerProgress.SaveSettings(false, PlayerProgress.ProgressArea.All);
        }
    }

    /// <summary>
    /// Enables or disables all music sources and the slow-motion source together. A given volume
    /// scales each music source's original volume, captured on the first call, so repeated calls do
    /// not compound; example: original 0.8 and volume 0.5 give 0.4. The slow-motion source gets the
    /// volume unscaled.
    /// </summary>
    public void SetMusic(bool active, float? volume = default(float?))
    {
        if (musicContainers == null || musicContainers.Length == 0)
        {
            return;
        }

        if (orgMusicVolumes == null)
        {
            orgMusicVolumes = new float[musicContainers.Length];
            for (int i = 0; i < musicContainers.Length; ++i)
            {
                orgMusicVolumes[i] = musicContainers[i].volume;
            }
        }

        for (int i = 0; i < musicContainers.Length; ++i)
        {
            AudioSource container = musicContainers[i];
            container.enabled = active;
            if (volume.HasValue)
            {
                container.volume = orgMusicVolumes[i] * volume.Value;
            }
        }

        if (slowmotionSource != null)
        {
            slowmotionSource.enabled = active;
            if (volume.HasValue)
            {
                slowmotionSource.volume = volume.Value;
            }
        }
    }

    /// <summary>
    /// Leaves the warm-up: unpauses offline play, restores music and HUD, removes the warm-up
    /// object, shows only the current weapon and hides all item models. It then enters Playing and
    /// tells other peers to show this character.
    /// </summary>
    public void StartGame(bool reloadAnim)
    {
        if (!ConnectionController.IsConnected)
        {
            GameTime.SetPaused(false, true);
        }
        SetMusic(true, UserGameSettings.activeMusicVolume);

        if (weapons != null)
        {
            SetScopeMode(false);

            if (reloadAnim)
            {
                weapons[CurrentWeapon].Restart();
            }
        }

        hud.ShowGUI(true);

        if (WarmupObject)
        {
           Destroy(WarmupObject);
        }

        for (int i = 0; i < weapons.Length; ++i)
        {
            weapons[i].SetActive(i == CurrentWeapon);
        }

        for (int i = 0; i < items.Length; ++i)
        {
            items[i].SetActive(false);
        }

        currentState = CharacterState.Playing;

        if (ConnectionController.IsConnected && networkView.isMine)
        {
            networkView.RPC("RPCShowCharacter", RPCMode.Others);
        }
    }

    /// <summary>
    /// Runs when health first reaches 0 in TakeDamage: drops the scope, starts the weapon's death
    /// state and, for the owner, tells other copies to play their death. The rest of the death flow
    /// waits until UpdateControls sees that the weapon is no longer dying.
    /// </summary>
    private void Die()
    {
        SetScopeMode(false);
        weapons[CurrentWeapon].Die();

        if (ConnectionController.IsConnected && networkView.isMine)
        {
            UnityHelper.Log("I died, send that to others");
            networkView.RPC("RPCDie", RPCMode.Others);
        }
    }

    /// <summary>
    /// Called every frame after the weapon's death finishes; the state check makes it act once. It
    /// prefers an owned revive item, then an affordable purchase, and otherwise ends the run.
    /// </summary>
    private void HandleDeath()
    {
        if (currentState >= CharacterState.HandlingDeath)
        {
            return;
        }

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
        return;
    }

    /// <summary>
    /// Switches UpdateControls into the falling branch, which rolls the view until the roll passes
    /// 60 degrees.
    /// </summary>
    public void Fall()
    {
        activePose = Player.PlayerPose.Falling;
    }
    /// <summary>
    /// Starts the gradual roll-back in UpdateControls. With instant set, it instead restores the
    /// saved start rotation, yaw included, and puts the player on the floor.
    /// </summary>
    public void RiseUp(bool instant)
    {
        activePose = Player.PlayerPose.Rising;

        if (instant)
        {
            activePose = Player.PlayerPose.Standing;
            
            transform.localEulerAngles = StartRot;
            Vector3 pos = transform.position;
            pos.y = 0;
            transform.position = pos;
            activePose = Player.PlayerPose.Standing;
        }
    }

    /// <summary>
    /// Drops the scope, gates HUD input in UpdateControls through userHasControll, and shows or
    /// hides the HUD independently of control.
    /// </summary>
    public void SetPlayerControll(bool canControll, bool showHud)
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
    /// Marks this player as awaiting death, a state GetPlayersAlive no longer counts. Offline, the
    /// summary opens at once; connected play goes through MultiplayerEnding.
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
            UnityHelper.Log("Multiplayer ending");
            MultiplayerEnding();
        }
    }

    /// <summary>
    /// If teammates are still alive, the summary waits behind a popup whose button opens it
    /// whatever the response; otherwise it opens now. In both cases other peers learn this player
    /// is awaiting death, so each can check whether everyone is down.
    /// </summary>
    public void MultiplayerEnding()
    {
        if (GetPlayersAlive() > 0)
        {
            GenericPopupContent dialog = new GenericPopupContent(1);
            dialog.caption = "Your dead".ToUpper();
            dialog.message = "You died, but others are alive, disconect to leave game".ToUpper();
            dialog.buttonsText[0] = MenuLocalized.Instance.Get(MenuLocalizedID.Ok).ToUpper();
            dialog.buttonsResponses[0] = 1;
        
            dialog.callback = delegate(int response)
            {
                ShowSummary(false);
            };

            UnityHelper.Log("Player alive, show dialog instead");
            GenericPopup.Instance.EnqueuePopup(dialog);
        }
        else
        {
            UnityHelper.Log("No players alive, ending directly");
            ShowSummary(false);
        }

        networkView.RPC("RPCAwaitDeath", RPCMode.Others);
    }

    /// <summary>
    /// Counts cached players whose state is at most HandlingDeath, so a player still choosing a
    /// revive counts as alive. The cache is rebuilt lazily after OnPlayerDisconnected or
    /// RPCShowCharacter clear it.
    /// </summary>
    private int GetPlayersAlive()
    {
        int playersAlive = 0;
        if (players == null)
        {
            GetPlayers();
        }

        foreach (Player player in players)
        {
            if (player != null && player.currentState <= CharacterState.HandlingDeath)
            {
                ++playersAlive;
            }
        }

        return playersAlive;
    }

    /// <summary>
    /// Clears pending sale and generic popups and changes the pause state twice through
    /// GameTime.SetPaused. It then activates and sets up the summary screen, which Update treats
    /// like a pause.
    /// </summary>
    public void ShowSummary(bool disconected)
    {
        ItemSale.Instance.ClearQueue();
        GenericPopup.Instance.ClearQueue();
        GameTime.SetPaused(false, true);
        GameTime.SetPaused(true, false);
        
        UnityHelper.SetActive(summaryScreen.gameObject,true);
        summaryScreen.Setup(disconected);
        summaryScreen.SetActive(true, true, null);
        ZenlatecChartboost.showInterstitial();
    }

    /// <summary>
    /// Applies options from the menu: the HUD control scheme and saved controller setting, the
    /// effects volume directly on the listener, and the music volume through SetMusic, which also
    /// re-enables music.
    /// </summary>
    public void SetOptions( ControlType controlType, float sfxVolume, float musicVolume)
    {
        hud.ChangeInputControl(controlType);
        UserGameSettings.activeController = controlType;

        AudioListener.volume = sfxVolume;
        SetMusic( true, musicVolume);
    }

    /// <summary>
    /// Restores full health, then for each equipped weapon calls AddAmmo with the loop position and
    /// the gap between that weapon category's maximum and the stored count at that position.
    /// </summary>
    public void CheatWave()
    {
        CurHealth = MaxHealth;

        int index = 0;
        foreach (PlayerWeapon weapon in weapons)
        {
            WeaponCategory category = weapon.Category();
            int max = WeaponStats.GetMaxAmmo(category);
            int current = categoryAmmunition[index].Value;
            AddAmmo(index, max-current);

            ++index;
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        UnityHelper.Log("FocusStatus = " + focusStatus);
        // Losing focus only sets _gotoPause. The next UpdateControls consumes the flag and pauses
        // only if the player is in the standing branch.
        if (!focusStatus)
        {
            _gotoPause = true;
        }
    }

    #region Controls
    private bool _gotoPause = false; //reference flag
    /// <summary>
    /// Picks one branch per frame by state. A dead player rolls while the weapon plays its death
    /// and then calls HandleDeath; falling and rising poses animate roll; only the standing pose
    /// reads input and acts.
    /// </summary>
    private void UpdateControls()
    {
        bool doPause = false;
        if (_gotoPause)
        {
            doPause = true;
            _gotoPause = false;
        }


        // localEulerAngles.z is reported in 0..360. While dying, the view rolls at 50 degrees per
        // second until the roll passes 75.
        if (CurHealth < 1)
        {
            if (weapons[CurrentWeapon].IsDying())
            {
                float DeltaTime = Time.deltaTime;
                Vector3 NoneVector = new Vector3(0.0f, 0.0f, 0.0f);
                Vector3 MoveVector = new Vector3(0.0f, 0.0f, DeltaTime * 50.0f);

                if (Mathf.Abs(transform.localEulerAngles.z) <= 75.0f)
                {
                    RotateTransform(NoneVector, MoveVector);
                }
            }
            else
            {
                HandleDeath();
            }
        }
        else if(activePose == Player.PlayerPose.Falling)
        {
                        // Falling rolls three times faster, at 150 degrees per second, and stops
                        // once past 60.
                        float DeltaTime = Time.deltaTime;
                        Vector3 NoneVector = new Vector3(0.0f, 0.0f, 0.0f);
                        Vector3 MoveVector = new Vector3(0.0f, 0.0f, DeltaTime * 50.0f * 3.0f);

                                if (Mathf.Abs(transform.localEulerAngles.z) <= 60.0f)
                                {
                                    RotateTransform(NoneVector, MoveVector);
                                }
        }
        else if (activePose == PlayerPose.Rising)
        {
            float DeltaTime = Time.deltaTime;
            // Rising eases the roll back in proportion to the current angle plus a 3-degree bias;
            // at 1 degree or less it puts the player at height 0 and stands. Example: roll 70 and
            // deltaTime 0.016 give a step of 0.096 × -73, about -7 degrees.
            float Tilt = 3.0f * -transform.localEulerAngles.z / Mathf.Abs(-transform.localEulerAngles.z);
            Vector3 NoneVector = new Vector3(0.0f, 0.0f, 0.0f);
            Vector3 MoveVector = new Vector3(0.0f, 0.0f, DeltaTime * 6.0f * (-transform.localEulerAngles.z + Tilt));

            if (Mathf.Abs(transform.localEulerAngles.z) > 1.0f)
            {
                RotateTransform(NoneVector, MoveVector);
            }
            else
            {
                Vector3 pos = transform.position;
                pos.y = 0;
                transform.position = pos;
                activePose = PlayerPose.Standing;
            }
        }
        else
        {
            //initialize
            int MouseControl = 0;
            int WeaponSwitch = 0;
            int ItemUse = -1;
            int ReviveOtherIndex = -1;
            bool switchReload = false;
            bool Turn180Dgrs = false;
            bool toggleScope = false;

            // get input
            Vector3 Rotation = new Vector3();
            Vector3 Position = new Vector3();
            // HUD input is read only while control is allowed and the post-pause delay has run
            // out. Otherwise the body still goes through RotateTransform with zero input, so
            // recoil, floor snapping and camera shake continue.
            if (userHasControll && ticksUntilAllowInput == 0)
            {
                hud.GetInput(
                          ref Position,
                          ref Rotation,
                          ref MouseControl,
                          ref switchReload,
                          ref doPause,
                          ref Turn180Dgrs,
                          ref WeaponSwitch,
                          ref ItemUse,
                          ref toggleScope
                );

                //force around as if shooting from the hip when holding down the aim button.
                Vector3 aimSwingModifier;
                // Aim sway: Swing1 times the current spread gives a phase, so sway speeds up as
                // spread grows, and scoping cuts its size to a tenth. These are per-second rates
                // that RotateTransform scales by the player delta time.
                float aimModifier = IsScopeActive() ? 0.1f : 1f;

                float swingTime = Swing1 * CurAccuracy;
                Rotation.x += Mathf.Cos(swingTime * 0.011f) * aimModifier;
                Rotation.y += Mathf.Sin(swingTime * 0.012f) * aimModifier;

                // The revive button is placed and checked for a press only when a downed teammate
                // is in reach and in view; it is centred on their screen position by half its
                // texture size.
                if (CanReviveNearby(out aimSwingModifier))
                {
                    Vector3 worldToScreenPoint = MainCamera.camera.WorldToScreenPoint(aimSwingModifier);
                    reviveOtherButton.Position = GUINavigator.ToUIManagerPosition(new Vector2(worldToScreenPoint.x - reviveOtherButton.Texture.Width / 2, worldToScreenPoint.y - reviveOtherButton.Texture.Height / 2));
                    ReviveOtherIndex = timedEvent.UpdateButton(reviveOtherButton, timedEvent.DrawButton(reviveOtherButton));
                }
            }

            //control camera
            RotateTransform(Position, Rotation);


            //handle spacial stuff
            if (doPause)
            {
                // Actions are exclusive and in priority order: pause, scope, weapon switch,
                // reload, item, 180-degree turn, teammate revive, fire, then the Space restart
                // key. Only the first that applies runs this frame.
                SetMusic(false, UserGameSettings.activeMusicVolume);
 
               hud.ShowGUI(false);
                menu.Pause();

            }
            else if (toggleScope)
            {
                // Toggling the scope needs a scoped weapon that is not reloading.
                if(weapons[CurrentWeapon].HasScope() && !weapons[CurrentWeapon].IsReloading())
                {
                    SetScopeMode(!IsScopeActive());
                }
            }
            //other weapons
            else if (WeaponSwitch != 0)
            {
                SwitchWeapon(WeaponSwitch);
            }
            else if (switchReload)
            {
                weapons[CurrentWeapon].Reload(false);
            }
            else if (ItemUse > -1)
            {
                UseItem(ItemUse, false);
            }
            else if (Turn180Dgrs)
            {
                // The 180-degree turn is queued in turnTarget and played out by RotateTransform at
                // up to TurnSpeed.
                turnTarget = (turnTarget + 180) % 360;
            }
            else if (ReviveOtherIndex > -1)
            {
                // Only a press on the revive-other button, with the index 20 set in DoAwake,
                // counts.
                if (ReviveOtherIndex == reviveOtherButton.ButtonIndex)
                {
                    Revive(true);
                }
            }
            //fire weapon
            else if (MouseControl == 1 || (MouseControl == 2 && weapons[CurrentWeapon].IsAutomatic()))
            {
                // MouseControl 1 fires any weapon, while 2 fires only automatic ones.
                weapons[CurrentWeapon].Fire();
            }
            else if (Input.GetKeyDown(KeyCode.Space))
            {
                BroadcastRestart();
            }
        }
    }
    #endregion Controls

    /// <summary>
    /// Turns per-second look and move input into yaw, clamped pitch and a CharacterController move,
    /// adding to the spread value along the way. A non-zero roll input skips all of that and only
    /// rolls the body.
    /// </summary>
    private void RotateTransform(Vector3 position, Vector3 rotation)
    {
        {
            //update recoil graphics
            if (weapons[CurrentWeapon].IsRecoiling())
            {
                // Recoil counts frames spent recoiling. Afterwards the same number of frames undo
                // the kick one step each, so the view returns to where it was if the weapon's
                // Recoil value stays constant.
                Recoil += 1;
                rotation.x += weapons[CurrentWeapon].Recoil() * Mathf.Rad2Deg;

            }
            else
            {
                if (Recoil > 0)
                {
                    Recoil -= 1;
                    rotation.x -= weapons[CurrentWeapon].Recoil() * Mathf.Rad2Deg;
                }
            }

            //roll only, used while falling, dying and rising
            if (rotation.z != 0)
            {
                // Roll-only calls return here, before any turning, moving or camera change.
                transform.Rotate( 0, 0, rotation.z);
                return;
            }

            //Get dampened deltatime
            float dampenedDeltaTime = GameTime.PlayerDeltaTime();

            //Change angle of rotation accordingly
            rotation *= dampenedDeltaTime;

            //Get rotation amount this item
            float rotAmount = Mathf.Min(turnTarget, TurnSpeed * dampenedDeltaTime);
            // turnTarget is drained by at most TurnSpeed times the player delta time per frame; at
            // 720 degrees per second, a 180-degree turn takes a quarter second.
            turnTarget -= rotAmount;
            rotation.y += rotAmount;

            //set impact
            CurAccuracy += rotation.magnitude * RotAccuracyImpact;

            //rotate left right
            rotation.y = transform.localEulerAngles.y + rotation.y;
            // Pitch is the camera's current x angle minus the input, mapped from 0..360 to
            // -180..180 and clamped to ±60; example: 350 becomes -10.
            rotation.x = MainCamera.transform.localEulerAngles.x - rotation.x;
            rotation.x = Mathf.Clamp((rotation.x > 180) ? rotation.x - 360 : rotation.x, -60, 60);
            // Resetting and then rotating by yaw also clears any leftover roll.
            transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
            transform.Rotate(0.0f, rotation.y, 0.0f);

            //move
            position += position * PlayerUpgrades.GetBoostedMovespeed(1f);
            // Movement is scaled by 1 plus the upgrade boost. posAmount keeps the per-second speed
            // before deltaTime for the average-speed buffer, while the spread grows by 0.5 per
            // metre moved this frame.
            float posAmount = position.magnitude;
            position *= dampenedDeltaTime;

            //set impact
            CurAccuracy += position.magnitude * MovAccuracyImpact;


            //calculate movement
            Vector3 MovementDirection = new Vector3(0.0f, 0.0f, 0.0f);
            MovementDirection = transform.forward * position.z;
            MovementDirection += transform.right * position.x;
            MovementDirection += transform.up * position.y;
            // Without the saved gravity option, the vertical move is set to minus the current
            // height, which pulls the controller back to y = 0 each frame. With the option,
            // Physics.gravity is added to the frame's offset unscaled.
            bool useGravity = PlayerPrefsUtility.GetBoolValue(PlayerPrefsUtility.UseGravity, false);
            if (useGravity)
            {
                MovementDirection += Physics.gravity;
            }
            else
            {
                //manually floor on floor when not using gravity
                Vector3 vertVec = transform.position;
                MovementDirection.y = -vertVec.y;
            }

            GameStatistics.OnMove(MovementDirection.magnitude);

            // CharacterController.Move resolves collisions, so the final position may differ from
            // the requested offset.
            Collisions.Move(MovementDirection);

            //rotate head
            transform.localEulerAngles = new Vector3(0.0f, rotation.y, 0.0f);
            MainCamera.transform.localEulerAngles = new Vector3(rotation.x, 0.0f, 0.0f);

            //if has recv damage, then hit camera
            if (damageImpactForce != Vector3.zero)
            {
                // Camera shake: last frame's offset is removed, the impact force decays to zero
                // over one second since the hit, the offset eases toward 35 degrees per unit of
                // force, and the new offset is applied on top of the pitch just set.
                MainCamera.transform.Rotate(-damageRotAmount.x, -damageRotAmount.y, -damageRotAmount.z);
                damageImpactForce = Vector3.Lerp(damageImpactForce, Vector3.zero, Time.time - damageTime);
                damageRotAmount = Vector3.Lerp(damageRotAmount, damageImpactForce * 35.0f, (Time.time - damageTime) * 4.0f);
                MainCamera.transform.Rotate(damageRotAmount.x, damageRotAmount.y, damageRotAmount.z);
            }

            //get the avarage speed
            averageSpeed[averageSpeedIndex] = posAmount;
            // The ring buffer index wraps after 10 samples.
            averageSpeedIndex = ++averageSpeedIndex % averageSpeed.Length;
        }



        {
            Vector3 vec = transform.position;
            vec.Set(transform.position.x, 0.0f, transform.position.z);
        }
    }

    /// <summary>
    /// Mean of the last 10 recorded per-second move speeds.
    /// </summary>
    private float GetAverageSpeed()
    {
        float avgSpeed = 0;
        for (int i = 0; i < averageSpeed.Length; i++)
        {
            avgSpeed += averageSpeed[i];
        }

        return avgSpeed / averageSpeed.Length;
    }
    /// <summary>
    /// The scope state is simply whether the scope camera object is active; there is no separate
    /// flag.
    /// </summary>
    private bool IsScopeActive()
    {
        return UnityHelper.IsActive(ScopeCamera);
    }
    /// <summary>
    /// Swaps the scope and weapon cameras, sets the main camera FOV to the weapon's scope FOV or to
    /// 45, and gives the HUD the zoom ratio; example: a 15-degree scope passes 15/45 ≈ 0.33.
    /// Setting the current state again does nothing.
    /// </summary>
    public void SetScopeMode(bool enabled)
    {
        if (IsScopeActive() == enabled)
        {
            return;
        }

        UnityHelper.SetActive(ScopeCamera, enabled);
        UnityHelper.SetActive(WeaponCamera, !enabled);

        //Set FOV
        float fov = weapons[CurrentWeapon].ScopeFov();
        float defaultFov = 45f;
        MainCamera.camera.fieldOfView = enabled ? fov : defaultFov;

        hud.ShowScope(enabled, fov / defaultFov);
    }

    //set weapon
    private bool SetWeapon(int Weapon)
    {
        //check legality
        if (ChangeWeaponCounter != 0) return false;
        // A change is rejected during another change, for an out-of-range index, or for the weapon
        // already held. Only an accepted change starts the animation and notifies peers.
        if (Weapon < 0) return false;
        if (Weapon >= weapons.Length) return false;
        if (CurrentWeapon == Weapon) return false;

        //set weapon
        PreviousWeapon = CurrentWeapon;
        CurrentWeapon = Weapon;

        //change weapon counter
        ChangeWeapon(0);

        //setup weapon
        UpdateWeaponGraphics();

        if (ConnectionController.IsConnected && networkView.isMine)
        {
            networkView.RPC("RPCSetWeapon", RPCMode.Others, CurrentWeapon);
        }

        return true;
    }


    //have to call this function manually
    private void UpdateWeaponGraphics()
    {
        // Leaves scope mode and tells the HUD the new weapon slot and whether it has a scope or is
        // melee.
        SetScopeMode(false);
        hud.UpdateWeapon(CurrentWeapon, weapons[CurrentWeapon].HasScope(), weapons[CurrentWeapon].IsMelee());
    }

    //switch weapon
    public void SwitchWeapon(int direction, bool ammo = false)
    {
        //check legality
        if (weapons[CurrentWeapon].IsRecoiling())
            return;
        // Ignored while recoiling, during a change, or for a direction other than ±1.
        if (ChangeWeaponCounter != 0)
            return;
        if (direction != -1 && direction != 1)
            return;

        //set weapon
        PreviousWeapon = CurrentWeapon;

        // Steps through slots with wrap-around. With ammo set, slots whose category has no
        // ammunition are skipped; if none qualifies, the loop comes back to the start and nothing
        // changes. Example: 3 weapons, holding slot 2, direction +1 lands on 0.
        while (true)
        {
            CurrentWeapon += direction;

            //legality check
            if (CurrentWeapon >= weapons.Length)
                CurrentWeapon = 0;
            else if (CurrentWeapon < 0)
                CurrentWeapon = weapons.Length - 1;

            if (PreviousWeapon == CurrentWeapon)
                break;

            if (ammo && GetCategoryAmmo(weapons[CurrentWeapon].Category()) == 0)
                continue;

            break;
        }

        // Peers get RPCChangeWeapon, which replays the change timing on the remote copy.
        if (PreviousWeapon != CurrentWeapon)
        {
            //change weapon counter
            ChangeWeapon(0);

            //setup weapon
            UpdateWeaponGraphics();

            if (ConnectionController.IsConnected && networkView.isMine)
            {
                networkView.RPC("RPCChangeWeapon", RPCMode.Others, CurrentWeapon);
            }
        }
    }
    /// <summary>
    /// Starts the switch timeline run by Update; delayTime stretches the waiting and raising phases
    /// by the same amount. The counter starts at 0.001 because 0 means no change is running.
    /// </summary>
    private void ChangeWeapon(float delayTime = 0f)
    {
        ChangeWeaponDelay = HideWeaponTime + delayTime;
        ShowWeaponTime = DefaultShowWeaponTime + delayTime;
        ChangeWeaponCounter = 0.001f;
        weapons[CurrentWeapon].ResetWeaponStates();

        if (SndChangeWeapon)
        {
            CAudioManager.PlayClip( SndChangeWeapon, transform.position);
        }
    }

    /// <summary>
    /// Uses the first revive item with stock, in item order. testOthers lets UseItem fall back to
    /// reviving a teammate when this player is alive.
    /// </summary>
    public void Revive(bool testOthers)
    {
        for (int i = 0; i < items.Length; ++i)
        {
            PlayerItem item = items[i];
            if (item.Stats.Type == ItemType.Revive && item.count > 0)
            {
                UseItem(i, testOthers);
                break;
            }
        }
    }

    /// <summary>
    /// Offers option 104 in a purchase dialog and pauses offline play while the dialog is open.
    /// Declining (-1) ends the run; any other response applies a subtype 5 revive, unpauses offline
    /// play and consumes one 104.
    /// </summary>
    public void RevivalPurchase()
    {
        UnityHelper.Log("Will attempt to show RevivalPurchase");

        EquipOptionAsset option = EquipOptionAsset.Get(104);

        ItemDialogContent dialog = new ItemDialogContent(option, ItemSaleType.Purchase,
            MenuLocalized.Instance.Get(MenuLocalizedID.RevivalDialogueTItle).ToUpper(), 
            MenuLocalized.Instance.Get(MenuLocalizedID.RevivalDialogueMessage).ToUpper(),
        delegate(int Callback)
        {
            // paused doubles as the did-purchase flag.
            bool paused = true;

            if( Callback == -1 )
            {
                paused = false;
                DeterminEnding();
                UnityHelper.Log("Didn't purchase a revival kit ------------------------------");

            }
            else if( Callback == 0)
            {
                UnityHelper.Log("Purchased a revival kit with gold ------------------------------");
            }
            else
            {
                UnityHelper.Log("Purchased a revival kit with diamonds ------------------------------");
            }

            if(paused)
            {
                UseRevive(5);

                if (!ConnectionController.IsConnected)
                {
                    GameTime.SetPaused(false, true);
                }

                PlayerProgress.UseConsumable(104, 1);
            }
        }, "revive_screen"
        );

        ItemSale.Instance.EnqueuePopup(dialog);

        if (!ConnectionController.IsConnected)
        {
            GameTime.SetPaused(true, true);
        }
    }

    /// <summary>
    /// Refreshes the HUD item slots with the current items and counts.
    /// </summary>
    void SetupPlayerItems(bool newItems = false)
    {
        hud.SetupItems(items, items.Length);
    }

    /// <summary>
    /// Heals by the amount, capped at MaxHealth; amounts over 100 are recorded as a medkit, others
    /// as a bandage. Example: 40 health, an 80 heal and max 100 give 100.
    /// </summary>
    private void UseMedKit(int healAmount)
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
        CurHealth = Math.Min(CurHealth + healAmount, MaxHealth);
    }


    private void AddAmmo(int weapon, int amount)
    {
        WeaponCategory category = (WeaponCategory)weapon;
        int maxCarry = WeaponStats.GetMaxAmmo(category);
        categoryAmmunition[weapon] = new SafeInt();
        categoryAmmunition[weapon].Value = Math.Max(categoryAmmunition[weapon].Value + amount, maxCarry);
    }

    /// <summary>
    /// Item use is blocked while a shot is recoiling or the weapon is reloading, and on a bad index
    /// or empty stock. The item applies to this player when CanUseItem allows it; otherwise, with
    /// testOthers, it applies to a teammate found by CanUseItemOther.
    /// </summary>
    private void UseItem(int itemIndex, bool testOthers)
    {
        //set space between weapon shots
        if (weapons[CurrentWeapon].IsBusy() && weapons[CurrentWeapon].IsRecoiling())
            return;

        //check for reload
        if (weapons[CurrentWeapon].IsReloading())
            return;

        if (itemIndex >= items.Length)
        {
            UnityHelper.LogError("Trying to access item outside of index");
            return;
        }

        PlayerItem playerItem = items[itemIndex];

        if (playerItem.count <= 0)
        {
            UnityHelper.LogError("Trying to use depleted item");
            return;
        }

        ItemStats stats = playerItem.Stats;

        if (CanUseItem(stats))
        {
            UseItemSelf(playerItem, stats, itemIndex);
        }
        else
        {
            NetworkViewID networkViewID;
            if (testOthers && CanUseItemOther(stats, out networkViewID))
            {
                UseItemOther(playerItem, stats, itemIndex, networkViewID);
            }
            else
            {
                UnityHelper.Log("Conditions not met to use item");
            }
        }
    }

    /// <summary>
    /// ShowUseItem runs first, so a missing projectile aborts before stock is spent. Types without
    /// a case here, grenades among them, have no direct effect beyond what ShowUseItem started.
    /// </summary>
    private void UseItemSelf(PlayerItem playerItem, ItemStats item, int itemIndex)
    {
        if (!ShowUseItem(itemIndex))
        {
            UnityHelper.Log("Unable to ShowUseItem, aborting UseItemSelf");
            return;
        }

        playerItem.count--;
        PlayerProgress.UseConsumable(playerItem.id, 1);

        switch (item.Type)
        {
            case ItemType.Heal:
                UseMedKit(item.Amount);
                break;
            case ItemType.Revive:
                UseRevive(item.SubType);
                break;
			case ItemType.SlowTime:
				UseSlowTime(item.Amount);
				break;
			case ItemType.Buff:
				UseBuff(playerItem.prefab.buffAsset, item.Amount);
				break;
            default:
                break;
        }

        ReportItemUsage(item);

        //play the sound
        if (playerItem.sndUse)
        {
           CAudioManager.PlayClip(playerItem.sndUse, transform.position);
        }

        SetupPlayerItems();
    }

    /// <summary>
    /// Spends and reports the item locally, but the target's peer applies the effect: the RPC
    /// carries the target viewID, and RPCUseItemOther on each peer checks it against the local
    /// player.
    /// </summary>
    private void UseItemOther(PlayerItem playerItem, ItemStats item, int itemIndex, NetworkViewID viewID)
    {
        if (!ShowUseItem(itemIndex))
        {
            UnityHelper.Log("Unable to ShowUseItem, aborting UseItemSelf");
            return;
        }

        if (ConnectionController.IsConnected && networkView.isMine)
        {
            UnityHelper.Log("Sending use item to other player");
            networkView.RPC("RPCUseItemOther", RPCMode.Others, viewID, (int) item.Type, item.SubType, item.Amount);
        }
        
        playerItem.count--;
        PlayerProgress.UseConsumable(playerItem.id, 1);

        ReportItemUsage(item);

        //play the sound
        if (playerItem.sndUse)
        {
            CAudioManager.PlayClip(playerItem.sndUse, transform.position);
        }

        SetupPlayerItems();
    }

    /// <summary>
    /// Maps the item type to a statistics category, splitting heals at 100 like UseMedKit; unlisted
    /// types count as Any.
    /// </summary>
    private void ReportItemUsage(ItemStats item)
    {
        GameStatistics.With used = GameStatistics.With.Any;
        switch (item.Type)
        {
            case ItemType.Heal:
                if (item.Amount > 100)
                {
                    used = GameStatistics.With.MedKit;
                }
                else
                {
                    used = GameStatistics.With.Bandage;
                }
                break;
            case ItemType.Revive:
                used = GameStatistics.With.Revive;
                break;
            case ItemType.SlowTime:
                used = GameStatistics.With.SlowTime;
                break;
			case ItemType.Buff:
				used = GameStatistics.With.Buff;
				break;
			case ItemType.Grenade:
				used = GameStatistics.With.Grenade;
				break;
            default:
                break;
        }

        GameStatistics.OnUseItem(used);
    }

    /// <summary>
    /// Heals need missing health, revives need the player to be down, and slow time needs a time
    /// scale of exactly 1, so it cannot be used while slowed or paused. Other types are always
    /// allowed.
    /// </summary>
    private bool CanUseItem(ItemStats item)
    {
        switch (item.Type)
        {
            case ItemType.Heal:
                return CurHealth < MaxHealth;

            case ItemType.Revive:
                return CurHealth <= 0;

            case ItemType.SlowTime:
                return Time.timeScale == 1;

            default:
                break;
        }

        return true;
    }

    /// <summary>
    /// Only revives can target others, and only when connected. Players are skipped when they lack
    /// a network view, are this player, are more than MaxUseDistance from the camera, or are not
    /// past Playing. The first remaining player within 30 degrees of view is chosen and their
    /// viewID returned; networkViewID defaults to this player's own view.
    /// </summary>
    private bool CanUseItemOther(ItemStats item, out NetworkViewID networkViewID)
    {
        networkViewID = base.networkView.viewID;

        if (!ConnectionController.IsConnected)
        {
            return false;
        }

        switch (item.Type)
        {
            case ItemType.Revive:

                bool hadPlayersnearby = false;
                if (players == null)
                {
                    Debug.Log("There are null players, retrieving");
                    GetPlayers();
                }

                UnityHelper.Log("There are " + players.Length + " players, will search for one that can be revived");
                foreach (Player player in players)
                {
                    if(player.networkView == null)
                    {
                        UnityHelper.Log("Found player has no networkView, skipping to next");
                        continue;
                    }
                    if (player.networkView == base.networkView)
                    {
                        UnityHelper.Log("Trying to CanUseItemOther on self, skipping to next");
                        continue;
                    }

                    Vector3 delta = player.transform.position - MainCamera.transform.position;
                    if (delta.magnitude > MaxUseDistance)
                    {
                        UnityHelper.Log("Player " + player.networkView.viewID + " is too far away with a distance of " + Vector3.Distance(player.transform.position, MainCamera.transform.position) + ", skipping to next");
                        continue;
                    }

                    if (player.currentState <= CharacterState.Playing)
                    {
                        UnityHelper.Log("Target is alive skipping");
                        continue;
                    }

                    // The flag is set only after the distance and alive checks, so the no-nearby
                    // notice shows only when no downed teammate is in reach at all, not when one
                    // is merely out of view.
                    hadPlayersnearby = true;

                    if (Vector3.Angle(delta.normalized, MainCamera.transform.forward) > 30f)
                    {
                        Debug.DrawRay(MainCamera.transform.position, delta.normalized);
                        Debug.DrawRay(MainCamera.transform.position, MainCamera.transform.forward);
                        UnityHelper.Log("Player facing away from target");

                        CGuiMessageHandler.Reset();
                        CGuiMessageHandler.PostMessage(HUDMessage.Notification, "Player not in line of sight");

                        continue;
                    }
                    CGuiMessageHandler.Reset();
                    networkViewID = player.networkView.viewID;
                    return true;
                }
                if (!hadPlayersnearby)
                {
                    CGuiMessageHandler.Reset();
                    CGuiMessageHandler.PostMessage(HUDMessage.Notification, "There is no nearby dead player");
                }
                return false;
            default:
                break;
        }

        return false;
    }

    /// <summary>
    /// True when any loaded item is a revive with stock; false before items exist.
    /// </summary>
    private bool CanRevive()
    {
        if (items == null)
        {
            return false;
        }

        foreach (PlayerItem item in items)
        {
            if (item.Stats.Type == ItemType.Revive && item.count > 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same selection as CanUseItemOther, but silent and returning the target's position, which is
    /// used each frame to place the revive button. The player must own a revive item first.
    /// </summary>
    private bool CanReviveNearby(out Vector3 position)
    {
        if (CanRevive())
        {
            if (players == null)
            {
                UnityEngine.Debug.Log("Getting players from CanReviveNearby");
                GetPlayers();
            }
            UnityEngine.Debug.Log("players are not null, will test if one of em can be revived");
            foreach (Player player in players)
            {
                if (player.networkView == null)
                    continue;

                if (player.networkView == base.networkView)
                    continue;

                if(player == null || MainCamera == null)
                {
                    UnityEngine.Debug.Log("Player or maincamera is null");
                    continue;
                }


                Vector3 delta = player.transform.position - MainCamera.transform.position;
                if (delta.magnitude > MaxUseDistance)
                {
                    UnityEngine.Debug.Log("Player is to far away");
                    continue;
                }

                if (player.currentState <= CharacterState.Playing)
                {
                    UnityEngine.Debug.Log("Player is alive, ignoring");
                    continue;
                }

                if (Vector3.Angle(delta.normalized, MainCamera.transform.forward) > 30f)
                {
                    UnityEngine.Debug.Log("Player is facing away from dead player, ignoring");
                    continue;
                }
                
                position = player.transform.position;
                return true;
            }
        }

        position = Vector3.zero;
        return false;
    }

    /// <summary>
    /// Cash is tried first. The assignment inside the second CanBuy switches currency to Crystals
    /// only when cash fails, so the log names the currency that worked.
    /// </summary>
    private bool CanPurchaseRevive()
    {
        if (!Store.isInstanceAvailable)
        {
            return false;
        }

        EquipOptionAsset option = EquipOptionAsset.Get(104);
        Store.Currency currency = Store.Currency.Cash;
        if (Store.Instance.CanBuy(option, currency) ||
            Store.Instance.CanBuy(option, (currency = Store.Currency.Crystals)))
        {
            UnityHelper.Log("You can purchase at least one Revive using " + currency);
            return true;
        }

        UnityHelper.Log("You can't afford a Revive");
        return false;
    }

    /// <summary>
    /// Restores health, energy and full spread, levels the view while keeping yaw, returns to
    /// Playing and restarts the weapon. Subtype 0 or below does only that; higher subtypes are
    /// counted as revives and add effects.
    /// </summary>
    public void UseRevive(int subtype)
    {
        menu.ClearPromopts();

        CurHealth = MaxHealth;
        CurEnergy = MaxEnergy;
        CurAccuracy = weapons[CurrentWeapon].MaxAccuracyImpact();

        Vector3 rot = transform.localEulerAngles;
        transform.localEulerAngles = new Vector3(0, rot.y, 0);
        StartPos.y = 0;

        // Restore HUD
        hud.ShowGUI(true);

        currentState = CharacterState.Playing;

        if (subtype > 0)
        {
            GameStatistics.OnRevive(GameStatistics.With.Revive);
            GameStatistics.Session.Add(GameStatistics.Property.Revive, GameStatistics.Who.Player, GameStatistics.With.Revive, 1);

            switch (subtype)
            {
                // Each DamageReduction buff in these cases has amount 100 and lasts 3500 ms, which
                // UseBuff turns into 3.5 seconds.
                case 1: // Instant heal plus invulnerability
                    UpgradeAsset damageReduction = new UpgradeAsset();
                    damageReduction.type = UpgradeType.DamageReduction;
                    damageReduction.amount = 100;
                    UseBuff(damageReduction, 3500);
                    break;
                case 2: // Invulnerability plus AoE pushback
                    UpgradeAsset damageReductionOrigin = new UpgradeAsset();
                    damageReductionOrigin.type = UpgradeType.DamageReduction;
                    damageReductionOrigin.amount = 100;
                    UseBuff(damageReductionOrigin, 3500);

                    // Enemies on layers 10 and 14 within 10 m of the camera and tagged Enemy get
                    // zero damage with pushback 10.
                    int enemyLayerMask = 1 << 10 | 1 << 14;
                    Collider[] friendCreeps = Physics.OverlapSphere(MainCamera.transform.position, 10f, enemyLayerMask);

                    foreach (Collider c in friendCreeps)
                    {
                        if (c.gameObject.tag == "Enemy")
                        {
                            DealPushbackDamage(c, MainCamera.transform.position, 0, 10);
                        }
                    }

                    break;
                case 3:
                    // On waves where Wave + 1 is a multiple of 10, such as Wave 9 or 19, this
                    // revive grants the buff; otherwise enemies within 8 m get Int32.MaxValue
                    // damage with pushback 3.
                    if ((WaveManager.Wave + 1) % 10 == 0)
                    {
                        UnityHelper.Log("USED REVIVE ON THE BOSS WAVE");
                        UpgradeAsset damageReductionBoss = new UpgradeAsset();
                        damageReductionBoss.type = UpgradeType.DamageReduction;
                        damageReductionBoss.amount = 100;
                        UseBuff(damageReductionBoss, 3500);
                    }
                    else
                    {
                        UnityHelper.Log("USED REVIVE ON A REGULAR WAVE, KILL NEARBY ZOMBIES");
                        int enemyLayerMaskPushback = 1 << 10 | 1 << 14;
                        Collider[] zoombieCreeps = Physics.OverlapSphere(MainCamera.transform.position, 8f, enemyLayerMaskPushback);

                        foreach (Collider c in zoombieCreeps)
                        {
                            if (c.gameObject.tag == "Enemy")
                            {
                                DealPushbackDamage(c, MainCamera.transform.position, Int32.MaxValue, 3);
                            }
                        }
                    }

                    break;
                case 4:
                    if ((WaveManager.Wave + 1) % 10 == 0)
                    {
                        UnityHelper.Log("USED REVIVE ON THE BOSS WAVE");
                        UpgradeAsset damageReductionBossWide = new UpgradeAsset();
                        damageReductionBossWide.type = UpgradeType.DamageReduction;
                        damageReductionBossWide.amount = 100;
                        UseBuff(damageReductionBossWide, 3500);
                    }
                    else
                    {
                        UnityHelper.Log("USED REVIVE ON A REGULAR WAVE, KILL ALL ZOMBIES");
                        // get every game object with tag Enemy, filter out enemies that are actually scoreable
                        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
                        List<Collider> realEnemyColliders = new List<Collider>();

                        foreach (var realEnemy in enemies)
                        {
                            if (realEnemy.activeInHierarchy && realEnemy.name == "Enemy_Body")
                                realEnemyColliders.Add(realEnemy.collider);
                        }

                        foreach (var realEnemy in realEnemyColliders)
                        {
                            DealPushbackDamage(realEnemy, MainCamera.transform.position, Int32.MaxValue, 3);
                        }

                    }

                    break;
                // Subtype 5, which RevivalPurchase uses, tops up low ammo on every weapon, has the
                // wave manager clear and reset the wave, and grants the buff.
                case 5:
                    UnityHelper.Log("Doing wave reset revive");
                    for (uint i = 0; i < weapons.Length; i++)
                    {
                        weapons[i].ResetAmmoIfLow();
                    }

                    WaveManager.instance.DoReviveWaveClearAndReset();

                    UpgradeAsset damageReductionWave = new UpgradeAsset();
                    damageReductionWave.type = UpgradeType.DamageReduction;
                    damageReductionWave.amount = 100;
                    UseBuff(damageReductionWave, 3500);

                    break;
                default:
                    UnityHelper.Log("Unhandled subtype " + subtype + " in revive");
                    break;
            }

        }

        weapons[CurrentWeapon].Restart();

        if (ConnectionController.IsConnected && networkView.isMine)
        {
            networkView.RPC("RPCPlayerRevived", RPCMode.Others);
        }
    }

    /// <summary>
    /// Fills the shared myDamageInfo with a direction pointing from the origin to the target and
    /// sends it to the target's TakeDamage receivers up the hierarchy; Sender is cleared when
    /// connected. No kill or hit statistics are processed here.
    /// </summary>
    private void DealPushbackDamage(Collider target, Vector3 damage_origin, int damage_amount, float pushback_force)
    {
        myDamageInfo.ImpactDirection = (damage_origin - target.transform.position).normalized * -1.0f;
        myDamageInfo.HitPosition = target.transform.position;
        myDamageInfo.Amount = damage_amount;
        myDamageInfo.Name = target.name;
        myDamageInfo.TargetDied = false;
        myDamageInfo.PushbackForce = pushback_force;
        myDamageInfo.Sender = this;
        myDamageInfo.With = CurrentWeaponType();
        if (ConnectionController.IsConnected)
        {
            myDamageInfo.Sender = null;
        }
        target.SendMessageUpwards("TakeDamage", myDamageInfo, SendMessageOptions.DontRequireReceiver);
    }
    /// <summary>
    /// Item amounts are in milliseconds; example: 3500 becomes 3.5 seconds.
    /// </summary>
    private void UseSlowTime(int milliseconds)
    {
        float seconds = milliseconds;
        seconds *= 0.001f;
        
        GameTime.StartSlowmotion(this, seconds);
    }

    /// <summary>
    /// Converts the duration the same way and hands it to Playerbuffs with this player as the
    /// target.
    /// </summary>
    private void UseBuff(UpgradeAsset buff, int milliseconds)
    {
        float seconds = milliseconds;
        seconds *= 0.001f;
        Playerbuffs.Apply(this, buff, seconds);
    }

    /// <summary>
    /// Items without a spawn succeed at once, with no animation. Items with a spawn need a
    /// projectile from ItemPrefab; if none is found the use fails, otherwise ItemSpawnDelayed
    /// starts as a coroutine and this method returns true before anything spawns.
    /// </summary>
    private bool ShowUseItem(int itemIndex)
    {
        ItemSpawn projectile = null;
        if (items[itemIndex].spawn != null)
        {
            projectile = ItemPrefab.GetProjectile(items[itemIndex].spawn);
            if (projectile == null)
            {
                return false;
            }

            StartCoroutine(ItemSpawnDelayed(itemIndex, items[itemIndex], projectile));
        }

        return true;
    }

    /// <summary>
    /// With an item animation, the current weapon is lowered and raised as a change to itself,
    /// stretched by the Use clip length, and the item appears after animationDelay; Update hides it
    /// when the clip ends. spawnDelay is counted after animationDelay, and the projectile launches
    /// from the camera along its forward direction.
    /// </summary>
    private IEnumerator ItemSpawnDelayed(int itemIndex, PlayerItem item, ItemSpawn itemSpawn)
    {
        if (item.animation != null)
        {
            PreviousWeapon = CurrentWeapon;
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
    /// Maps the current weapon category to a statistics category; unlisted categories give Any
    /// unless the weapon is named Nailgun.
    /// </summary>
    public GameStatistics.With CurrentWeaponType()
    {
        switch (weapons[CurrentWeapon].Category())
        {
            case WeaponCategory.Rifle:
                return GameStatistics.With.Rifle;
            case WeaponCategory.Pistol:
                return GameStatistics.With.Pistol;
            case WeaponCategory.Melee:
                return GameStatistics.With.Melee;
            case WeaponCategory.SMG:
                return GameStatistics.With.Smg;
            case WeaponCategory.Shotgun:
                return GameStatistics.With.Shotgun;
            case WeaponCategory.Revolver:
                return GameStatistics.With.Revolver;
            case WeaponCategory.AssaultRifle:
                return GameStatistics.With.AssaultRifle;
            case WeaponCategory.RocketLauncher:
                return GameStatistics.With.RocketLauncher;
            default:
                if (weapons[CurrentWeapon].Name() == "Nailgun")
                {
                    return GameStatistics.With.NailGun;
                }

                break;
        }

        return GameStatistics.With.Any;
    }

    /// <summary>
    /// Flashes only the local player's screen, and only if the origin is within 30 m and not behind
    /// the camera (dot with forward at least 0).
    /// </summary>
    public void TryFlashScreen(Vector3 flashOrigin)
    {
        if (ConnectionController.IsConnected && !networkView.isMine)
        {
            return;
        }

        Vector3 delta = flashOrigin - MainCamera.transform.position;
        if (delta.magnitude < 30f && Vector3.Dot(delta.normalized, MainCamera.transform.forward) >= 0f)
        {
            hud.Flash(UIColor.White);
        }
    }

    public void FlashScreen(Color32 color)
    {
        hud.Flash(color);
    }

    /// <summary>
    /// Applies a hit only to objects on layer 10 and returns false otherwise. A non-melee hit on an
    /// Enemy_Achilles_Heel tag doubles damage, and a critical roll doubles it again; example: base
    /// 40 with both gives 160, cast to int.
    /// </summary>
    private bool DamageHelper(GameObject target, Vector3 position, Vector3 direction, float damageModifier)
    {
        if (target.layer != 10)
            return false;

        float modifier = damageModifier;
        bool wasHeadshot = false;
        bool wasCritical = false;
        int bonusScore = 0;

        if (target.tag == "Enemy_Achilles_Heel" && !weapons[CurrentWeapon].IsMelee())
        {
            modifier *= 2.0f;
            wasHeadshot = true;
            bonusScore += 100;
        }

        if (UnityEngine.Random.value < weapons[CurrentWeapon].CriticalChance())
        {
            modifier *= 2.0f;
            wasCritical = true;
            bonusScore += 150;
        }

        myDamageInfo.ImpactDirection = direction;
        myDamageInfo.HitPosition = position;
        myDamageInfo.Amount = (int)(weapons[CurrentWeapon].Damage() * modifier);
        myDamageInfo.Name = target.name;
        myDamageInfo.With = CurrentWeaponType();
        // Melee hits rename the target object to Enemy_Body.
        if (weapons[CurrentWeapon].IsMelee())
        {
            target.name = "Enemy_Body";
        }
        // TargetDied is reset before the synchronous SendMessageUpwards, so ProcessDamageInfo sees
        // it true only if a receiver set it during that call.
        myDamageInfo.TargetDied = false;
        myDamageInfo.PushbackForce = weapons[CurrentWeapon].PushbackForce();
        myDamageInfo.Sender = this;
        myDamageInfo.With = CurrentWeaponType();
        if (ConnectionController.IsConnected)
        {
            myDamageInfo.Sender = null;
        }
        target.SendMessageUpwards("TakeDamage", myDamageInfo, SendMessageOptions.DontRequireReceiver);
        ProcessDamageInfo(myDamageInfo, wasCritical, wasHeadshot, bonusScore);
        return true;
    }

    /// <summary>
    /// Records hit, kill and headshot statistics on the owning peer and plays critical or headshot
    /// feedback. Zero damage does nothing, and With.Any is replaced by the current weapon type.
    /// </summary>
    internal void ProcessDamageInfo(DamageInfo damageInfo, bool wasCritical, bool wasHeadshot, int bonusScore,
                                GameStatistics.With weaponType = GameStatistics.With.Any)
    {
        if (damageInfo.Amount == 0)
        {
            return;
        }

        if (weaponType == GameStatistics.With.Any)
        {
            weaponType = CurrentWeaponType();
        }

        if (!ConnectionController.IsConnected || networkView.isMine)
        {
            GameStatistics.OnHit(GameStatistics.Who.Zombie, weaponType, damageInfo.Amount);
        }

        if (damageInfo.TargetDied)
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
        // Feedback applies only to non-player targets. Offline, a critical hit starts 4 s of slow
        // motion; a headshot does so with about a 10% chance. Yells are throttled to one per
        // CriticalSoundDelay seconds.
        if (damageInfo.Who != GameStatistics.Who.Player)
        {
            if (wasCritical)
            {
                if (!ConnectionController.IsConnected)
                {
                    GameTime.StartSlowmotion(this, 4f);
                }
                if (Time.time - lastCriticalSound > CriticalSoundDelay)
                {
                    CAudioManager.Instance.PlayPackage("CriticalHitBodyYell", transform.position);
                    lastCriticalSound = Time.time;
                }
            }
            else if (wasHeadshot)
            {
                if (UnityEngine.Random.value > 0.9 && !ConnectionController.IsConnected)
                {
                    GameTime.StartSlowmotion(this, 4f);
                }
                if (Time.time - lastCriticalSound > CriticalSoundDelay)
                {
                    CAudioManager.Instance.PlayPackage("CriticalHitHeadYell", transform.position);
                    lastCriticalSound = Time.time;
                }
            }
        }
    }

    public bool DamageCollider(Collider collider, Vector3 direction, float damageModifier)
    {
        // Uses the collider object's position as the hit position; DamageHitinfo uses the raycast
        // point instead.
        return DamageHelper(collider.gameObject, collider.gameObject.transform.position, direction, damageModifier);
    }

    public bool DamageHitinfo(RaycastHit HitInfo, Vector3 direction, float damageModifier)
    {
        return DamageHelper(HitInfo.collider.gameObject, HitInfo.point, direction, damageModifier);
    }

    //manipulate ammo
    public int GetCategoryAmmo(WeaponCategory category)
    {
        // Ammunition is kept per category, so two weapons of the same category draw from one pool.
        return categoryAmmunition[(int)category].Value;
    }

    /// <summary>
    /// Checks a change against the category maximum plus the upgrade boost. With enforceLimits, the
    /// result must stay below that maximum and not go negative; without it, only the current count
    /// must be below the maximum, so any positive change passes. Example: max 100, boost 20 and 110
    /// held: +30 passes without limits and fails with them.
    /// </summary>
    public bool CanModifyCategoryAmmo(WeaponCategory category, int change, bool enforceLimits)
    {
        int index = (int)category;
        int max = WeaponStats.GetMaxAmmo(category);
        int boostedMax = max + PlayerUpgrades.GetBoostedMaxAmmo(category, max);
        if (enforceLimits)
        {
            if (categoryAmmunition[index].Value + change >= boostedMax || categoryAmmunition[index].Value + change < 0)
            {
                return false;
            }
        }
        else if (categoryAmmunition[index].Value >= boostedMax || categoryAmmunition[index].Value + change < 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Applies the change first and, with enforceLimits, clamps the result to 0..boosted maximum;
    /// without it, the count can go past either bound.
    /// </summary>
    public void ModifyCategoryAmmo(WeaponCategory category, int change, bool enforceLimits)
    {
        categoryAmmunition[(int)category] += change;

        if (enforceLimits)
        {
            int max  = WeaponStats.GetMaxAmmo(category);
            int boostedMax = max + PlayerUpgrades.GetBoostedMaxAmmo(category, max);
            int index = (int)category;
            if (categoryAmmunition[index].Value > boostedMax)
            {
                categoryAmmunition[index].Value = boostedMax;
            }
            else if (categoryAmmunition[index].Value < 0)
            {
                categoryAmmunition[index].Value = 0;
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

    //Multiplayer

    private void OnPlayerConnected(NetworkPlayer networkPlayer)
    {
        Debug.Log("other player connected, detected");
        // Only the server reacts: it tells all clients, runs the same handler for itself, and
        // sends the new player the list of active shared items.
        if (Network.isServer)
        {
            UnityHelper.Log("I'm server, and I'll send to all others that a new player has connected");
            networkView.RPC("RPCNewPlayerConnected", RPCMode.Others, networkPlayer);
            RPCNewPlayerConnected(networkPlayer);
            SendActiveItems(networkPlayer);
        }
    }

    private void OnPlayerDisconnected(NetworkPlayer netWorkPlayer)
    {
        // Clearing the cache makes the next lookup rebuild the player list.
        players = null;
    }

    [RPC]
    private void RPCNewPlayerConnected(NetworkPlayer networkPlayer)
    {
        // The newly connected peer ignores this message; every other peer has its own local player
        // send its status.
        if (Network.player == networkPlayer)
        {
            UnityHelper.Log("Got message to send data to myself, ignoring");
            return;
        }

        UnityHelper.Log("New player connected, will send my characters status");
        if (Instance != null)
            Instance.SendStatus();
        else
            UnityHelper.Log("No instance defined to send status from");
    }

    /// <summary>
    /// Sends the new player one RPCActivateItem for each active child of ForMultiplayer that has a
    /// NetworkView, without the use animation.
    /// </summary>
    private void SendActiveItems(NetworkPlayer networkPlayer)
    {
        Transform forMultiplayer = GameObject.Find("ForMultiplayer").transform;

        NetworkView netView = null;

        for (int i = 0; i < forMultiplayer.childCount; ++i)
        {
            netView = forMultiplayer.GetChild(i).GetComponent<NetworkView>();
            if (netView != null && forMultiplayer.GetChild(i).gameObject.activeSelf)
            {
                networkView.RPC("RPCActivateItem", networkPlayer, netView.viewID, false);
            }
        }
    }

    [RPC]
    private void RPCDoInitializations(byte[] data)
    {
        // The owner has already initialized from its own loadout; other copies decode the sent
        // loadout and build the remote weapons and model from it once.
        if (networkView.isMine)
        {
            return;
        }

        PlayerLoadout loadout = new PlayerLoadout();
        BinaryReader reader = new BinaryReader(new MemoryStream(data));
        loadout.Decode(reader);
        DoInitializations(loadout);
    }

    [RPC]
    private void RPCTakeDamage(int amount, int destructivePower, Vector3 direction, int type)
    {
        // Damage forwarded by TakeDamage is applied only on the owning peer.
        if (!networkView.isMine)
        {
            return;
        }

        PlayerDamageInfo damageInfo;
        damageInfo.amount = amount;
        damageInfo.destructivePower = destructivePower;
        damageInfo.direction = direction;
        damageInfo.type = (DamageType) type;

        TakeDamage(damageInfo);
    }

    [RPC]
    private void RPCAddScore(int score)
    {
        if (ConnectionController.IsConnected && networkView.isMine)
        {
            GameStatistics.OnScore(score);
        }
    }

    [RPC]
    private void RPCAddExperience(int xp)
    {
        if (ConnectionController.IsConnected && networkView.isMine)
        {
            if (WaveManager.IsBosswave)
                PlayerProgress.AddPlayerExperience(xp);
            else
                PlayerProgress.AddPlayerExperience(PlayerProgress.ExperienceCalculator(xp));
        }
    }

    [RPC]
    private void RPCAddCash(float amount)
    {
        if (ConnectionController.IsConnected && networkView.isMine)
        {
            HandleAddCash(amount);
        }
    }

    [RPC]
    private void RPCTargetDied(int numHeadshots, int who, int with)
    {
        // Kill reports are recorded only on the owning copy, with Any replaced by that copy's
        // current weapon type.
        if (!networkView.isMine)
        {
            return;
        }

        GameStatistics.Who guiltyPerson = (GameStatistics.Who)who;
        GameStatistics.With instrument = (GameStatistics.With)with;

        if (instrument == GameStatistics.With.Any)
        {
            instrument = CurrentWeaponType();
        }

        if (guiltyPerson == GameStatistics.Who.Zombie)
        {
            GameStatistics.OnKill(GameStatistics.Who.Zombie, instrument);
        }
        else if (guiltyPerson == GameStatistics.Who.Boss)
        {
            GameStatistics.OnKill(GameStatistics.Who.Boss, instrument);
        }

        if (numHeadshots > 0)
        {
            GameStatistics.OnHeadshot(guiltyPerson, instrument);
        }
    }

    [RPC]
    private void RPCActivateItem(NetworkViewID viewId, bool showAnim)
    {
        // Activates the ForMultiplayer child with the given view ID, together with its children;
        // showAnim plays the item use on this copy's character model.
        Transform forMultiplayer = GameObject.Find("ForMultiplayer").transform;

        NetworkView netView = null;

        for (int i = 0; i < forMultiplayer.childCount; ++i)
        {
            netView = forMultiplayer.GetChild(i).GetComponent<NetworkView>();
            if (netView != null && netView.viewID == viewId)
            {
                UnityHelper.SetActiveRecursively(forMultiplayer.GetChild(i).gameObject, true);
                break;
            }
        }

        if(showAnim)
        {
            characterModel.UseItem();
        }

    }

    [RPC]
    private void RPCUseItemOther(NetworkViewID viewID, int itemType, int itemSubsType, int itemAmount)
    {
        // This RPC arrives on the sender's object, so it acts on the local Player.Instance, and
        // only when that player's view ID matches the target.
        if(Player.Instance == null)
        {
            UnityHelper.Log("My instance is null, returning from RPCUseItemOther");
            return;
        }

        if (Player.Instance.networkView.viewID != viewID)
        {
            UnityHelper.Log("My networkViewID " + Player.Instance.networkView.viewID + " is different from requested " + viewID.ToString() + " returning");
            return;
        }

        ItemType type = (ItemType)itemType;
        switch (type)
        {
            case ItemType.Revive:
                Player.Instance.UseRevive(itemSubsType);
                break;
            default:
                UnityHelper.Log("Got a use of itemType " + type + " on me, which is unhandled");
                break;
        }
    }

    [RPC]
    private void RPCPlayWeaponSound(float volume, float pitch, string name)
    {
        if (weapons == null)
        {
            UnityHelper.LogWarning("weapons == null");
            return;
        }

        // Plays a weapon sound with the given settings on this copy's current weapon.
        weapons[CurrentWeapon].MultiplayerPlayWeaponSound(volume, pitch, name);
        return;
    }

    [RPC]
    private void RPCWeaponAction(int weaponAction)
    {
        // Remote copies show firing and reloading on the character model.
        PlayerWeapon.WeaponAction action = (PlayerWeapon.WeaponAction)weaponAction;

        if (action == PlayerWeapon.WeaponAction.Fire)
        {

            if (characterModel != null)
                characterModel.ShowFire();
            else
                UnityHelper.LogWarning("Character model is null, did not::characterModel.ShowFire()");
        }
        else if (action == PlayerWeapon.WeaponAction.Reload)
        {

            if (characterModel != null)
                characterModel.ReloadWeapon();
            else
                UnityHelper.LogWarning("Character model is null, did not::characterModel.ReloadWeapon()");
        }
    }

    [RPC]
    private void RPCShowCharacter()
    {
        // A remote copy leaves Loading, becomes visible, forces a rebuild of the player list and
        // increments CharCounter.
        currentState = CharacterState.Playing;
        if (characterModel != null)
        {
            characterModel.ShowCharacter(true);
        }

        players = null; //to get nametags to play
        CharCounter++;
    }

    [RPC]
    private void RPCDie()
    {
        // Marks the copy as handling death and plays the model's death if the model is still
        // alive.
        currentState = CharacterState.HandlingDeath;
        if (characterModel.IsAlive())
        {
            characterModel.Die();
        }
    }

    [RPC]
    private void RPCAwaitDeath()
    {
        // Marks the copy as out of the game and lets this peer check whether everyone is down.
        currentState = CharacterState.AwaitingDeath;

        Debug.Log(name + " state is set to " + currentState);

        CheckFinalDeath();
    }

    /// <summary>
    /// When GetPlayersAlive finds nobody at HandlingDeath or earlier, the local player's summary
    /// opens.
    /// </summary>
    private void CheckFinalDeath()
    {
        if (currentState == CharacterState.HandlingDeath)
        {
            return;
        }

        if (GetPlayersAlive() <= 0)
        {
            Instance.ShowSummary(false);
        }
    }

    [RPC]
    private void RPCSetWeapon(int weapon)
    {
        // Sets the weapon directly, with no lower/raise timing; SetWeapon and SendStatus send it.
        if (CurrentWeapon == weapon)
        {
            return;
        }
        if (weapons == null || weapon < 0 || weapon >= weapons.Length)
        {
            UnityHelper.Log("Ignoring weapon index " + weapon + " in RPCSetWeapon");
            return;
        }
        CurrentWeapon = weapon;
        weapons[CurrentWeapon].ResetWeaponStates();
        UnityHelper.Log("Setting weapon from RPCSetWeapon");
        if (characterModel != null && weapons[CurrentWeapon] != null && weapons[CurrentWeapon].Prefab().LowPolly != null)
        {
            characterModel.SetWeapon(weapons[CurrentWeapon].Category(), weapons[CurrentWeapon].Prefab().LowPolly);
        }
        else
        {
            UnityHelper.Log("Did not set weapon on characterModel");
        }
    }

    [RPC]
    private void RPCChangeWeapon(int weapon)
    {
        // Unlike RPCSetWeapon, this also runs the change timing on the remote copy.
        if (weapons == null || weapon < 0 || weapon >= weapons.Length)
        {
            UnityHelper.Log("Ignoring weapon index " + weapon + " in RPCChangeWeapon");
            return;
        }
        CurrentWeapon = weapon;
        ChangeWeapon(0);
        UnityHelper.Log("Setting weapon from RPCChangeWeapon");
        characterModel.SetWeapon(weapons[CurrentWeapon].Category(), weapons[CurrentWeapon].Prefab().LowPolly);
        
    }

    [RPC]
    private void RPCPlayerRevived()
    {
        // Returns the copy to Playing and the model to its alive state.
        currentState = CharacterState.Playing;
        characterModel.Alive();
    }

    [RPC]
    private void SendStatus()
    {
        // Only the owner sends status, and the order matters: the loadout goes first so receivers
        // have weapons before RPCSetWeapon indexes them. Visibility, death and awaiting-death
        // messages follow to match this player's state.
        if (!networkView.isMine)
        {
            UnityHelper.Log("Trying to set data on character I do not own");
            return;

        }
        if (!ConnectionController.IsConnected) { Debug.Log("Disconnected, so can't send data"); }


        PlayerLoadout loadout = PlayerProgress.Loadout;
        using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
        {
            loadout.Encode(writer);
            networkView.RPC("RPCDoInitializations", RPCMode.Others, ((MemoryStream) writer.BaseStream).ToArray());
        }
        
        if (currentState >= CharacterState.Playing)
        {
            networkView.RPC("RPCShowCharacter", RPCMode.Others);
        }
        if (CurHealth <= 0)
        {
            networkView.RPC("RPCDie", RPCMode.Others);
        }
        if( currentState == CharacterState.AwaitingDeath)
        {
            networkView.RPC("RPCAwaitDeath", RPCMode.Others);
        }
        networkView.RPC("RPCSetWeapon", RPCMode.Others, CurrentWeapon);
    }

    //for multiplayer
    private void GetPlayers()
    {
        // Fills the static cache with the Player component of each object UnityHelper.GetPlayers
        // returns; an entry is null when its object has no Player component.
        playerObjects = UnityHelper.GetPlayers();
        players = new Player[playerObjects.Length];
        for (int i = 0; i < players.Length; ++i)
        {
            players[i] = playerObjects[i].GetComponent<Player>();
        }

        Debug.Log("Did retrieve players");
    }

    /// <summary>
    /// Only UpdateControls reads the pose: Falling and Rising animate roll, and Standing takes
    /// input.
    /// </summary>
    private enum PlayerPose
    {
        Falling,
        Rising,
        Standing
    }
}
