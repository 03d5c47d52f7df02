/*
 * Drives one enemy character in a Unity scene. A state machine built in Awake chooses its
 * behaviour each frame, while this class supplies what the states call: picking the nearest
 * playing player, sight checks, nav-mesh destinations, walk and run animation speed, and sounds.
 * Hits go through TakeDamage: connected clients forward them to the server by RPC, the server or
 * offline game subtracts health, and Die shares score, experience and cash among the damage
 * participants, then may show a pooled pickup. Static members (path finder, audio manager, the
 * list of all nav agents, the item drop pool and the drop counter) are shared by every enemy, and
 * InitializeStaticReferences and ClearStaticReferences set them up and tear them down. Start
 * resets one life and runs again through Restart when the object is re-enabled or the shared
 * restart flag is set.
 */
using UnityEngine;
using System.Collections.Generic;
using Dead;

[AddComponentMenu("Scripts/Enemies/Enemy")]
public class CEnemy : BaseEnemy {
    //- Properties of your enemy like wandering range and walking speed -
    //- Remember the commas between the variables -
    public bool printDebug = false;
    /// <summary>
    /// Start scales this by HealthMultiplier(true) to get StartHealth and currentHealth.
    /// </summary>
    public int MaxHealth;
    /// <summary>
    /// CanRun is true only when RunSpeed differs from WalkSpeed. RunSpeed/WalkSpeed also scales the
    /// walk clip when no Run clip exists.
    /// </summary>
    public float WalkSpeed, RunSpeed, TurnSpeed;
    /// <summary>
    /// Start scales Damage into damagePoints. Die uses Score and Experience as the base rewards
    /// that are split among participants.
    /// </summary>
    public int Damage, Score, Experience;
    /// <summary>
    /// CanSeePlayer compares FieldOfView in degrees with the angle between the facing and the
    /// direction to the player. EyeHeight raises this enemy's end of the sight line.
    /// </summary>
    public float FieldOfView, EyeHeight;
    public float AttackDelay, AttackDelay2;
    public bool CanBlock, CanSidestep, CanDoSecondaryAttack;
    public bool SuecideAttack;
    /// <summary>
    /// SetAIState turns Looking, Searching, Track and Evade into Idle and Sidestepping into
    /// Attacking for stationary enemies. CanSeePlayer also narrows its side probes for them.
    /// </summary>
    public bool Stationary;
    public eOrder Order;
    public WeaponProjectile projectile;
    public int ProjectileQueueSize;

    public float ClimbSpeed = 0.4f;
    /// <summary>
    /// Awake doubles this once, so an inspector value of 1 acts as 2.
    /// </summary>
    public float Range = 1f;
    /// <summary>
    /// Start copies this into NavAgent.stoppingDistance.
    /// </summary>
    public float StoppingDistance = 1f;
    public int AttackSeqLen  = 1;
    public float AnimationSpeedWalk = 1f;
    public float CrawlSpeed = 0.5f;
    /// <summary>
    /// Outside the field of view the player is still seen within this distance, raised to eleven
    /// times it while Player.SharedInfo_PlayingFireSound is set, e.g. 4 becomes 44.
    /// </summary>
    public float radiusOfAwareness = 4;
    /// <summary>
    /// Start makes a run-capable enemy a runner when Random.Range(0, RunFrequency) returns 0, so 2
    /// gives about one runner in two.
    /// </summary>
    public int RunFrequency = 2;
    public float RunZigZagPower = 4;
    public float RunBouncePower = 4;
    public const float MinimumDistanceToRecalcPath = 1f;
    public const float MinimumTargetDistance = 0.25f;
    public const float MaxHeadTurnAngle = 35f;
    public const float MaxAttackAngleOffset = 25f;

    /// <summary>
    /// DropAmmo derives its drop interval from this value (see there).
    /// </summary>
    public int DropFrequency = 3;
    public bool Respawn = false;
    public bool Decay = true;
    public bool UseSpawnPoints = true;
    public bool DropRandomItem = true;
    /// <summary>
    /// Start copies this into Blind. While both are set, FixedUpdate does no crowd repathing.
    /// </summary>
    public bool BlindUntilClimb = false;
    /// <summary>
    /// While Blind is set, the enemy can't see the player, ignores baits and path blockers, and
    /// FreePathPlayer returns false. Blind at spawn also turns off item drops.
    /// </summary>
    public bool Blind = false;
    public bool FadeOnDecay = true;
    public bool IsFlying;
    public bool CanEvade;
		
    public const float WalkAnimRefreshDelay = 1.5f;

    //- Properties needed for making the character run and play death-
	//- Remember the commas between the variables -
    public AnimationClip BaitAnimation;

    public AudioClip SndReload, SndIdle;
    /// <summary>
    /// PlaySoundType picks among these four effects.
    /// </summary>
    public SoundEffect SndEngage = new SoundEffect("ZombieEngage");
    public SoundEffect SndHit    = new SoundEffect("ZombieMouns");
    public SoundEffect SndAttack = new SoundEffect("ZombieAttack");
    public SoundEffect SndDeath  = new SoundEffect("ZombieDeath");

    public Animation AnimList;
    public Transform HeadTransform;
    public ParticleEmitter[]    AttackEffects;
    public GameObject           DieEffect;
    public ParticleSystem       Blood;       

    /// <summary>
    /// Full-speed playback rate of the active move clip. UpdateWalkAnimSpeed scales it each frame
    /// by how fast the agent is moving.
    /// </summary>
    private float maxActiveMoveAnimSpeed = 1f;

    public EventSender OnDeathNotifier;
    public CharacterController Collisions;
    public NavMeshAgent NavAgent;

    public HitAnimation[] hitAnimations;
    public DeathAnim[] deathAnimations;
    public AnimationEffect[] ClimbEffects;

