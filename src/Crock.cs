/*
 * Drives a boss enemy. It keeps the boss's health, rewards, player targeting, bat minions and
 * network sync, and hands its moment-to-moment behaviour to a state machine of CrockState objects
 * that call back into it. Awake builds that machine, caches components and collects the bats.
 * Start places the boss at a spawn point, resets health and enters Spawn, and it runs again on
 * re-enable or restart. Each Update, on the owning or offline peer only, retargets the nearest
 * visible player and ticks the current state. Hits go through TakeDamage, which forwards them to
 * the server on a networked client and otherwise lowers health, publishes the boss health fraction
 * and calls Die.
 */
using System;
using System.Collections; using System.Collections.Generic; using UnityEngine;
using Dead;

[RequireComponent(typeof(CharacterController), typeof(NavMeshAgent))]
public class Crock : BaseEnemy
{
    #region Inspector values

    public float SpeedWalk = 3f;
    public float SpeedCharge = 15f;
    public int MaxHealth;
    public int Score;
    public int Experience;
    public int CashReward;
    public WeaponStats Weapon;
    public int HitReactionFrequency = 4; // how often the Hit reaction is performed, lower value = more often 
    public float EyeHeight = 1f; // Guesstimated height between Crockgras collision focal point and his eyes

    public Animation AnimList;
    /// <summary>
    /// Movement clip whose speed SetWalkAnimation drives; it points at either the Walk clip or
    /// ChargeAnim.
    /// </summary>
    internal AnimationState walkAnim;
    public float WalkAnimSpeed = 1f;
    public float ChargeAnimSpeed = 5f;
    public AnimationClip ChargeAnim;

    public ParticleSystem Blood;

    public SoundEffect SndAttack, SndHit, SndDeath, SndCharge, SndQTAttack1, SndQTAttack2, SndQTWin, SndQTFail, SndQTButton;
    public AudioSource QuickTimeBGMusic;

    public bool EnableCharging = true;
    /// <summary>
    /// Bounds in seconds for the random delay before a charge, passed to the Attack state in Awake.
    /// </summary>
    public float MinChargeDelay = 7f;
    public float MaxChargeDelay = 12f;

    public CharacterController Collisions;
    public NavMeshAgent NavAgent;

    /// <summary>
    /// Refilled in Awake from the children of the Enemys/BatZombies object, replacing any inspector
    /// value.
    /// </summary>
    public GameObject[] Bats;

    public Animation TimedEventAnimation;

    public EventSender OnDeathNotifier;

    #endregion

    #region Internal

    // squad support

    internal Vector3 Target;
    /// <summary>
    /// Current target: Awake fetches a default, and CanSeePlayer switches it to the nearest player
    /// it can see.
    /// </summary>
    internal GameObject player = null;
    /// <summary>
    /// playerObjects and players are parallel arrays built by GetPlayers, and an entry in players
    /// is null when that object has no Player component. Connection events clear both, so Update
    /// rebuilds them.
    /// </summary>
    internal GameObject[] playerObjects = null;
    internal Player[] players = null;
    internal int FixedCounter = 0; // counted up in FixedUpdate, used for delayed reactions


    /// <summary>
    /// Weapon damage scaled by DamageMultiplier and rounded, computed in Start.
    /// </summary>
    internal int attackDamage;

    /// <summary>
    /// Obstacle named by the last PathBlocker call; the PathBlocker state walks to it and attacks
    /// it until it is null or inactive.
    /// </summary>
    internal GameObject pathBlocker;

    #endregion

    #region Old stuff (disregard)

	/// <summary>
	/// Holds the states built in Awake; Update ticks it and SetAIState switches it.
	/// </summary>
	internal GenericStateMachine<Crock> stateMachine = null;
    private int currentHealth;
    /// <summary>
    /// Time of the last hit that passed the half-second throttle in TakeDamage.
    /// </summary>
    private float timeAtLastDamage;
	/// <summary>
	/// Hits on the part named Head since Start; any headshot doubles the score paid out in Die.
	/// </summary>
	private int headshotCount;
    private int StartHealth;
    private bool hasStarted = false;

