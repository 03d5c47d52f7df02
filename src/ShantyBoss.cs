/*
 * Runs a boss enemy. Awake builds a state machine over ten state objects. Start places the boss at
 * a spawn point and scales its health and damage. Update refreshes the player list and line of
 * sight, then hands each frame to the state machine. The state classes call back into the internal
 * members here to move, switch state, fire and show effects. Under a network connection the
 * network view's owner runs the AI and health, while other peers forward damage to the server and
 * get blood, health percentage, walk speed, effects and projectiles by RPC. Damage is tracked per
 * participant, and Die splits score, experience and cash by each participant's share.
 */
using System.Collections.Generic;
using Dead;
using UnityEngine;
using System;
using Math = System.Math;
using Object = UnityEngine.Object;

[RequireComponent(typeof(CharacterController), typeof(NavMeshAgent))]
public class ShantyBoss : BaseEnemy
{
    /// <summary>
    /// Base health before scaling; Start and GetMaxHealth both multiply it by
    /// HealthMultiplier(false).
    /// </summary>
    public int MaxHealth;
    public int Score;
    public int Experience;
    public int CashReward;
    public float SpeedWalk = 3.0f;
    public float SpeedRun = 5.0f;
    public WeaponStats Weapon;
    public WeaponProjectile GrenadeProjectile;
    public WeaponProjectile SmokeProjectile;
    public LayerMask FireMask;
    public int MeleeDamage;
    public int GrenadDamage;
    /// <summary>
    /// Unless set in the inspector, this starts false, so DoDropAmmo drops nothing until the boss
    /// has left an UnsafeDropZone trigger at least once.
    /// </summary>
    public bool SafeDrop = false;
    public float MeleeRange = 1.5f;
    /// <summary>
    /// Base divisor for DropAmmo's counter test; difficulty and upgrades lower it, with a floor of
    /// 1.
    /// </summary>
    public int DropFrequency = 2;
    /// <summary>
    /// A non-critical hit triggers the Hit reaction with a chance of one in this value, e.g. 4
    /// gives 25%.
    /// </summary>
    public int HitReactionFrequency = 4;
    /// <summary>
    /// Trace of the last shot; Fire sets its ends and width, and Update shrinks and then hides it.
    /// </summary>
    public LineRenderer FirePath;
    public Animation AnimList;
    public AnimationClip ThrowAnimation;
    public AnimationClip MeleeAnimation;
    public AnimationClip ReloadAnimation;
    /// <summary>
    /// Emitters switched on and off together by RPCFireEffectVisibility.
    /// </summary>
    public ParticleEmitter[] AttackEffects;
    public ParticleSystem Blood;

    public SoundEffect SndFire;
    public SoundEffect SndMelee;
    public SoundEffect SndWindUp;
    public SoundEffect SndWindDown;
    public SoundEffect SndHit;
    public SoundEffect SndDeath;
    public SoundEffect SndThrow;
    public SoundEffect SndReload;
    public SoundEffect SndBulletHit;

    public CharacterController Collisions;
    public NavMeshAgent NavAgent;
    
    /// <summary>
    /// Current navigation destination, always stored with y set to 0.
    /// </summary>
    internal Vector3 Target;
    /// <summary>
    /// Current target. CanSeePlayer moves it to the nearest visible player. Connect and disconnect
    /// events clear it.
    /// </summary>
    internal GameObject player;
    /// <summary>
    /// Parallel to players: index i in both arrays refers to the same player object.
    /// </summary>
    internal GameObject[] playerObjects;
    internal Player[] players;
    /// <summary>
    /// Counts FixedUpdate steps while animation is enabled and resets on every SetAIState, so it
    /// measures fixed steps spent in the current state.
    /// </summary>
    internal int FixedCounter = 0;
    /// <summary>
    /// Weapon.Damage scaled by DamageMultiplier(true) in Start; this is the amount each hitscan
    /// shot deals.
    /// </summary>
    internal int attackDamage;