    public Material[] DiffuseMat;
    public Material[] TransMat;

    //- Hidden variables -
    internal int AttackStateCount = 0;
    /// <summary>
    /// Target is the last destination, flattened to y = 0. TrackPos is the last point passed to
    /// AlignEnemy. IdlePos is the start position Start uses when no spawn point applies.
    /// </summary>
    internal Vector3 Target = Vector3.zero, TrackPos = Vector3.zero, IdlePos = Vector3.zero;
    internal bool hasRunAnim = false;
    /// <summary>
    /// isRunner is rolled once per life in Start. Run is set by the states and by
    /// SetWalkAnimationSpeedRPC.
    /// </summary>
    internal bool isRunner = false, Run = false;

    public int AttacksBeforeEvade, EvadeTime;
    internal GameObject playerObject;
    internal GameObject[] playerObjects;
#pragma warning disable 0108
    internal Player player;
#pragma warning restore 0108
    internal Player[] players;
    internal bool BlockMove = false;
    /// <summary>
    /// Once set to a nonzero value, AttackCounter counts FixedUpdate ticks. SetAIState resets
    /// FixedCounter on every transition.
    /// </summary>
    internal int AttackCounter = 0, FixedCounter = 0;
    /// <summary>
    /// Set by the UnsafeDropZone trigger callbacks. DropAmmo reads them.
    /// </summary>
    internal Vector3 LastSafeDropPos;
    internal bool SafeDrop = true;
    internal DamageInfo damageInfo;
    internal int damagePoints;
    /// <summary>
    /// The clip state currently used for movement, so speed changes reach it whether it is Walk or
    /// Run.
    /// </summary>
    internal AnimationState activeWalk = null;   // active move animation state
	
    internal PickUp pickup;
	private int recalcPath;
    internal GameObject targetObject;
    internal GameObject pathBlocker;

    private static ulong localDropIndexer = 0;
    internal bool canDropItems;
    /// <summary>
    /// Pickups shared by every enemy. One whose renderer is disabled counts as free for DropAmmo to
    /// reuse.
    /// </summary>
    private static GameObject[] ItemDropList;

    internal static CPathNodes PathFinder = null;
    internal static CAudioManager audioManager = null;

    /// <summary>
    /// Yaw from SetStartTransform, used when no spawn point sets the facing.
    /// </summary>
    internal float idleRotation;

    public int currentHealth;
    /// <summary>
    /// Health at the start of this life, used to weigh each participant's damage share.
    /// </summary>
    private int StartHealth;
    private float timeAtLastDamage;
    private float TimeSinceAwake;
	
    /// <summary>
    /// Goes through SetAIState, so the nav agent is re-enabled and the state change is applied the
    /// same way as any other.
    /// </summary>
    public void Climb()
    {
        SetAIState(AIState.Climb);
    }

    public void Evade()
    {
        // Enemies without CanEvade ignore the request.
        if (!CanEvade)
            return;
        SetAIState(AIState.Evade);
    }

    public void Bait(GameObject target)
    {
        var state = Action;
        // Baits are ignored while the enemy is blind, stumbling, handling a path blocker, dying or
        // dead.
        if (Blind || state == AIState.Stumbling || state == AIState.PathBlocker || state == AIState.Dying || state == AIState.Dead)
            return;
        // Stored for the Bait state to read.
        targetObject = target;
        SetAIState(AIState.Bait);
    }

    public void PathBlocker(GameObject blocker)
    {
        var state = Action;
        // Unlike Bait, a path blocker is still taken while baited.
        if (Blind || state == AIState.Stumbling || state == AIState.Dying || state == AIState.Dead)
            return;
        // While the player is reachable in a straight nav-mesh line, a blocker matters only during
        // an attack.
        if (FreePathPlayer() && state != AIState.Attacking)
            return;
        // If already in PathBlocker, the first blocker is kept.
        if (state != AIState.PathBlocker)
        {
            pathBlocker = blocker;
            SetAIState(AIState.PathBlocker);
        }
    }
		
	void TurnHeadTowards(Vector3 targetPoint){
		if(headLookController != null){
			// Aims one unit above the given point, which is usually a position at foot level.
			headLookController.target = targetPoint + Vector3.up; // increase level to head height.
		}
	}

    /// <summary>
    /// Gets a float that can be used to refect player and game progress numbers.
    /// Used to modify Exp and Score gained.
    /// </summary>
    /// <returns></returns>
    private float GetScoreXpMultiplier() {
        float playerLevel = PlayerProgress.GetPlayerLevel();
        float waveLevel = WaveManager.Rounds;
        float skullLevel = GlobalGameSettings.SkullCount;
        // Example: wave 4, player level 2, skull count 1 gives 4 × 1.5 / 2 + 1 = 4.
        float multiplier = (waveLevel * 1.5f) / playerLevel + skullLevel;
        return multiplier;
    }
	
    /// <summary>
    /// Replaces the pool for every enemy at once. Die shows no drop while it is null or empty.
    /// </summary>
    public static void SetItemDrops(GameObject[] itemDrops) 
    {
        ItemDropList = itemDrops;
    }