    /// <summary>
    /// Parent object at Awake. The spawn manager uses it to pick a spawn point, and the Charge
    /// state logs its name.
    /// </summary>
    public GameObject categoryType { get; private set; }

    public GameObject Skin;

    #endregion

    #region Public methods, properties

    /// <summary>
    /// Current state as CrockAIState, cast from the state machine's current state.
    /// </summary>
    private CrockAIState Action
    {
		get { return (CrockAIState)stateMachine.GetCurrentState(); }
    }

    #endregion

    #region Built in methods (awake, start, update etc.)

    protected override void Awake()
    {
        base.Awake();

		player = UnityHelper.GetPlayer();
		GetPlayers();
		Sound = (AudioSource)gameObject.GetComponent("AudioSource");
		
		// States are registered in the order Spawn, Attack, Hit, Dead, Charge, Grab, PathBlocker.
		// SetAIState selects among them by the CrockAIState value cast to int, and Action casts
		// the current state back.
		GenericState<Crock>[] states = new GenericState<Crock>[]{
			new CrockStateSpawn(),
			new CrockStateAttack(MinChargeDelay, MaxChargeDelay),
			new CrockStateHit(),
			new CrockStateDead(),
			new CrockStateCharge(),
			new CrockStateGrab(),
			new CrockStatePathBlocker()};

		stateMachine = new GenericStateMachine<Crock>(states);

        // Inspector references are optional; missing ones fall back to components on this object,
        // and RequireComponent guarantees the controller and agent exist.
        if(AnimList == null)
            AnimList = animation;

        if(Collisions == null)
            Collisions = GetComponent<CharacterController>();

        if(NavAgent == null)
            NavAgent = GetComponent<NavMeshAgent>();

        // looping animations
        AnimList["Walk"].wrapMode = WrapMode.Loop;
        // Walk and Idle loop so states can leave them running indefinitely.
        AnimList["Idle"].wrapMode = WrapMode.Loop;

        walkAnim = AnimList["Walk"];

        if (transform.parent != null)
            categoryType = transform.parent.gameObject;

        // Creates the shared spawn manager on BaseEnemy the first time any instance wakes.
        InitalizeStaticReferences();

        // init bats
        Transform batTransform = GameObject.Find("Enemys/BatZombies").transform;
        // Bats are that object's direct children in child order, and SpawnBat activates the first
        // inactive one.
        Bats = new GameObject[batTransform.childCount];
        for (int i = 0; i < Bats.Length; i++)
        {
            Bats[i] = batTransform.transform.GetChild(i).gameObject;
        }

        // Bats begin inactive; they are switched on one at a time by the Attack state.
        DisableAllBats();
    }

    private void InitalizeStaticReferences()
    {
        if (BaseEnemy.SpawnManager == null)
        {
            BaseEnemy.SpawnManager = new CSpawnManager();
        }
    }

	private void Start()
    {
        // Marks that Start has run, so OnEnable reruns it on later activations and resets the boss
        // after a respawn.
        hasStarted = true;
        // The agent stays off while the transform moves to the spawn point. Only the offline or
        // owning peer positions the boss and turns the agent back on; on other peers it stays
        // disabled.
        NavAgent.enabled = false;
        
        if (!ConnectionController.IsConnected || networkView.isMine)
        {
            SpawnPoint spawnPoint = SpawnManager.getSpawnPoint(categoryType);
            if (spawnPoint != null)
            {
                transform.position = spawnPoint.transform.position;
            }

            NavAgent.enabled = true;
            if (spawnPoint != null && spawnPoint.setFacing)
            {
                transform.rotation = spawnPoint.transform.rotation;
            }
        }

        // Health is MaxHealth scaled by HealthMultiplier and rounded, e.g. 1000 × 1.25 = 1250.
        // StartHealth keeps that value as the reference for participant damage shares.
        currentHealth = StartHealth = Mathf.RoundToInt(MaxHealth * HealthMultiplier(false));
        attackDamage = Mathf.RoundToInt((float)Weapon.Damage * DamageMultiplier(true));

	    headshotCount = 0;
        
        // Entering Spawn also resets FixedCounter through SetAIState.
        SetAIState(CrockAIState.Spawn);
		GameStatistics.OnBoss();

        // we always start by disabling all bats in case of respawning...
        DisableAllBats();
        // Publishes the full-health fraction, normally 1, to WaveManager.BossPercentage.
        float procentHealth = (float)currentHealth / (float)GetMaxHealth();
        WaveManager.BossPercentage = procentHealth;
    }