    internal GenericStateMachine<ShantyBoss> stateMachine;
    /// <summary>
    /// Fire resets both widths to 0.1 and Update subtracts deltaTime from them, so a shot trace
    /// lasts about 0.1 seconds.
    /// </summary>
    internal float startWidth = 0.1f, endWidth = 0.1f;
    internal AnimationState walkAnim;
    private int currentHealth;
    /// <summary>
    /// Time of the last hit that played blood and sound; later hits within 0.5 seconds of it skip
    /// those effects and the hit reaction.
    /// </summary>
    private float timeAtLastDamage;
    /// <summary>
    /// Reset in Start. Any headshot doubles the score paid out in Die.
    /// </summary>
    private int headshotCount;
    /// <summary>
    /// Parent object, passed to the spawn manager to choose a spawn point.
    /// </summary>
    private GameObject categoryType;
    public float EyeHeight = 1;
    public float WalkAnimSpeed = 1f;

    // Its the view, so its not synced between players
    public GameObject Skin;
    
    // Seek out locations
    public GameObject[] HidingSpots;

	// Item drop list
	internal static GameObject[] ItemDropList;
	/// <summary>
	/// Static, so all bosses share one drop counter.
	/// </summary>
	internal static uint dropCounter = 0;

    /// <summary>
    /// Health after scaling in Start; used as the total when recording each participant's damage.
    /// </summary>
    private int StartHealth;
    /// <summary>
    /// Lets OnEnable rerun Start only after the first Start has run.
    /// </summary>
    private bool hasStarted = false;
    public bool canSeePlayer = true;
    internal GameObject pathBlocker;

	/// <summary>
	/// Stores a static pool of pickup objects; DropAmmo reuses items from it whose renderer is
	/// disabled.
	/// </summary>
	public static void SetItemDrops(GameObject[] itemDrops)
	{
		ItemDropList = itemDrops;
	}
	
    /// <summary>
    /// Converts the machine's current state back to the enum so callers can compare it with
    /// ShantyBossAIState values.
    /// </summary>
    private ShantyBossAIState Action
    {
        get { return (ShantyBossAIState) stateMachine.GetCurrentState(); }
    }
    
    /// <summary>
    /// The machine is addressed by (int)ShantyBossAIState, so reordering the states array can
    /// change which state object an enum value selects.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        player = UnityHelper.GetPlayer();
        GetPlayers();

        Sound = gameObject.GetComponent("AudioSource") as AudioSource;

        GenericState<ShantyBoss>[] states = new GenericState<ShantyBoss>[]
        {
            new ShantyBossStateSpawn(),
            new ShantyBossStateAttack(),
            new ShantyBossStateAttackMelee(),
            new ShantyBossStateHit(),
            new ShantyBossStateDead(),
            new ShantyBossStatePathBlocker(),
            new ShantyBossStateGrenade(this),
            new ShantyBossStateSmoke(this),
            new ShantyBossStateReload(),
            new ShantyBossStateSmokeWalk(),
        };
        stateMachine = new GenericStateMachine<ShantyBoss>(states);

        if (AnimList == null)
        {
            AnimList = animation;
        }      

        if (Collisions == null)
        {
            Collisions = GetComponent<CharacterController>();
        }

        if (NavAgent == null)
        {
            NavAgent = GetComponent<NavMeshAgent>();
        }
        
        // Walk and Idle loop so that states which start them keep them running; walkAnim caches
        // the Walk state for speed changes.
        AnimList["Walk"].wrapMode = WrapMode.Loop;
        AnimList["Idle"].wrapMode = WrapMode.Loop;
        walkAnim = AnimList["Walk"];
        
        if (transform.parent != null)
        {
            categoryType = transform.parent.gameObject;
        }

        // Creates the spawn manager only if none exists yet.
        InitalizeStaticReferences();
                
        // The owner allocates fresh view IDs for both projectiles. Other peers ask the server for
        // these IDs in Start so projectile RPCs line up.
        if (ConnectionController.IsConnected && networkView.isMine)
        {
            NetworkView view = GrenadeProjectile.gameObject.GetComponent<NetworkView>();
            view.viewID = Network.AllocateViewID();

            view = SmokeProjectile.gameObject.GetComponent<NetworkView>();
            view.viewID = Network.AllocateViewID();
        }