    private void TakeDamage(DamageInfo damageInfo) {
        // Hits on a dying or dead enemy are ignored, so a kill is rewarded only once.
        if (Action == AIState.Dead || Action == AIState.Dying)
            return;
        damageAccumulator.accumulate(damageInfo.HitPosition, damageInfo.Amount);
        this.damageInfo = damageInfo;
        damageInfo.Who = GameStatistics.Who.Zombie;
        // Overkill is capped so only the health that was left is credited, e.g. 30 health left and
        // a 50-point hit records 30.
        damageInfo.Amount = System.Math.Min(currentHealth, damageInfo.Amount);
        if (damageInfo.Name == "Enemy_Head")
            headshotCount++;
        damageInfo.Headshots = headshotCount;
        damageTypes.onDamage(damageInfo.With);

        // Blood and the hit sound play at most once per 0.25 s. The timer moves only when that
        // window has passed, so a steady stream of hits refreshes the feedback about four times a
        // second.
        float timeSinceLastDamage = Time.time - timeAtLastDamage;
        if (timeSinceLastDamage > 0.25f) {
            if (!Blood.isPlaying) {
                // The owner copies the blood burst to other peers.
                if (ConnectionController.IsConnected && networkView.isMine)
                    networkView.RPC("RPCPlayBlood", RPCMode.Others, damageInfo.HitPosition);
                Blood.transform.position = damageInfo.HitPosition;
                Blood.Play();
            }
            if (!Sound.isPlaying)
                PlaySoundEffect(SndHit, SoundTypes.Hit);
            timeAtLastDamage = Time.time;
        }

        // clients forward the hit to the server
        if (ConnectionController.IsConnected && !Network.isServer) {
            // The local player's view ID goes with the hit so the server can credit the right
            // player. Returning here leaves health changes to the server.
            NetworkView playerView = Player.Instance.networkView;
            networkView.RPC("RPCTakeDamage", RPCMode.Server, damageInfo.Amount, damageInfo.Name, damageInfo.ImpactDirection, damageInfo.HitPosition, damageInfo.PushbackForce, (int)damageInfo.Who, (int)damageInfo.With, playerView.viewID);
            return;
        }

        currentHealth -= damageInfo.Amount;
        GameObject attacker = null;
        // On the server, Sender comes from RPCTakeDamage. A null Sender means the host's own hit,
        // credited to the local player.
        if (ConnectionController.IsConnected && Network.isServer) {
            if (damageInfo.Sender == null)
                attacker = Player.Instance.gameObject;
            else
                attacker = damageInfo.Sender as GameObject;
        } else {
            attacker = Player.Instance.gameObject;
        }
        damageTypes.onDamage(damageInfo.With);
        // Records this hit against StartHealth so Die can split the rewards by share.
        AddParticipantDamage(attacker, damageInfo.Amount, StartHealth);

        // Health below 1 kills. A survivor stumbles only if it isn't flying, climbing or knocked
        // down and the 0.25 s window has passed.
        if (currentHealth < 1) {
            Die();
            damageInfo.TargetDied = true;
            Player.Instance.CheckForLicenseDrop(GlobalGameSettings.difficulty.enemyDropRate);
        } else if (!IsFlying && timeSinceLastDamage > 0.25f && Action != AIState.Climb && Action != AIState.KnockedDown) {
            SetAIState(AIState.Stumbling, true);
        }

        if (damageInfo.PushbackForce > 0f)
            NavAgent.velocity = damageInfo.ImpactDirection * damageInfo.PushbackForce - NavAgent.desiredVelocity;
    }

    internal void Die() {
        // The owner tells other peers to drop collision as well. The controller, colliders and nav
        // agent are turned off before entering Dying so the body stops colliding and pathing.
        if (ConnectionController.IsConnected && networkView.isMine)
            networkView.RPC("RPCDisableCollision", RPCMode.Others);
        Collisions.enabled = false;
        foreach (Collider collider in colliders)
            collider.enabled = false;
        NavAgent.enabled = false;
        SetAIState(AIState.Dying, true);
        OnDeathNotifier.Call(this);
        if (WaveManager.instance)
            WaveManager.instance.IncKillEvents();

        // reward everyone who took part in the kill
        Dictionary<GameObject, float> participants = GetParticipantPercentage();
        if (participants.Count > 0) {
            // A headshot doubles both the score factor and the base cash. Example: Score 100,
            // round multiplier 1.5 and a headshot give 300 total, and a participant with share 0.5
            // gets 150.
            int scoreFactor = 1;
            float cash = 10f;
            if (headshotCount > 0) {
                scoreFactor = 2;
                cash = 20f;
            }
            float totalScore = (float)scoreFactor * (float)Score * GetRoundMultiplier(false);
            float totalExperience = Experience * GetRoundMultiplier(false);
            float totalCash = cash;
            totalExperience *= GlobalGameSettings.XPMultiplier;
            totalCash *= GlobalGameSettings.CashMultiplier;
            foreach (KeyValuePair<GameObject, float> participant in participants) {
                // Score and experience shares are truncated to whole numbers, while cash stays
                // fractional.
                int score = (int)(totalScore * participant.Value);
                int experience = (int)(totalExperience * participant.Value);
                float cashShare = totalCash * participant.Value;
                // DontRequireReceiver lets participants without these handlers be skipped without
                // an error.
                participant.Key.SendMessage("AddScore", score, SendMessageOptions.DontRequireReceiver);
                participant.Key.SendMessage("AddExperience", experience, SendMessageOptions.DontRequireReceiver);
                participant.Key.SendMessage("AddCash", cashShare, SendMessageOptions.DontRequireReceiver);
            }
        }
        // Cleared after payout so a reused enemy starts its next life with no participants.
        ResetParticipantPercentage();

        if (!canDropItems)
            return;
        // No drop while the agent is on an off-mesh link, when drops are off, or when the pool is
        // empty.
        if (NavAgent.isOnOffMeshLink)
            return;
        if (!DropRandomItem)
            return;
        if (ItemDropList == null || ItemDropList.Length == 0)
            return;
        DropAmmo();
        // The server asks the other peers to run their own DropAmmo on their own pool.
        if (ConnectionController.IsConnected && Network.isServer)
            networkView.RPC("DropAmmo", RPCMode.Others);
    }