    /// <summary>
    /// Recomputes the same rounded value as StartHealth, so the health fraction stays within 0..1
    /// while the multiplier is unchanged since Start.
    /// </summary>
    private int GetMaxHealth()
    {
        float t = HealthMultiplier(false);
        int i = Mathf.RoundToInt(MaxHealth * t);
        return i;
    }

    private void Restart()
    {
        Start();
    }

    /// <summary>
    /// Skips the first enable, which comes before Start; later activations restart the boss.
    /// </summary>
    private void OnEnable()
    {
        if (hasStarted) Start();
    }

    /// <summary>
    /// Works in stages. Effects and headshot counting happen on whichever peer takes the hit. A
    /// networked client then forwards the hit to the server, while the server or offline game
    /// applies the damage, credits the sender and either kills the boss or may play a hit reaction.
    /// </summary>
    private void TakeDamage(DamageInfo damageInfo)
    {
		// Ignore damage when we're in these states
		if(Action == CrockAIState.Dead || Action == CrockAIState.Grab)
			return;

        damageInfo.Who = GameStatistics.Who.Boss;

        // The accumulator is fed every hit, including hits that are then forwarded to the server.
        damageAccumulator.accumulate(damageInfo.HitPosition, damageInfo.Amount);

		if(damageInfo.Name == "Head")
			headshotCount++;

        // Headshots carries the running total, which RPCTakeDamage later passes to TargetDied.
        damageInfo.Headshots = headshotCount;

        // Hits within 0.5 s of the last accepted one skip blood and the hit-reaction roll but
        // still deal damage.
        float timeDiff = (Time.time - timeAtLastDamage);

        if (timeDiff > 0.5f)
        {
            if (!(Blood.isPlaying))
            {
                // The owner mirrors the blood effect to other peers; a blood effect already
                // playing is not restarted.
                if (ConnectionController.IsConnected && networkView.isMine)
                {
                    networkView.RPC("RPCPlayBlood", RPCMode.Others, damageInfo.HitPosition);
                }
                Blood.transform.position = damageInfo.HitPosition;
                Blood.Play();
            }

            timeAtLastDamage = Time.time;
        }

        // A networked client does not apply damage itself. It sends the hit with the view ID of
        // the object in player to the server, whose RPCTakeDamage rebuilds it and calls back in
        // here.
        if (ConnectionController.IsConnected && !Network.isServer)
	    {
            NetworkView networkView1 = player.GetComponent<NetworkView>();
	        networkView.RPC("RPCTakeDamage", RPCMode.Server, 
				damageInfo.Amount, damageInfo.Name, damageInfo.ImpactDirection, 
				damageInfo.HitPosition, damageInfo.PushbackForce, (int)damageInfo.Who, (int)damageInfo.With, 
                networkView1.viewID);
	    }
	    else
	    {

            // Applied damage is divided by the network multiplier, while AddParticipantDamage
            // below records the undivided Amount against StartHealth.
            float damageAmount = damageInfo.Amount;
            damageAmount /= GetNetworkMultiplier();

            // Math.Min stops health going below 0: 30 health and a 50 hit leave 0, which triggers
            // Die below.
            currentHealth -= Math.Min(currentHealth, (int)damageAmount);

            // The owner sends the new fraction to the other peers, and offline it is only stored.
            // E.g. 600 of 1250 gives 0.48.
            if (ConnectionController.IsConnected && networkView.isMine)
            {
                WaveManager.BossPercentage = (float)currentHealth / (float)GetMaxHealth();
                networkView.RPC("RPCSetBossHealthProcentage", RPCMode.Others, WaveManager.BossPercentage);
            }
            else if(!ConnectionController.IsConnected)
            {
                WaveManager.BossPercentage = (float)currentHealth / (float)GetMaxHealth();
            }
            GameObject sender;
            // On a networked server the credit goes to the sender found by RPCTakeDamage, falling
            // back to the current target; otherwise it goes to the local player.
            if (ConnectionController.IsConnected && Network.isServer)
            {
                if (damageInfo.Sender == null)
                {
                    sender = player;
                }
                else
                {
                    sender = damageInfo.Sender as GameObject;
                }
            }
            else
            {
                sender = Player.Instance.gameObject;
            }
            damageTypes.onDamage(damageInfo.With);
            AddParticipantDamage(sender, damageInfo.Amount, StartHealth);

            // Health below 1 means dead: Die pays rewards, and TargetDied lets RPCTakeDamage
            // notify the killer.
            if (currentHealth < 1)
            {
                Die();
                damageInfo.TargetDied = true;
                Player.Instance.CheckForLicenseDrop(GlobalGameSettings.difficulty.bossDropRate, true);
            }
            else if (timeDiff > 0.5f)
            {
                // Integer Random.Range excludes its upper bound. With HitReactionFrequency 4 the
                // roll is 0..3 and reacts only on 3, one throttled hit in four; a value of 1
                // reacts every time. Charging and grabbing are never interrupted.
                if (Action != CrockAIState.Charge
                    && Action != CrockAIState.Grab
                    && UnityEngine.Random.Range(0, HitReactionFrequency) == HitReactionFrequency - 1)
                {
                    SetAIState(CrockAIState.Hit);
                }
            }
            // Stored again for every peer that applies damage, whichever branch above ran.
            float procentHealth = (float)currentHealth / (float)GetMaxHealth();
            WaveManager.BossPercentage = procentHealth;           
        }
    }