        // Turns the attack effects off from the start, and syncs this to other peers when this
        // peer is the owner.
        SetFireEffectVisibility(false);
    }

    private void InitalizeStaticReferences()
    {
        if (SpawnManager == null)
        {
            SpawnManager = new CSpawnManager();
        }

    }
    
    /// <summary>
    /// Runs on first enable, and again through Restart or OnEnable, resetting position, health,
    /// damage, headshots and state each time.
    /// </summary>
    void Start()
    {
        hasStarted = true;
        // The agent stays off while the transform is moved to the spawn point. It is turned back
        // on only for the peer that runs the AI.
        NavAgent.enabled = false;
        
        SpawnPoint point = null;
        
        if (!ConnectionController.IsConnected || networkView.isMine)
        {
            point = SpawnManager.getSpawnPoint(categoryType);

            if (point != null)
            {
                transform.position = point.transform.position;
            }
            
            NavAgent.enabled = true;
            
            if (point != null && point.setFacing)
            {
                transform.rotation = point.transform.rotation;
            }            
        }
        
        // Example: MaxHealth 1000 with a multiplier of 1.5 gives 1500 for both current and start
        // health.
        currentHealth = StartHealth = Mathf.RoundToInt(MaxHealth * HealthMultiplier(false));
        attackDamage = Mathf.RoundToInt(Weapon.Damage * DamageMultiplier(true));
        headshotCount = 0;

        // Type 0 asks for the smoke projectile's view ID and type 1 for the grenade's.
        if (ConnectionController.IsConnected && !networkView.isMine)
        {
            networkView.RPC("RPCRequestProjectileViewId", RPCMode.Server, 0);
            networkView.RPC("RPCRequestProjectileViewId", RPCMode.Server, 1);
        }

        SetAIState(ShantyBossAIState.Spawn);

		GameStatistics.OnBoss();

        // Current health has just been set to the same scaled value, so this starts the bar at 1.
        float procent = ((float)currentHealth / (float)GetMaxHealth());
        WaveManager.BossPercentage = procent; 
    }

    /// <summary>
    /// Recomputed on each call, so the percentage follows the multiplier's current value.
    /// </summary>
    private int GetMaxHealth()
    {
        return Mathf.RoundToInt(MaxHealth * HealthMultiplier(false));
    }

    /// <summary>
    /// Triggered from FixedUpdate when Player.SharedInfo_RequireRestart is set.
    /// </summary>
    void Restart()
    {
        Start();
    }

    void OnEnable()
    {
        if (hasStarted) Start();
    }

    /// <summary>
    /// Type 0 fires the smoke projectile and any other value fires the grenade. The owner then
    /// sends the same shot to other peers, which fire their own copy through RPCFireProjectile.
    /// </summary>
    public void FireProjectile(MonoBehaviour sender, Vector3 pos, Vector3 dir, int damage, int type)
    {
        if (type == 0)
        {
            SmokeProjectile.Fire(sender, pos, dir, damage);
        }
        else
        {
            GrenadeProjectile.Fire(sender, pos, dir, damage);
        }
        
        if (ConnectionController.IsConnected && networkView.isMine)
        {
            networkView.RPC("RPCFireProjectile", RPCMode.Others, pos, dir, damage, type);
        }
    }

    /// <summary>
    /// Dead bosses ignore damage. Clients that are not the server only play effects and forward the
    /// hit. The server or an offline game applies it, records participants, and decides between
    /// death and a hit reaction.
    /// </summary>
    void TakeDamage(DamageInfo damageInfo)
    {
        if (Action == ShantyBossAIState.Dead) return;

        damageInfo.Who = GameStatistics.Who.Boss;

		// A hit counts as a headshot only when the hit part is named exactly "Head".
		if(damageInfo.Name == "Head")
		{
			headshotCount++;
		}
        
		damageInfo.Headshots = headshotCount;

        float timeNow = Time.time;

        float timeSinceLastDamage = timeNow - timeAtLastDamage;

        // Example: hits at 0.0 s, 0.3 s and 0.6 s. The first plays blood and sound. The second is
        // skipped. The third plays again, since the timer is only updated when effects play.
        if (timeSinceLastDamage > 0.5f)
        {
            if (!Blood.isPlaying)
            {
                // Have server update all clients on current blood atmoshpere
                if (ConnectionController.IsConnected && networkView.isMine)
                {
                    networkView.RPC("RPCPlayBlood", RPCMode.Others, damageInfo.HitPosition);
                }
                Blood.transform.position = damageInfo.HitPosition;
                Blood.Play();
            }
            PlaySoundEffect(SndHit, SoundTypes.Hit, false);
            timeAtLastDamage = Time.time;
        }

        // Sends the local player's view ID along so the server can credit the hit to the right
        // player.
        if (ConnectionController.IsConnected && !Network.isServer)
        {
            NetworkView netView = player.GetComponent<NetworkView>();
            networkView.RPC(
                "RPCTakeDamage",
                RPCMode.Server,
                damageInfo.Amount,
                damageInfo.Name,
                damageInfo.ImpactDirection,
                damageInfo.HitPosition,
                damageInfo.PushbackForce,					
                (int)damageInfo.Who,
                (int)damageInfo.With,
                netView.viewID);
        }
        else
        {
            float damageAmount = damageInfo.Amount;

            // The network multiplier reduces damage. The int cast then drops the fraction, e.g.
            // 12.9 becomes 12. Min keeps health from going below 0: 30 health and 50 damage leaves
            // 0.
            damageAmount /= GetNetworkMultiplier();

            currentHealth -= Math.Min(currentHealth, (int) damageAmount);
            if (ConnectionController.IsConnected && networkView.isMine)
            {
                WaveManager.BossPercentage = ((float)currentHealth / (float)GetMaxHealth()); 
                networkView.RPC("RPCSetBossHealthProcentage", RPCMode.Others, WaveManager.BossPercentage);
            }
            else if(!ConnectionController.IsConnected)
            {
                WaveManager.BossPercentage = ((float)currentHealth / (float)GetMaxHealth());
            }
            //set sender game object
            GameObject owner = null;
            // On a connected server the sender is credited, falling back to the current target
            // when Sender is null. Otherwise the local player is credited.
            if (ConnectionController.IsConnected && Network.isServer)
            {
                if (damageInfo.Sender == null)
                {
                    owner = player;
                }
                else
                {
                    owner = damageInfo.Sender as GameObject;
                }
                
            }
            else
            {
                owner = Player.Instance.gameObject;
            }            
            damageTypes.onDamage(damageInfo.With);
            // Participant shares use the raw amount before the network multiplier, measured
            // against StartHealth.
            AddParticipantDamage(owner, damageInfo.Amount, StartHealth);

            // Health is clamped at 0, so reaching 0 means death.
            if (currentHealth < 1)
            {
                Die();
                damageInfo.TargetDied = true;
                Player.Instance.CheckForLicenseDrop(GlobalGameSettings.difficulty.bossDropRate, true);
            }
            else if (timeSinceLastDamage > 0.5f && UnityEngine.Random.Range(0, HitReactionFrequency) == HitReactionFrequency - 1)
            {
                SetAIState(ShantyBossAIState.Hit);
            }
            // update percentage for server display
            float proc = ((float)currentHealth / (float)GetMaxHealth());
            WaveManager.BossPercentage = proc; 
        }
    }

    /// <summary>
    /// Collisions and navigation are turned off before entering Dead so the body no longer blocks
    /// or moves.
    /// </summary>
    void Die()
    {
        Collisions.enabled = false;
        NavAgent.enabled = false;
        SetAIState(ShantyBossAIState.Dead);

        Dictionary<GameObject, float> players = GetParticipantPercentage();
        
        if (players.Count > 0)
        {
            int multiplier = 1;
            float cash = CashReward;
            
            // A headshot doubles only the score; experience and cash are not multiplied.
            if (headshotCount > 0)
            {
                multiplier = 2;                
            }
			// Example: Score 500, round multiplier 1.2 and a headshot give 1200. A participant
			// with a 0.25 share gets 300.
			float baseScore = ((multiplier * Score) * GetRoundMultiplier(false));
			float xpScore = (Experience * GetRoundMultiplier(false));
            float cashScore = cash;
            // Each participant gets their share of score, experience and cash. The analytics event
            // logs the totals, not the share.
            foreach (KeyValuePair<GameObject, float> item in players)
            {
                int score = (int)((baseScore * item.Value));
				int xp = (int)(xpScore * item.Value);
                float cConstribution = cashScore * item.Value;

                item.Key.SendMessage("AddScore", score, SendMessageOptions.DontRequireReceiver);
                item.Key.SendMessage("AddExperience", xp, SendMessageOptions.DontRequireReceiver);
                item.Key.SendMessage("AddCash", cConstribution, SendMessageOptions.DontRequireReceiver);

                // log to flurry
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("Participant", item.Key.name);
                param.Add("Wave", WaveManager.Wave.ToString());
                param.Add("Time", Time.realtimeSinceStartup.ToString());
                param.Add("HeadshotCount", headshotCount.ToString());
                param.Add("TotalScore", baseScore.ToString());
                param.Add("TotalXp", xpScore.ToString());
                param.Add("Cash", cash.ToString());
                FlurryApi.LogEventWithParams("ShantyBoss killed", param);
            }
        }
        
        // Reset damage count
        ResetParticipantPercentage();
    }

    /// <summary>
    /// Ignored during a hit reaction. Also ignored during either attack state while the NavMesh
    /// path to the target is clear. Otherwise the blocker is stored for the PathBlocker state.
    /// </summary>
    public void PathBlocker(GameObject blocker)
    {
        ShantyBossAIState state = Action;
        if (state == ShantyBossAIState.Hit) return;
        if ((state == ShantyBossAIState.Attack || state == ShantyBossAIState.AttackMelee) && FreePathPlayer())
        {
            return;
        }
        pathBlocker = blocker;

        SetAIState(ShantyBossAIState.PathBlocker);
    }

    /// <summary>
    /// NavMesh.Raycast returns true when something blocks the straight NavMesh path, so this is
    /// true only when nothing blocks it, using area mask 1.
    /// </summary>
    internal bool FreePathPlayer()
    {
        NavMeshHit hit;
        return !NavMesh.Raycast(transform.position, player.transform.position, out hit, 1);
    }

    /// <summary>
    /// The restart check runs before the animation test, so a restart can happen even while
    /// animation is disabled.
    /// </summary>
    void FixedUpdate()
    {
        if(Player.SharedInfo_RequireRestart)
        {
            Restart();
        }

        if (!animation.enabled)
            return;
        FixedCounter++;
    }

    /// <summary>
    /// Each early return skips the AI for this frame. That happens on non-owner peers, while the
    /// target or player list is being refetched, during pause, and while animation is disabled.
    /// </summary>
    void Update()
    {
        // In multiplayer the server controls this enemy
        if (ConnectionController.IsConnected && !networkView.isMine)
        {
            return;
        }
        
        if (player == null)
        {
            player = UnityHelper.GetPlayer();
            return;
        }

        // A change in Player.CharCounter means the set of characters has changed, so the cached
        // arrays are rebuilt.
        if (players == null || myCharCounter != Player.CharCounter)
        {
            GetPlayers();
            return;
        }

		// Return if pause mode => dont update animations etc 
        if (GameTime.IsPaused())
		{
			return;
		}        

        if (!animation.enabled) return;

        // Shrinks the shot trace each frame and hides it once the width has run out.
        if (startWidth > 0)
        {
            startWidth -= Time.deltaTime;
            endWidth -= Time.deltaTime;
            FirePath.SetWidth(startWidth, endWidth);
        }
        else
        {
            FirePath.renderer.enabled = false;
        }

        // Computed once per frame from the boss's position at eye height; the states read
        // canSeePlayer rather than casting their own rays.
        canSeePlayer = CanSeePlayer(transform.position, true);

        stateMachine.Update(this);
    }

    /// <summary>
    /// The target is always stored, but only passed to the agent while the agent is enabled.
    /// </summary>
    internal void SetTarget(Vector3 target)
    {
        Target.Set(target.x, 0, target.z);
        if(NavAgent.enabled)
        {
            NavAgent.SetDestination(Target);
        }
    }

    internal void SetAIState(ShantyBossAIState action)
    {
        SetAIState(action,false);
    }
    
    /// <summary>
    /// FixedCounter restarts here so states can time themselves from entry; force goes straight to
    /// the state machine.
    /// </summary>
    internal void SetAIState(ShantyBossAIState action,bool force)
    {
        FixedCounter = 0;
        stateMachine.SetState(this, (int)action, force);
    }

    /// <summary>
    /// Skips missing and dead players. For each other player it casts three parallel lines, all of
    /// which must be clear. It returns true if any player is visible, and sets player to the
    /// nearest visible one as a side effect. If none is visible, player is left unchanged.
    /// </summary>
    internal bool CanSeePlayer(Vector3 fromPosition,bool eyeHeight)
    {
        if (players == null || myCharCounter != Player.CharCounter)
        {
            GetPlayers();
        }

        bool[] playersFound = new bool[players.Length];
        float shortestDistance = 10000;
        for (int i = 0; i < players.Length; i++)
        {
            playersFound[i] = false;

            if (players[i] == null)
            {
                continue;
            }

            // The local player is judged dead by its health. Other players are judged dead only
            // through a non-null character model, so a missing model counts as alive.
            if (players[i] == Player.Instance)
            {
                if (Player.Instance.CurHealth < 1)
                {
                    continue;
                }
            }
            else if (players[i].characterModel != null && !players[i].characterModel.IsAlive())
            {
                continue;
            }
           

            Vector3 sourcePos = fromPosition;
            Vector3 targetPos = playerObjects[i].transform.position;            
            // Distance is taken before the eye-height offset, which is the same for both ends
            // anyway. Visible players 10000 or more units away count as seen but never become the
            // target.
            float dist = (sourcePos - targetPos).magnitude;

            if (eyeHeight)
            {
                targetPos.y += EyeHeight;
                sourcePos.y += EyeHeight;
            }
            
			// Excludes layers 8 to 11 from the sight test.
			int layerMask = ~((1 << 8) | (1 << 9) | (1 << 10) | (1 << 11));

            if (!Physics.Linecast(sourcePos, targetPos, layerMask))
            {
                // Side rays offset 0.2 units to either side of the boss make thin gaps count as
                // blocked.
                Vector3 right = transform.right * 0.2f;
                if (!Physics.Linecast(sourcePos + right, targetPos + right, layerMask) &&
                    !Physics.Linecast(sourcePos - right, targetPos - right, layerMask))
                {
                    playersFound[i] = true;
                    if (dist < shortestDistance)
                    {
                        shortestDistance = dist;
                        player = playerObjects[i];
                    }
                }
            }
        }
        
        bool atLeastOne = false;
        for (int i = 0; i < playersFound.Length; i++)
        {
            if(playersFound[i])
            {
                atLeastOne = true;
            }    
        }
        return atLeastOne;
    }

    /// <summary>
    /// Needs a non-empty pool and a safe position. The server repeats the drop on clients, where
    /// DropAmmo runs its own counter and random pick.
    /// </summary>
    internal void DoDropAmmo()
    {
    	if (ItemDropList == null || ItemDropList.Length == 0)
            return;

        if (!SafeDrop)
            return;

        DropAmmo();

        if (ConnectionController.IsConnected && Network.isServer)
        {
            networkView.RPC("DropAmmo", RPCMode.Others);
        }

    }

    void OnTriggerEnter(Collider zone)
    {
        if (zone.gameObject.tag != "UnsafeDropZone")
            return;

        SafeDrop = false;
    }

    void OnTriggerExit(Collider zone)
    {
        if (zone.gameObject.tag != "UnsafeDropZone")
            return;

        SafeDrop = true;
    }
    
	/// <summary>
	/// Example: DropFrequency 2, ammo drop rate 0.5 and upgrade multiplier 1 give 2 - 1 = 1, so
	/// every call drops. A rate of 0 gives 2, so every other call drops. The floor of 1 keeps the
	/// modulo divisor above zero.
	/// </summary>
	[RPC]
	void DropAmmo()
    {
		float heartUpAmmoModifier = GlobalGameSettings.difficulty.ammoDropRate;

		int dropModifier = Mathf.Max(1, (int)(DropFrequency - DropFrequency * heartUpAmmoModifier * PlayerUpgrades.GetAmmoDropMultiplier()));
		
        if (dropCounter % dropModifier == 0)
        {
            // Starts at a random item and wraps around the pool, taking the first item whose
            // renderer is disabled. The item keeps its own height and takes the boss's x and z.
            int startPoint = UnityEngine.Random.Range(0, ItemDropList.Length);
            for (int tries = startPoint; tries < (ItemDropList.Length + startPoint); tries++)
            {
                int index = tries % ItemDropList.Length;
                if (!ItemDropList[index].renderer.enabled)
                {
                    ItemDropList[index].gameObject.transform.position = new Vector3(
                        transform.position.x,
                        ItemDropList[index].gameObject.transform.position.y,
                        transform.position.z);
                    ItemDropList[index].gameObject.renderer.enabled = true;
                    // The counter advances only when an item was placed. If the whole pool is in
                    // use, the next call tries again on the same count.
                    dropCounter++;
                    break;
                }
            }
        }
		else 
		{
			dropCounter++;
		}
		
	}
    
    /// <summary>
    /// Applies the change locally first, then mirrors it to other peers when this peer is the
    /// owner.
    /// </summary>
    internal void SetFireEffectVisibility(bool show)
    {
        RPCFireEffectVisibility(show);

        // sync visibility among clients
        if (ConnectionController.IsConnected && networkView.isMine)
        {
            networkView.RPC("RPCFireEffectVisibility", RPCMode.Others, show);
        }
    }

    /// <summary>
    /// Same pattern for the walk animation speed: set locally, then broadcast by the owner.
    /// </summary>
    internal void SetWalkAnimation(float animationSpeed)
    {
        RPCSetWalkAnimation(animationSpeed);

        if (ConnectionController.IsConnected && networkView.isMine)
        {
            networkView.RPC("RPCSetWalkAnimation", RPCMode.Others, animationSpeed);
        }
    }

    /// <summary>
    /// The server's end of a forwarded hit. It rebuilds the damage data and finds the attacker by
    /// matching view IDs. If no view matches, Sender stays null and index 0 is used for the kill
    /// notice.
    /// </summary>
    [RPC]
    void RPCTakeDamage(int amount, string name, Vector3 dir, Vector3 pos, float push, int who, int with, NetworkViewID viewID)
    {
        DamageInfo damageInfo = new DamageInfo();
        damageInfo.Amount = amount;
        damageInfo.Name = name;
        damageInfo.ImpactDirection = dir;
        damageInfo.HitPosition = pos;
        damageInfo.PushbackForce = push;
        damageInfo.Who = (GameStatistics.Who)who;
        damageInfo.With = (GameStatistics.With)with;
        if (players == null)
        {
            GetPlayers();            
        }        

        NetworkView viewr;
        int player_index = 0;
        for (int i = 0; i < playerObjects.Length; i++)
        {
            viewr = playerObjects[i].networkView;
            if (viewr != null && viewr.viewID == viewID)
            {
                damageInfo.Sender = playerObjects[i];
                player_index = i;
                break;
            }
        }        

        TakeDamage(damageInfo);
        // On a kill, the attacking player's component is told about the kill with the headshot
        // count and damage source.
        if (damageInfo.TargetDied)
        {
            if (players != null && players[player_index] != null)
            {
                players[player_index].TargetDied(damageInfo.Headshots, who, with);
            }
            Player.Instance.CheckForLicenseDrop(GlobalGameSettings.difficulty.bossDropRate, true);
        }
    }

    [RPC]
    void RPCPlayBlood(Vector3 hitPosition)
    {
        if (!Blood.isPlaying)
        {
            Blood.transform.position = hitPosition;
            Blood.Play();
        }
    }

    [RPC]
    void RPCSetBossHealthProcentage(float procent)
    {
        WaveManager.BossPercentage = procent;
    }

    /// <summary>
    /// Maps each sound type to its clip. Types not listed, and unassigned clips, play nothing.
    /// </summary>
    protected override void PlaySoundType(SoundTypes type)
    {
        SoundEffect effect = null;
        switch (type)
        {
            case SoundTypes.Fire:
                effect = SndFire;
                break;
            case SoundTypes.FireStart:
                effect = SndWindUp;
                break;
            case SoundTypes.FireEnd:
                effect = SndWindDown;
                break;
            case SoundTypes.Attack:
                effect = SndMelee;
                break;
            case SoundTypes.Death:
                effect = SndDeath;
                break;
            case SoundTypes.Hit:
                effect = SndHit;
                break;
            case SoundTypes.ProjectileLaunch:
                effect = SndThrow;
                break;
            case SoundTypes.Reload:
                effect = SndReload;
                break;
        }
        if (effect != null)
        {
            PlayRandomSound(effect, false);
        }
    }

    [RPC]
    void RPCSetWalkAnimation(float speed)
    {
        // Fetches the Walk state again instead of relying on the cached walkAnim.
        walkAnim = AnimList["Walk"];
        walkAnim.speed = speed;
    }
    
    [RPC]
    void RPCDeactivateMyself()
    {
        transform.gameObject.SetActive(false);
        Collisions.enabled = false;
    }

    /// <summary>
    /// Reply to RPCRequestProjectileViewId: type 0 sets the smoke projectile's view ID and any
    /// other value the grenade's.
    /// </summary>
    [RPC]
    void RPCSetProjectileViewId(NetworkViewID viewId, int type)
    {
        NetworkView view;
        if (type == 0)
        {
            view = SmokeProjectile.gameObject.GetComponent<NetworkView>();
        }
        else
        {
            view = GrenadeProjectile.gameObject.GetComponent<NetworkView>();
        }
        view.viewID = viewId;        
    }

    /// <summary>
    /// Answers only the peer that asked, using info.sender, with the view ID this peer holds for
    /// that projectile.
    /// </summary>
    [RPC]
    void RPCRequestProjectileViewId(int type, NetworkMessageInfo info)
    {
        NetworkView view;
        if (type == 0)
        {
            view = SmokeProjectile.gameObject.GetComponent<NetworkView>();
        }
        else
        {
            view = GrenadeProjectile.gameObject.GetComponent<NetworkView>();
        }
        networkView.RPC("RPCSetProjectileViewId", info.sender, view.viewID, type);
    }

    /// <summary>
    /// Fires the local copy of a projectile the owner fired, with this boss as the sender.
    /// </summary>
    [RPC]
    void RPCFireProjectile(Vector3 pos, Vector3 dir, int damage, int type)
    {
        if (type == 0)
        {
            SmokeProjectile.Fire(this, pos, dir, damage);
        }
        else
        {
            GrenadeProjectile.Fire(this, pos, dir, damage);
        }
    }

    [RPC]
    void RPCFireEffectVisibility(bool show)
    {
        foreach (ParticleEmitter emitter in AttackEffects)
        {
            emitter.emit = show;
        }
    }

    /// <summary>
    /// Clearing the player and the list makes Update fetch them again on its next frames.
    /// </summary>
    void OnPlayerDisconnected(NetworkPlayer netWorkPlayer)
    {
        player = null;
        players = null;
    }

    void OnPlayerConnected(NetworkPlayer networkPlayer)
    {
        player = null;
        players = null;
    }

    void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        player = null;
        players = null;
    }

    /// <summary>
    /// Builds the parallel arrays and records CharCounter so Update and CanSeePlayer can tell when
    /// to rebuild.
    /// </summary>
    void GetPlayers()
    {
        playerObjects = UnityHelper.GetPlayers();
        players = new Player[playerObjects.Length];
        for (int i = 0; i < players.Length; i++)
        {
            players[i] = playerObjects[i].GetComponent<Player>();
        }
        myCharCounter = Player.CharCounter;
    }
}