    public void SetDropEnabled(bool enable) {
        canDropItems = enable;
    }

    private void SetEnabled(bool enabled) {
        // Does nothing if the renderer is already in the requested state. Enabling calls OnEnable,
        // which may restart the enemy. Disabling parks the enemy 10000 units down.
        if (myRenderer.enabled == enabled)
            return;
        myRenderer.enabled = enabled;
        if (enabled)
            OnEnable();
        else
            transform.position = Vector3.down * 10000f;
    }

    public void SetType(GameObject type) {
        categoryType = type;
    }

    internal Vector3 GetFrontBack(Vector3 worldspace) {
        // Ignores height, turns the facing 12° about the up axis, and returns back when the
        // flattened direction points along that facing, otherwise forward.
        worldspace.y = 0f;
        Vector3 forward = Quaternion.AngleAxis(-12f, Vector3.up) * transform.forward;
        forward.y = 0f;
        if (Vector3.Dot(forward, worldspace) > 0f)
            return Vector3.back;
        return Vector3.forward;
    }

    /// <summary>
    /// Shared by all enemies, so drop spacing counts every enemy's deaths together.
    /// </summary>
    private static uint dropCounter = 0;
    private int headshotCount = 0;    // Track the amount of headshots taken by this zombie.
	
    private HeadLookController headLookController;
	
    EnemyStateMachine stateMachine;

    public static int RecalcPathNr = 0;

    /// <summary>
    /// Every living enemy's agent, added in Awake and removed in OnDestroy. SeparateNavAgents and
    /// RepathIfClose walk the whole list on each call.
    /// </summary>
    static List<NavMeshAgent> allNavAgents = new List<NavMeshAgent>();
    SkinnedMeshRenderer myRenderer;
    Collider[] colliders;

    /// <summary>
    /// Lets a start transform set before Awake survive, since Awake records the current transform
    /// only when none was set.
    /// </summary>
    private bool hasStartTransform;

    /// <summary>
    /// Reads the state machine's current state as an AIState.
    /// </summary>
    AIState Action {
            get {
                return (AIState)stateMachine.GetCurrentState();
            }
        }
	
    public bool CanRun {
            get {
                return RunSpeed != WalkSpeed;
            }
        }

    public static void ClearStaticReferences()
    {
        PathFinder = null;
        SpawnManager = null;
        audioManager = null;
        allNavAgents.Clear();
    }

    public static void InitializeStaticReferences()
    {
        // Each shared service is created only when it is missing, so only the first enemy to wake
        // builds them.
        if(PathFinder == null) {
            PathFinder = new CPathNodes();
            PathFinder.Setup();
        }
        if(SpawnManager == null) {
            SpawnManager = new CSpawnManager();
        }
        if(audioManager == null) {
            audioManager = CAudioManager.Instance;
        }
    }

    protected override void Awake() {
        base.Awake();
		// Raises the shared awake-frame flag so Update skips the state machine on the frame
		// enemies wake.
		WaveManager.instance.SetEnemiesAwakeFrame(true);
        animation.Sample();
        InitializeStaticReferences();

		// Runs once per instance, so the inspector Range is doubled once.
		Range *= 2;

        TimeSinceAwake = Time.time;
        if (!hasStartTransform)
            SetStartTransform(transform);

        // Turns off physics collisions between this layer and PlayerCollision for the whole game,
        // not only for this object.
        Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("PlayerCollision"));

        playerObject = UnityHelper.GetPlayer();
        GetPlayers();

        Sound = gameObject.GetComponent<AudioSource>();
        if (Sound == null)
            Sound = gameObject.AddComponent<AudioSource>();

        AnimList["Walk"].wrapMode = WrapMode.Loop;
        
        // Falls back to the Attack clip for baiting.
        if(BaitAnimation == null)
            BaitAnimation = AnimList.GetClip("Attack");
        hasRunAnim = AnimList.GetClip("Run") != null;
        
        headLookController = gameObject.GetComponent<HeadLookController>();

		
		EnemyState[] states = {
			new EnemyStateIdle(),
			new EnemyStateSearching(this),
			new EnemyStateLooking(),
			new EnemyStateTrack(),
			new EnemyStateAttacking(this),
			new EnemyStateSidestepping(),
			new EnemyStateStumbling(this),
			new EnemyStateKnockedDown(),
			new EnemyStateBlocking(),
			new EnemyStateDying(this),
			new EnemyStateDead(this),
			new EnemyStateClimb(this),
			new EnemyStatePathBlocker(this),
			new EnemyStateBait(),
            new EnemyStateEvade(),
		};
		
		// The state objects belong to this enemy. Some of them take the enemy in their
		// constructor.
		stateMachine = new EnemyStateMachine(states);

        myRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
		// Walking at full speed starts at the inspector rate.
		maxActiveMoveAnimSpeed = AnimationSpeedWalk;

        allNavAgents.Add(NavAgent);

        // The parent object is the category that SpawnManager uses to pick a spawn point.
        if(transform.parent != null)
            SetType(transform.parent.gameObject);