    /// <summary>
    /// Disables collision and navigation and enters Dead. It then pays each participant their
    /// fraction of score, experience and cash, and clears the participation record.
    /// </summary>
    private void Die()
    {
        Collisions.enabled = false;
        NavAgent.enabled = false;
        
        SetAIState(CrockAIState.Dead);

        // Maps each damaging player to their share of the damage; nothing is paid out when it is
        // empty.
        Dictionary<GameObject, float> participants = GetParticipantPercentage();
        if (participants.Count > 0)
        {
    		int headshotBonus = 1;
    		float levelCashReward   = this.CashReward;

            if (headshotCount > 0)
                headshotBonus = 2;

            // Totals scale by the round multiplier, and score doubles on any headshot. E.g. Score
            // 100, one headshot and multiplier 1.5 give 300, and a participant with share 0.25
            // gets 75.
            float totalScore = (float)headshotBonus * (float)Score * GetRoundMultiplier(false);
            float totalXp = Experience * GetRoundMultiplier(false);
            float cashReward = levelCashReward * GetRoundMultiplier(false);

            foreach (KeyValuePair<GameObject, float> p in participants)
            {
                // Score and experience shares are truncated to int; the cash share stays a float.
                int scoreShare = (int)(totalScore * p.Value);
                int xpShare = (int)(totalXp * p.Value);
                float cashShare = cashReward * p.Value;

                // DontRequireReceiver lets a participant without these methods ignore the reward.
                p.Key.SendMessage("AddScore", scoreShare, SendMessageOptions.DontRequireReceiver);
                p.Key.SendMessage("AddExperience", xpShare, SendMessageOptions.DontRequireReceiver);
                p.Key.SendMessage("AddCash", cashShare, SendMessageOptions.DontRequireReceiver);

                // Logs one analytics event per participant with wave, time, headshots and totals;
                // its Cash entry is the base CashReward, not the scaled amount.
                Dictionary<string, string> flurryKillParameters = new Dictionary<string, string>();
                flurryKillParameters.Add("Participant", p.Key.name);
                flurryKillParameters.Add("Wave", WaveManager.Wave.ToString());
                flurryKillParameters.Add("Time", Time.realtimeSinceStartup.ToString());
                flurryKillParameters.Add("HeadshotCount", headshotCount.ToString());
                flurryKillParameters.Add("TotalScore", totalScore.ToString());
                flurryKillParameters.Add("TotalXp", totalXp.ToString());
                flurryKillParameters.Add("Cash", levelCashReward.ToString());
                FlurryApi.LogEventWithParams("Crock killed", flurryKillParameters);
            }
        }
        ResetParticipantPercentage();
    }

    /// <summary>
    /// Called when a door wants the crock to go that path instead of reaching the player    
    /// </summary>
    public void PathBlocker(GameObject blocker)
    {
        // Door requests are ignored while reacting to a hit or grabbing. They are also ignored
        // during Attack when the navmesh line to the player is already open.
        CrockAIState state = Action;
        if (state == CrockAIState.Hit || state == CrockAIState.Grab)
            return;
        if (state == CrockAIState.Attack && FreePathPlayer())
            return;

        pathBlocker = blocker;

        SetAIState(CrockAIState.PathBlocker);
    }


    /// <summary>
    /// Checks whether the path to the player is free, so the crock can move on to look for him
    /// </summary>
    internal bool FreePathPlayer()
    {
        NavMeshHit hit;
        // NavMesh.Raycast returns true when the line, limited to area mask 1, hits a navmesh edge
        // before the player, so the result is inverted.
        bool path = NavMesh.Raycast(transform.position, player.transform.position, out hit, 1);
        return !path;
    }

    private void FixedUpdate()
    {
        // The shared restart flag reruns Start on every fixed step while it stays set.
        if (Player.SharedInfo_RequireRestart)
        {
            Restart();
        }

        // FixedCounter only advances while the Animation component is enabled. SetAIState resets
        // it, so it counts fixed steps since the last state change.
        if (!animation.enabled)
            return;

        FixedCounter++;
    }

    private void Update()
    {
        // Only the owning peer, or an offline game, runs the AI; other peers follow by RPC.
        if (ConnectionController.IsConnected && !networkView.isMine)
        {
            return;
        }

        // Missing player data is reloaded and the frame skipped, so the AI resumes one frame after
        // each refresh.
        if (player == null)
        {
            player = UnityHelper.GetPlayer();
            return;
        }

        // myCharCounter holds Player.CharCounter from the last GetPlayers, so a change in that
        // counter rebuilds the arrays.
        if (players == null || myCharCounter != Player.CharCounter)
        {
            GetPlayers();
            return;
        }
        
        if (GameTime.IsPaused())
            return;

        if (!animation.enabled)
            return;

        // Retargets player to the nearest visible living player before the state runs; the return
        // value is not used here.
        CanSeePlayer(transform.position, true);

		stateMachine.Update(this);
    }

    /// <summary>
    /// Sets a new goal for the Crock to move towards
    /// </summary>
    internal void SetTarget(Vector3 target)
    {
        // The target is flattened to height 0 and stored. The agent receives it only while
        // enabled, so states that disable the agent keep Target without moving.
        Target.Set(target.x, 0f, target.z);

        if (NavAgent.enabled)
            NavAgent.SetDestination(Target);
    }
    
	/// <summary>
	/// Sets a new state for the Crock
	/// </summary>
	internal void SetAIState(CrockAIState action)
	{
		SetAIState(action, false);
	}

    /// <summary>
	/// Sets a new state for the Crock
	/// </summary>
	internal void SetAIState(CrockAIState action, bool force)
    {
        // reset frame counter
        FixedCounter = 0;

		// Resetting first gives the new state a fresh count; force is passed through unchanged to
		// the state machine.
		stateMachine.SetState(this, (int)action, force);
    }