        foreach (ParticleEmitter effect in AttackEffects)
            effect.emit = false;
    }
		
    internal void Restart(){
        Start();
    }

    void OnEnable() {
        // Unity calls OnEnable right after Awake, and Start runs then anyway, so only later
        // re-enables (such as a pooled enemy coming back) restart it.
        if (Time.time - TimeSinceAwake < 0.1)
            return;
        Restart();
    }
	
    void OnDestroy() {
        allNavAgents.Remove(NavAgent);
    }

    void Start() {
        // Resets one life. The agent is off while the enemy is moved to IdlePos or a spawn point.
        AttackCounter = 0;
        NavAgent.enabled = false;
        colliders = gameObject.GetComponentsInChildren<Collider>(true);
        if(colliders != null)
            foreach (Collider collider in colliders)
                collider.enabled = true;

        SpawnPoint spawn = null;

        transform.position = IdlePos;

        // Only the owner, or any instance when offline, picks a spawn point, re-enables the agent
        // and sets Idle. A remote copy stays at IdlePos here.
        if ((ConnectionController.IsConnected == false) || (networkView.isMine)) {
            if ((UseSpawnPoints == true)) {
                spawn = SpawnManager.getSpawnPoint(categoryType);
                if (spawn != null) {
                    transform.position = spawn.transform.position;
                }
            }
            NavAgent.enabled = true;
            NavAgent.stoppingDistance = StoppingDistance;
            // The spawn point's rotation is used only if it sets facing. Otherwise the stored idle
            // yaw is used.
            if (spawn != null && spawn.setFacing) {
                transform.rotation = spawn.transform.rotation;
            } else {
                transform.eulerAngles = new Vector3(0, idleRotation, 0);
            }
            SetAIState(AIState.Idle);
        }
        Target = transform.position;
        TrackPos = Vector3.zero;
        FixedCounter = 0;
        if (CanRun)
            isRunner = Random.Range(0, RunFrequency) == 0;
        else
            isRunner = false;
        Run = false;
        Collisions.enabled = true;
        // Example: MaxHealth 100 with a multiplier of 1.25 gives 125.
        currentHealth = StartHealth = Mathf.RoundToInt((float)MaxHealth * HealthMultiplier(true));
        damagePoints = Mathf.RoundToInt((float)Damage * DamageMultiplier(true));
        headshotCount = 0;

        damageTypes = new DamageTypeList();

        Blind = BlindUntilClimb;
        // A spawn point can clear blindness or send the enemy straight into Climb.
        if (spawn != null)
        {
            if (spawn.behaviour == SpawnPoint.Behaviour.Unblind)
                Blind = false;
            else if (spawn.behaviour == SpawnPoint.Behaviour.ClimbDirectly)
                SetAIState(AIState.Climb);
        }
        // Enemies that spawn blind never drop items during this life.
        canDropItems = !Blind;

        OnDeathNotifier.Reset();
    }

    //Remembers the last safe position for ammo drops when entering an unsafe zone
    void OnTriggerEnter(Collider zone){
        if(zone.gameObject.tag != "UnsafeDropZone")
            return;
        // Keeps only x and z. DropAmmo keeps the pickup's own height.
        LastSafeDropPos = new Vector3(transform.position.x, 0, transform.position.z);
        SafeDrop = false;
    }

    void OnTriggerExit(Collider zone) {
        if (zone.gameObject.tag != "UnsafeDropZone")
            return;
        SafeDrop = true;
    }

    void FixedUpdate() {
        // Only the owner, or any instance when offline, runs this.
        if(ConnectionController.IsConnected && !networkView.isMine) return;

        if (Player.SharedInfo_RequireRestart)
            Restart();

        // Nothing advances while animation is disabled.
        if(!animation.enabled) return;

        if (AttackCounter != 0)
            AttackCounter++;

        FixedCounter++;

        // An agent that has a path but moves slower than 0.1 is treated as stuck in a crowd and
        // may repath toward the player.
        if (NavAgent.enabled == true && NavAgent.hasPath == true){
            if (NavAgent.velocity.magnitude < 0.1F) {
				if(BlindUntilClimb && Blind == true)
					return;
                if (Action == AIState.Bait)
                    return;
                RepathIfClose();
            }
        }
    }

    internal void SeparateNavAgents()
    {
        // Each other agent closer than 1 unit pushes this one away by twice the overlap, e.g. 0.6
        // apart gives a 0.8 push away.
        Vector3 move = Vector3.zero;
        const float minDistance = 1f;
        foreach (NavMeshAgent agent in allNavAgents)
        {
            if (agent == NavAgent)
                continue;
            var delta = agent.transform.position - transform.position;
            var magnitude = delta.magnitude;
            if (magnitude < minDistance)
                move -= delta.normalized * (minDistance - magnitude) * 2;
        }
        NavAgent.Move(move);
    }

    internal void RepathIfClose()
    {
        // Finding any other agent within 1 unit resets the destination to the player's position
        // once and stops.
        if (playerObject == null)
            return;
        const float minDistance = 1f;
        foreach (NavMeshAgent agent in allNavAgents)
        {
            if (agent == NavAgent)
                continue;
            var delta = agent.transform.position - transform.position;
            var magnitude = delta.magnitude;
            if (magnitude < minDistance)
            {
                NavAgent.SetDestination(playerObject.transform.position);
                return;
            }
        }
    }

    void Update() {
        // As in FixedUpdate, only the owner or an offline instance runs the AI.
        if(ConnectionController.IsConnected && !networkView.isMine) return;

        // Finding the player, or rebuilding the player arrays after CharCounter changes, takes a
        // whole frame with no AI.
        if(playerObject == null) {
            playerObject = UnityHelper.GetPlayer();
            player = playerObject.GetComponent<Player>();
            return;
        } else if (playerObjects == null || myCharCounter != Player.CharCounter) {
            GetPlayers();
            return;
        }
        if (GameTime.IsPaused())
            return;
        if (!animation.enabled)
            return;

        // !!! STATEMACHINE !!!
		if(!WaveManager.instance.GetEnemiesAwakeFrame())
        	stateMachine.Update(this);
		WaveManager.instance.SetEnemiesAwakeFrame(false);

        UpdateWalkAnimSpeed();
    }

    internal void ChoseTarget() {
        // Picks the nearest player whose state is Playing. If none qualifies, the previous target
        // is kept. Players 1000 units or more away are never picked.
        AIState action = (AIState)stateMachine.GetCurrentState();
        if (action == AIState.Dying || action == AIState.Dead)
            return;
        GameObject chosenPlayer = playerObject;
        Player chosenPl = player;
        float tmpDistance = 0;
        var distance = 1000f;    // arbitrary number that will be overtidden
        for(int i=0; i<playerObjects.Length; i++) {
            // A null entry means the list is stale. Clearing the references makes Update rebuild
            // them on the next frame.
            if(playerObjects[i] == null) {
                player = null;
                playerObject = null;
                playerObjects = null;
                return;
            }
            if (players != null && players[i] != null && players[i].CharacterState != CharacterState.Playing)
                continue;
            tmpDistance = Vector3.Distance(transform.position, playerObjects[i].transform.position);
            if(tmpDistance < distance){
                distance = tmpDistance;
                chosenPlayer = playerObjects[i];
                if (players != null)
                    chosenPl = players[i];
                else
                    chosenPl = null;
            }
        }
        playerObject = chosenPlayer;
        player = chosenPl;
    }

    internal bool IsPlayerTargetValid () {
        // A target with no Player component is never valid.
        if (player != null)
            return player.CharacterState == CharacterState.Playing;
        else
            return false;
    }

    //- Navmesh-
    internal void SetTarget(Vector3 target) {
        // Height is dropped, so destinations are always given at y = 0.
        Target.Set(target.x, 0, target.z);
        if (NavAgent.enabled)
            NavAgent.SetDestination(Target);
    }

    internal void SetAIState(AIState action) {
        SetAIState(action, false);
    }

    internal void SetAIState(AIState action, bool force) {
        // Stationary enemies have movement states swapped for Idle or Attacking before the change.
        if(Stationary){
            if(
				action == AIState.Looking || 
				action == AIState.Searching || 
				action == AIState.Track ||
                action == AIState.Evade)
                action = AIState.Idle;
            else if(action == AIState.Sidestepping)
                action = AIState.Attacking;
        }
		
        // Every transition resets FixedCounter and turns the nav agent on, even one asked for
        // while dead.
        FixedCounter = 0;
        NavAgent.enabled = true;
        stateMachine.SetState(this, (int)action, force);
	}
		
    internal void AlignEnemy(Vector3 position, bool forceNavUpdate = false){
		// The head always turns. The destination is reset only when forced or when the point has
		// moved more than 1 unit, so small moves don't cause a repath each frame.
		TrackPos = position;
        TurnHeadTowards(TrackPos);
		if(!NavAgent.enabled)
			return;
        if(forceNavUpdate || (NavAgent.destination - TrackPos).magnitude > 1)
            NavAgent.SetDestination(TrackPos);
    }

    /// <summary>
    /// Try to attack the player if close and aimed correctly.
    /// </summary>
    internal bool TryAttack(bool eyeHeight = true){
        Vector3 ForwardVector = Vector3.Normalize(transform.forward);

        // With eyeHeight false, the sight line runs just above the ground instead of between the
        // eyes. When connected, a failed sight check picks the nearest player again.
        if (!CanSeePlayer(ForwardVector, eyeHeight)) {
            if (ConnectionController.IsConnected) {
                ChoseTarget();
            }
            return false;
        }
        AlignEnemy(playerObject.transform.position);
        SetAIState(AIState.Attacking);
        PlaySoundEffect(SndEngage, SoundTypes.Engage);
        return true;
    }

    internal bool FreePathPlayer() {
        // True only when a nav-mesh raycast from this enemy to the player hits no edge. A blind
        // enemy always gets false.
        if (Blind)
            return false;
        NavMeshHit hit;
		return !NavMesh.Raycast(transform.position, playerObject.transform.position, out hit, NavAgent.walkableMask);
	}

    //Check if the enemy AI is allowed to fight the player
    internal bool CanInteractPlayer() {
        // When connected, fights are always allowed. Offline, the local player must exist and have
        // no timed event active.
        if (ConnectionController.IsConnected)
            return true;
        if (Player.Instance == null)
        {
            return false;
        }
        return (!Player.Instance.timedEvent.isEventActive);
    }

    internal bool CanSeePlayer(Vector3 ForwardVector, bool eyeHeight)
    {
        if (Blind || !CanInteractPlayer())
            return false;
        if (!IsPlayerTargetValid())
            return false;

        Vector3 direction = playerObject.transform.position - transform.position;
        float angle = Vector3.Angle(direction.normalized, ForwardVector);
        // Outside the field of view, the player counts only within the awareness radius (widened
        // by fire sound). Inside it, distance doesn't matter.
        if (angle > FieldOfView)
        {
            var roa = radiusOfAwareness;
            if(Player.SharedInfo_PlayingFireSound)
                roa += radiusOfAwareness*10;
            if(direction.magnitude > roa)
                return false;
        }

        Vector3 CurPos  = transform.position;
        Vector3 RefPos  = playerObject.transform.position;
        // Eye-level lines join both eye heights. Otherwise both ends sit 0.1 above the ground.
        if (eyeHeight) {
            RefPos.y += Player.EyeHeight;
            CurPos.y += EyeHeight;
        } else {
            RefPos.y += 0.1f;
            CurPos.y += 0.1f;
        }

        if(eyeHeight)
            Debug.DrawLine(CurPos, RefPos, Color.cyan);
        // ignore layers 8 to 11
        int layers = ~((1 << 8) | (1 << 9) | (1 << 10) | (1 << 11));
        if (!Physics.Linecast(CurPos, RefPos, layers)) {
            return true;
        }
        // If the centre line is blocked, it tries one line shifted right and then one shifted left
        // by the same step: 0.5 units, or 0.1 for stationary enemies.
        const float footWidth = 0.5f;
        float stepRight = Stationary ? footWidth / 5 : footWidth;
        CurPos += transform.right * stepRight;
        if (!Physics.Linecast(CurPos, RefPos, layers)) {
            return true;
        }
        CurPos -= transform.right * 2*stepRight;
        if (!Physics.Linecast(CurPos, RefPos, layers)) {
            return true;
        }
        return false;
    }

    internal void SetWalkAnimationSpeed(float animationSpeed) {
			// This rate becomes the full-speed rate that UpdateWalkAnimSpeed scales.
			maxActiveMoveAnimSpeed = animationSpeed;
			if (Run) {
				// we have a run anim
				if (AnimList["Run"] != null) {
					AnimList["Run"].speed = animationSpeed;
                    if (activeWalk != null)
                        activeWalk.speed = animationSpeed;
				} else {
					// we fake a run anim
					var newAnimSpeed = animationSpeed * ((float)RunSpeed / (float)WalkSpeed);
					AnimList["Walk"].speed = newAnimSpeed;
					if (activeWalk != null)
                        activeWalk.speed = newAnimSpeed;
					maxActiveMoveAnimSpeed = newAnimSpeed;
				}
			} else {
				AnimList["Walk"].speed = animationSpeed;
				if (activeWalk != null)
                    activeWalk.speed = animationSpeed;
			}
        // The owner sends the rate and Run flag so other peers do the same.
        if(ConnectionController.IsConnected && networkView.isMine)
            networkView.RPC("SetWalkAnimationSpeedRPC", RPCMode.Others, animationSpeed, Run);
    }

    internal void UpdateWalkAnimSpeed() {
		var relativeNavSpeed  = 0f;
		// Zero velocity or zero agent speed gives rate 0, which also avoids dividing by zero.
		if (NavAgent.velocity == Vector3.zero || NavAgent.speed == 0)
			relativeNavSpeed = 0;
		else
			relativeNavSpeed = (NavAgent.velocity.magnitude / NavAgent.speed);
		
		// relativeNavSpeed now represents the scale of the nav mesh speed which is ranging from 0.0f to 1.0f
		// so with an animation speed of 1.2 with a walking speed of 0.2 relative speed of the
		// navmesh of 0.5 will result in a animation speed of 0.6
	    var newAnimationSpeed = maxActiveMoveAnimSpeed * relativeNavSpeed;

		// Updates the Run clip when running with one, otherwise Walk, and always updates
		// activeWalk.
		if (Run && AnimList["Run"] != null) {
			AnimList["Run"].speed = newAnimationSpeed;
		} else {
			AnimList["Walk"].speed = newAnimationSpeed;
		}
        if(activeWalk != null)
            activeWalk.speed = newAnimationSpeed;
    }

    //- Called when the zombie is supposed to be doing the walk animation-
    internal bool RestartWalk() {
        // Crossfades the move clip again only if one is already playing, and reports whether one
        // was.
        bool result = false;
        if (AnimList.IsPlaying("Walk")) {
            result = true;
            this.PlayAnimation("Walk", AnimationType.CrossFade, 0.2f);
        } else if (AnimList.IsPlaying("Run")) {
            result = true;
            this.PlayAnimation("Run", AnimationType.CrossFade, 0.2f);
        }
        return result;
    }

    internal void RefreshWalk() {
        // The assignment inside the condition refreshes hasRunAnim on every call. Run cuts in at
        // once, while walk crossfades over 0.5 s. Nothing restarts if the right clip is already
        // playing.
        if (Run && CanRun && (hasRunAnim = AnimList["Run"] != null)) {
            if (!AnimList.IsPlaying("Run"))  {
                this.PlayAnimation("Run", AnimationType.CrossFade, 0.0f);
                activeWalk = AnimList["Run"];
            }
        } else {
            if (!AnimList.IsPlaying("Walk")) {
                this.PlayAnimation("Walk", AnimationType.CrossFade, 0.5f);
                activeWalk = AnimList["Walk"];
            }
        }
    }

    public void SetStartTransform(Transform transform) {
        // Start returns here when no spawn point is used.
        IdlePos = transform.position;
        idleRotation = transform.eulerAngles.y;
        hasStartTransform = true;
    }

    internal void TurnTo(Vector3 p)
    {
        // The offset is not normalised, so the turn per frame grows with distance and TurnSpeed.
        // Pitch and roll are then cleared, so the enemy only yaws.
        Vector3 lookPos = (p - transform.position) * Time.deltaTime * TurnSpeed ;

        lookPos += transform.forward;
        lookPos.Normalize();
        lookPos += transform.position;

        transform.LookAt(lookPos);
        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
    }

    [RPC]
    private void SetWalkAnimationSpeedRPC(float speed, bool run) {
		// Run is set before the rate so the right clip is chosen.
		Run=run;
        SetWalkAnimationSpeed(speed);
    }

    override protected void PlaySoundType(SoundTypes type) {
        SoundEffect selectedSoundEffect = null;
        switch (type) {
            case SoundTypes.Attack:
                selectedSoundEffect = SndAttack;
                break;
            case SoundTypes.Death:
                selectedSoundEffect = SndDeath;
                break;
            case SoundTypes.Engage:
                selectedSoundEffect = SndEngage;
                break;
            case SoundTypes.Hit:
                selectedSoundEffect = SndHit;
                break;
        }
		// A playing sound is never cut off, and an unknown type plays nothing.
		if(selectedSoundEffect != null && !Sound.isPlaying)
            PlayRandomSound(selectedSoundEffect);
    }

    //- Remote methods -
    void OnPlayerConnected(NetworkPlayer netWorkPlayer) {
        // Clearing these makes Update find the players again on the next frame.
        playerObject = null;
        playerObjects = null;
    }

    void OnPlayerDisconnected(NetworkPlayer netWorkPlayer) {
        playerObject = null;
        playerObjects = null;
    }

    void OnDisconnectedFromServer(NetworkDisconnection info) {
        playerObject = null;
        playerObjects = null;
    }

    [RPC]
    private void RPCDisableCollision() {
        Collisions.enabled = false;
        // colliders may still be null if Start hasn't run on this copy.
        if (colliders == null)
            return;
        foreach(var col in colliders)
            col.enabled = false;
    }

    [RPC]
    private void RPCDeactivateMyself() {
        // Hides this enemy on the receiving peer.
        transform.gameObject.SetActive(false);
    }

    [RPC]
    private void RPCDoDeathEffect() {
        // Runs only while the effect is inactive. It moves the effect to the enemy and hides the
        // enemy.
        if(!UnityHelper.IsActive(DieEffect)) {
            UnityHelper.SetActive(DieEffect, true);
            DieEffect.transform.position = transform.position;
            UnityHelper.SetActive(gameObject, false);
        }
    }

    [RPC]
    private void DropAmmo() {
        // Example: DropFrequency 3, ammo multiplier 0.5 and drop rate 1 give (int)(3 − 1.5) = 1, a
        // drop every death. With a multiplier of 0 a drop comes every third death. Max(1, …) keeps
        // the modulo off zero.
        int freq = Mathf.Max(1, (int)(DropFrequency - DropFrequency * PlayerUpgrades.GetAmmoDropMultiplier() * GlobalGameSettings.difficulty.ammoDropRate));
        if ((dropCounter % freq) == 0) {
            // The search starts at a random slot and wraps, taking the first hidden pickup.
            int start = Random.Range(0, ItemDropList.Length);

            for (int i = start; i < ItemDropList.Length + start; i++) {
                int n = i % ItemDropList.Length;

                if (!ItemDropList[n].renderer.enabled) {
                    if (SafeDrop) {
                        // Inside a safe area the pickup appears under the enemy at its own height.
                        ItemDropList[n].gameObject.transform.position = new Vector3(transform.position.x, ItemDropList[n].gameObject.transform.position.y, transform.position.z);
                    } else {
                        //sets the position for the object being spawned to the last safe position (just outside the unsafe zone)
                        ItemDropList[n].gameObject.transform.position = new Vector3(transform.position.x, ItemDropList[n].gameObject.transform.position.y, transform.position.z);

                        //access the data associated with the pick up and passes the start and destination variables to be interpolated
                        pickup = ItemDropList[n].GetComponent<PickUp>();

                        // In an unsafe zone the pickup gets a start and target so it can move to
                        // the last safe position.
                        pickup.StartPos = new Vector3(transform.position.x, ItemDropList[n].gameObject.transform.position.y, transform.position.z);
                        pickup.TargetPos = new Vector3(LastSafeDropPos.x, ItemDropList[n].gameObject.transform.position.y, LastSafeDropPos.z);

                        //resets the interpolation variable for classes inheriting from pickup that have special logic in their update functions (Cash for example)
                        pickup.InterpolationTimer = 0;
                    }
                    ItemDropList[n].gameObject.renderer.enabled = true;
                    // The counter moves only when a pickup is placed or on an off turn, so a death
                    // with a full pool retries on the next death.
                    dropCounter++;
                    break;
                }
            }
        } else {
            dropCounter++;
        }
    }

    [RPC]
    private void RPCTakeDamage(int amount, string name, Vector3 dir, Vector3 pos, float push, int who, int with, NetworkViewID viewID) {
        // Rebuilds the hit from the RPC arguments and refreshes the player arrays if they are
        // stale.
        DamageInfo info = new DamageInfo();
        info.Amount = amount;
        info.Name = name;
        info.ImpactDirection = dir;
        info.HitPosition = pos;
        info.PushbackForce = push;
        info.Who = (GameStatistics.Who)who;
        info.With = (GameStatistics.With)with;
        if (playerObjects == null || myCharCounter != Player.CharCounter) {
            GetPlayers();
        }

        // get correct player for this hit
        NetworkView nwv;
        // If no view ID matches, Sender stays null, TakeDamage credits the local player, and index
        // 0 is used for the kill notice.
        int playerIndex = 0;
        for (int i = 0; i < playerObjects.Length; i++) {
            nwv = playerObjects[i].networkView;
            if (nwv != null && nwv.viewID == viewID) {
                info.Sender = playerObjects[i];
                playerIndex = i;
                break;
            }
        }

        TakeDamage(info);
        // The kill is reported to the matched player, with headshot count and weapon, so that
        // player's stats can be updated.
        if (info.TargetDied) {
            if (players != null && players[playerIndex] != null)
                players[playerIndex].TargetDied(info.Headshots, who, with);
            Player.Instance.CheckForLicenseDrop(GlobalGameSettings.difficulty.enemyDropRate);
        }
    }

    [RPC]
    private void RPCPlayBlood(Vector3 hitPosition) {
        // A burst already playing isn't restarted.
        if (!Blood.isPlaying) {
            Blood.transform.position = hitPosition;
            Blood.Play();
        }
    }

    private void GetPlayers() {
        // Re-links player to the current playerObject, or leaves it null if playerObject isn't in
        // the new list. The stored CharCounter lets Update spot changes.
        player = null;
        playerObjects = UnityHelper.GetPlayers();
        players = new Player[playerObjects.Length];
        for (int i = 0; i < players.Length; i++) {
            players[i] = playerObjects[i].GetComponent<Player>();
            if (playerObjects[i] == playerObject) {
                player = players[i];
            }
        }
        myCharCounter = Player.CharCounter;
    }
}