    /// <summary>
    /// Checks every living player and makes the nearest one with clear sight the current target;
    /// when none is visible, player stays as it was. It returns true in every case.
    /// </summary>
    internal bool CanSeePlayer(Vector3 fromPosition, bool eyeHeight)
    {
        if (players == null)
            GetPlayers();

        float targetDistance = 10000;

        // playerObjects and players are indexed together. Null entries and dead players are
        // skipped, checking the local player by CurHealth and others by their character model.
        for (int i = 0; i < playerObjects.Length; i++)
        {
            if (players[i] == null)
                continue;
            // skip dead players
            if (players[i] == Player.Instance)
            {
                if (Player.Instance.CurHealth < 1)
                {
                    continue;
                }
            }
            else
            {
                if (players[i].characterModel != null)
                {
                    if (!players[i].characterModel.IsAlive())
                        continue;
                }
            }

            Vector3 crockPos = fromPosition;
            Vector3 playerPos = playerObjects[i].transform.position;
            // Distance is measured before the eye-height shift, which raises both ends by the same
            // amount.
            float distance = (crockPos - playerPos).magnitude;

            // fix (height) positions if we should base the difference on eyes
            if (eyeHeight)
            {
                playerPos.y += EyeHeight;
                crockPos.y += EyeHeight;
            }

            // raycast, distance
            int mask = ~(1 << 8 | 1 << 9 | 1 << 10 | 1 << 11);
            // The mask includes every layer except 8 through 11, so objects on those layers never
            // block sight.
            bool block = Physics.Linecast(crockPos, playerPos, mask);
            if (!block)
            {
                // more raycasts, make sure the raycast to the players isn't exactly parallel to eachother, e.g. the player could barely not getting hit
                Vector3 right = transform.right * 0.2f;
                // The side lines are offset 0.2 units along the boss's right axis. All three lines
                // must be clear, and the closest such player wins against a starting cap of 10000.
                bool blockRight = Physics.Linecast(crockPos + right, playerPos + right, mask);
                bool blockLeft = Physics.Linecast(crockPos - right, playerPos - right, mask);

                if (!blockRight && !blockLeft && distance < targetDistance)
                {
                    targetDistance = distance;
                    player = playerObjects[i];
                }
            }            
        }            
        
        return true;            
    }

    internal bool CanSpawnBat()
    {
        for (int i = 0; i < Bats.Length; i++)
        {
            if (!UnityHelper.IsActive(Bats[i]))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Spawns one invactive bat, if there are any bats available. No message is sent if no bat was available.
    /// </summary>
    internal void SpawnBat()
    {
        GameObject bat = null;

        for (int i = 0; i < Bats.Length; i++)
        {
            if (!UnityHelper.IsActive(Bats[i]))
            {
                bat = Bats[i];
                break;
            }
        }

        if (bat == null)
            return;

        // Activates the bat locally; a networked owner also registers it with WaveManager.
        UnityHelper.SetActive(bat, true);
        if (ConnectionController.IsConnected && networkView.isMine)
        {
            WaveManager.instance.ActivateThis(bat);
        }
    }

    /// <summary>
    /// Disabled all bats
    /// </summary>
    internal void DisableAllBats()
    {
        // Only the offline or owning peer deactivates bats.
        if (!ConnectionController.IsConnected || networkView.isMine)
        {
            for (int i = 0; i < Bats.Length; i++)
            {
                UnityHelper.SetActive(Bats[i], false);
            }
        }
    }

    /// <summary>
    /// Plays the walking animation but also routes the animation to all network objects
    /// </summary>
    internal void SetWalkAnimation(float animationSpeed, bool charge)
    {
        // Applies the change locally first, then the owner repeats it on the other peers by RPC.
        RPCSetWalkAnimation(animationSpeed, charge);

        if (ConnectionController.IsConnected && networkView.isMine)
        {
            networkView.RPC("RPCSetWalkAnimation", RPCMode.Others, animationSpeed, charge);
        }
    }

    [RPC]
    private void RPCTakeDamage(int amount, string name, Vector3 dir, Vector3 pos, float push,
        int who, int with, NetworkViewID viewID)
    {
        DamageInfo info = new DamageInfo();
        info.Amount = amount;
        info.Name = name;
        info.ImpactDirection = dir;
        info.HitPosition = pos;
        info.PushbackForce = push;

        info.Who = (GameStatistics.Who)who;
        info.With = (GameStatistics.With)with;

        // Maps the sender's view ID to a player index. If none matches, Sender stays null and
        // index 0 is used for the kill notice, while TakeDamage credits the current target.
        if (players == null)
            GetPlayers();

        NetworkView nv;

        int playerIndex = 0;
        for (int i = 0; i < playerObjects.Length; i++)
        {
            nv = playerObjects[i].networkView;
            if (nv != null)
            {
                if (nv.viewID == viewID)
                {
                    info.Sender = playerObjects[i];
                    playerIndex = i;
                    break;
                }
            }
        }

        TakeDamage(info);

        if (info.TargetDied)
        {
            // find sender
            if (players != null && players[playerIndex] != null)
            {
                // The player at that index is told of the kill, with the headshot total that
                // TakeDamage stored.
                players[playerIndex].TargetDied(info.Headshots, who, with);
            }
            Player.Instance.CheckForLicenseDrop(GlobalGameSettings.difficulty.bossDropRate, true);
        }

    }

    [RPC]
    private void RPCPlayBlood(Vector3 hitPosition)
    {
        if (!(Blood.isPlaying))
        {
            Blood.transform.position = hitPosition;
            Blood.Play();
        }
    }
    [RPC]
    private void RPCSetBossHealthProcentage(float procent)
    {
        WaveManager.BossPercentage = procent;
    }

    #region Sound methods

    /// <summary>
    /// Maps a sound type to its effect; types without a case, or effects left unset, play nothing.
    /// </summary>
    protected override void PlaySoundType(SoundTypes type)
    {       
        SoundEffect randomSound = null;

        switch (type)
        {
            case SoundTypes.Attack:
                randomSound = SndAttack;
                break;
            case SoundTypes.Death:
                randomSound = SndDeath;
                break;
            case SoundTypes.Hit:
                randomSound = SndHit;
                break;
            case SoundTypes.Charge:
                randomSound = SndCharge;
                break;
        }
                
        if (randomSound != null)
            PlayRandomSound(randomSound, false);
    }

    [RPC]
    private void RPCSetWalkAnimation(float speed, bool charge)
    {
        if (charge)
        {
            // walkAnim switches between the charge clip and Walk, and only the chosen clip's speed
            // is set.
            walkAnim = AnimList[ChargeAnim.name];
        }
        else
        {
            walkAnim = AnimList["Walk"];
        }
        walkAnim.speed = speed;
    }

    [RPC]
    private void RPCDeactivateMyself()
    {
        transform.gameObject.SetActive(false);
        Collisions.enabled = false;
    }

    #endregion

    #endregion 

    #region Networking and Players

    /// <summary>
    /// Any connection change drops the cached player data, and Update rebuilds it over the next
    /// frames.
    /// </summary>
    private void OnPlayerDisconnected(NetworkPlayer netWorkPlayer)
    {
        player = null;
        players = null;
    }
    private void OnPlayerConnected(NetworkPlayer networkPlayer)
    {
        player = null;
        players = null;
    }
    private void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        player = null;
        players = null;
    }

    /// <summary>
    /// Gets all players and their counter in the scene
    /// </summary>
    private void GetPlayers()
    {
        // players[i] is read from playerObjects[i], and myCharCounter records the counter so
        // Update can detect a change.
        playerObjects = UnityHelper.GetPlayers();
        players = new Player[playerObjects.Length];
        for (int i = 0; i < players.Length; i++)
        {
            players[i] = playerObjects[i].GetComponent<Player>();
        }
        myCharCounter = Player.CharCounter;
    }
    #endregion
}
