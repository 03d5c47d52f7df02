/*
 * Runs one boss rat enemy from spawn to death, including its share of networked play. Awake builds
 * a state machine of six states, and Start places the rat at a spawn point (only on the owner or
 * offline), scales its health and damage, then enters the Spawn state. Each frame on the owner,
 * Update refreshes the cached player lists, retargets the nearest visible player and ticks the
 * state machine. Damage enters through TakeDamage: a connected non-server peer forwards it to the
 * server through RPCTakeDamage, and the server or an offline game subtracts health. That path also
 * publishes WaveManager.BossPercentage, records each player's damage share and calls Die, which
 * pays rewards in proportion to those shares.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Dead;

/// <summary>
/// Awake falls back to these components when m_collisions or m_navAgent are left unassigned in the
/// inspector.
/// </summary>
[RequireComponent(typeof(CharacterController), typeof(NavMeshAgent))]
public class BossRat : BaseEnemy
{
    /// <summary>
    /// Sound per event type, chosen by PlaySoundType when another peer asks for a sound by its type
    /// number.
    /// </summary>
    [Serializable]
    public class Sounds
    {
        public SoundEffect attack;
        public SoundEffect hit;
        public SoundEffect death;
        public SoundEffect roar;

    }

    /// <summary>
    /// Base tuning values: Start scales maxHealth by HealthMultiplier, and Die scales score, xp and
    /// reward by the round multiplier.
    /// </summary>
    [Serializable]
    public class Stats
    {
        public int maxHealth;
        public int score;
        public int xp;
        public int reward;

        public float walkSpeed;

        /// <summary>
        /// The hit reaction chance is one in this many. TakeDamage draws Random.Range(0, n) and
        /// reacts only on n - 1, so 4 gives 25% per throttled hit, 1 reacts every time and 0 never
        /// reacts.
        /// </summary>
        public int hitReactionFrequency = 4;

        /// <summary>
        /// This and maxRoarDelay are passed to the BossRatStateAttack constructor in Awake.
        /// </summary>
        public float minRoarDelay;
        public float maxRoarDelay = 100.0f;

        /// <summary>
        /// When CanSeePlayer is called with eyeHeight true, both ends of its line casts are raised
        /// by this amount.
        /// </summary>
        public float eyeHeight = 1.0f;
        public float walkAnimSpeed = 1.0f;
        public float attackRange = 1.0f;
	

    }

    #region Members
    public CharacterController m_collisions;
    public Animation m_animList;
    public Animation m_timedEventAnimation;
    public NavMeshAgent m_navAgent;
    public ParticleSystem m_blood;

    public WeaponStats m_weapon;
    public Sounds m_sounds;
    public Stats m_stats;
    public EventSender m_onDeath;

    /// <summary>
    /// Awake fills it with six states. SetAIState picks a state by the BossRatAIState value cast to
    /// int, and Action casts the current state back to that enum.
    /// </summary>
    internal GenericStateMachine<BossRat> m_stateMachine;

    internal AnimationState m_walkAnim;
    internal Vector3 m_target;
    /// <summary>
    /// This is the current target, switched by CanSeePlayer to the nearest player in clear sight.
    /// It is also the credited participant when a server-side hit has no sender, and its view ID is
    /// what a client forwards with damage. The network callbacks null it so Update fetches it
    /// again.
    /// </summary>
    internal GameObject m_player;
    /// <summary>
    /// m_playerObjects and m_players are parallel arrays with the same length and order, both
    /// rebuilt together by GetPlayers.
    /// </summary>
    internal GameObject[] m_playerObjects;
    internal Player[] m_players;

    /// <summary>
    /// Counts physics ticks since the last state change: SetAIState resets it to 0 and FixedUpdate
    /// adds one per tick while animation is enabled.
    /// </summary>
    internal int m_fixedCounter = 0;

    internal int m_attackDamage;
    private int m_currentHealth;
    /// <summary>
    /// Updated only when a hit comes more than 0.5 s after the previous stored time, so blood
    /// effects and hit reactions fire at most once per such window.
    /// </summary>
    private float m_lastDamageTime;

    /// <summary>
    /// Counts hits on the part named "Head". Any non-zero count doubles the score paid out in Die.
    /// </summary>
    private int m_headshotCount;

    /// <summary>
    /// Health at spawn. It is the denominator for participant damage shares, so each share is a
    /// fraction of the starting health.
    /// </summary>
    private int StartHealth;
    /// <summary>
    /// Lets OnEnable rerun Start only after the first Start, so re-enabling a pooled rat resets it
    /// while the first enable does not run Start twice.
    /// </summary>
    private bool m_hasStarted = false;
    /// <summary>
    /// Stored by PathBlocker just before it switches to the PathBlocker state.
    /// </summary>
    internal GameObject m_blocker;

    #endregion

    /// <summary>
    /// Holds the same parent object that base.Awake stores in categoryType. Start passes it to the
    /// spawn manager to choose a spawn point.
    /// </summary>
    public GameObject m_categoryType {get; private set; }
    private BossRatAIState Action
    {
        get
        {
            return (BossRatAIState)m_stateMachine.GetCurrentState();
        }
    }

    #region UnityEventFunctions
    /// <summary>
    /// The order matters: m_stats must be set before the state machine is built, and the component
    /// fallbacks must run before m_animList is indexed.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_player = UnityHelper.GetPlayer();
        GetPlayers();

        Sound = gameObject.GetComponent("AudioSource") as AudioSource;

        m_stateMachine = new GenericStateMachine<BossRat>(new RatState[]
            {
                new BossRatStateSpawn(),
                new BossRatStateAttack(m_stats.minRoarDelay, m_stats.maxRoarDelay),
                new BossRatStateHit(),
                new BossRatStateDead(),
                new BossRatStateRoar(),
                new BossRatStatePathBlocker()
            });

        if (m_animList == null)
            m_animList = animation;

        if (m_collisions == null)
            m_collisions = GetComponent<CharacterController>();

        if (m_navAgent == null)
            m_navAgent = GetComponent<NavMeshAgent>();

        // Both "Walk" and "Idle" clips must exist on the Animation component, because a missing
        // clip makes the indexer return null and these lines throw.
        m_animList["Walk"].wrapMode = WrapMode.Loop;
        m_animList["Idle"].wrapMode = WrapMode.Loop;


        m_walkAnim = m_animList["Walk"];

        if (transform.parent != null)
        {
            m_categoryType = transform.parent.gameObject;
        }

        InitalizeStaticReferences();
    }

    /// <summary>
    /// SpawnManager is a static shared by all BaseEnemy subclasses, so only the first rat to wake
    /// creates it and later ones reuse it.
    /// </summary>
    private void InitalizeStaticReferences()
    {
        if (SpawnManager == null)
        {
            SpawnManager = new CSpawnManager();
        }
    }

    private void Start()
    {
        m_hasStarted = true;
        // The agent is off while the transform is moved to the spawn point, and only the owner or
        // offline instance turns it back on. Remote copies keep it off, and SetTarget then skips
        // SetDestination.
        m_navAgent.enabled = false;
        // spawn where it should
        SpawnPoint spawn = null;
        if (!ConnectionController.IsConnected || networkView.isMine)
        {
            spawn = SpawnManager.getSpawnPoint(m_categoryType);
            if (spawn != null)
            {
                transform.position = spawn.transform.position;
            }
            m_navAgent.enabled = true;
            if (spawn != null && spawn.setFacing)
            {
                transform.rotation = spawn.transform.rotation;
            }
        }

        // HealthMultiplier(false) leaves out the connection count. For example, with maxHealth
        // 1000 and WaveManager.Rounds 2, the round multiplier is 1 + 2 * 0.5 = 2, which gives 2000
        // when the skull and difficulty multipliers are both 1.
        m_currentHealth = StartHealth = Mathf.RoundToInt(m_stats.maxHealth * HealthMultiplier(false));

        // DamageMultiplier defaults to includeNetwork true, so the damage grows with connections:
        // two connections multiply it by 1 + 2 * 0.8 = 2.6.
        m_attackDamage = Mathf.RoundToInt(m_weapon.Damage * DamageMultiplier());
        m_headshotCount = 0;
        SetAIState(BossRatAIState.Spawn);

        GameStatistics.OnBoss();


        // Current health equals the maximum here, so the boss bar starts at 1 when the multipliers
        // are unchanged since the line above.
        float procent = (float)m_currentHealth / (float)GetMaxHealth();
        WaveManager.BossPercentage = procent;
    }

    /// <summary>
    /// Recomputed from the current multipliers on each call instead of reading StartHealth, so the
    /// bar follows any change to rounds or settings.
    /// </summary>
    private int GetMaxHealth()
    {
        float healthMulti = HealthMultiplier(false);
        return Mathf.RoundToInt(m_stats.maxHealth * healthMulti);
    }
    private void Restart()
    {
        Start();
    }
    private void OnEnable()
    {
        // OnEnable also runs before the first Start, and the flag keeps Start from running early
        // then.
        if (m_hasStarted) Start();
    }
    #endregion

    #region AIObservable
    private void TakeDamage(DamageInfo damageInfo)
    {
        // Once dead, further hits are ignored, so rewards and the death handling run only once per
        // life.
        if (Action == BossRatAIState.Dead)
            return;

        damageInfo.Who = GameStatistics.Who.Boss;

        // The base class LateUpdate shows the total damage for the frame as one number and then
        // resets it.
        damageAccumulator.accumulate(damageInfo.HitPosition, (int)damageInfo.Amount);

        if (damageInfo.Name == "Head")
        {
            ++m_headshotCount;
        }
        damageInfo.Headshots = m_headshotCount;
        
        float delta = Time.time - m_lastDamageTime;


        // Blood and hit reactions are throttled. Hits that come 0.5 s or less after the stored
        // time still do damage but skip both.
        if(delta > 0.5f)
        {
            if(!m_blood.isPlaying)
            {
                // The owner mirrors the blood effect to the other peers. Remote copies play it
                // through RPCPlayBlood.
                if(ConnectionController.IsConnected && networkView.isMine)
                    networkView.RPC("RPCPlayBlood", RPCMode.Others, damageInfo.HitPosition);

                m_blood.transform.position = damageInfo.HitPosition;
                m_blood.Play();
            }
            m_lastDamageTime = Time.time;
        }
        

        // A connected client that is not the server applies no damage itself. It sends the hit to
        // the server with its own player's view ID, and RPCTakeDamage on the server uses that ID
        // to credit the right player.
        if (ConnectionController.IsConnected && !Network.isServer)
        {
            NetworkView playerView = m_player.GetComponent<NetworkView>();

            networkView.RPC("RPCTakeDamage", RPCMode.Server, damageInfo.Amount, damageInfo.Name,
                damageInfo.ImpactDirection, damageInfo.HitPosition, damageInfo.PushbackForce, (int)damageInfo.Who, (int)damageInfo.With, playerView.viewID);
        }
        else
        {
            float dmg = (float)damageInfo.Amount;

			// Damage is divided by the network multiplier and the result truncated. With 3
			// connections the divisor is 1 + 3 * 0.5 = 2.5, so 99 damage becomes 39.6 and then 39.
			dmg /= BaseEnemy.GetNetworkMultiplier();
			
			
            // Math.Min caps the loss at the remaining health, so health stops at 0 instead of
            // going negative.
            m_currentHealth -= Math.Min(m_currentHealth, (int)dmg);

            // The owner broadcasts the new bar fraction to the clients, while an offline game only
            // sets it locally.
            if (ConnectionController.IsConnected && networkView.isMine)
            {
                double bp = (double)m_currentHealth / (double)GetMaxHealth();

                WaveManager.BossPercentage = (float)bp;
                networkView.RPC("RPCSetBossHealthProcentage", RPCMode.Others, WaveManager.BossPercentage);
            }
            else if (!ConnectionController.IsConnected)
            {
                double bp = (double)m_currentHealth / (double)GetMaxHealth();

                WaveManager.BossPercentage = (float)bp;
            }



            //damage done from this player
            GameObject participant = null;
            // On the server, hits forwarded from clients carry a Sender set by RPCTakeDamage. The
            // server's own hits have no Sender and are credited to m_player. In an offline game
            // the local player gets the credit.
            if (ConnectionController.IsConnected && Network.isServer)
            {
                if (damageInfo.Sender == null)
                {
                    participant = m_player;
                }
                else
                {
                    participant = damageInfo.Sender as GameObject;
                }

            }
            else
            {
                participant = Player.Instance.gameObject;
            }
			
            damageTypes.onDamage(damageInfo.With);
			
            // Records the raw Amount, not the network-divided value, as a fraction of StartHealth.
            // For example, 100 against 2000 adds a share of 0.05.
            AddParticipantDamage(participant, damageInfo.Amount, StartHealth);
			
            if (m_currentHealth < 1)
            {
                Die();
                // RPCTakeDamage reads this flag after TakeDamage returns and then tells the
                // sending player about the kill.
                damageInfo.TargetDied = true;
                Player.Instance.CheckForLicenseDrop(GlobalGameSettings.difficulty.bossDropRate, true);

            }
            else
            {
                int hitDrawChance = m_stats.hitReactionFrequency;
                // The draw runs only when the 0.5 s throttle above also let blood play.
                if (delta > 0.5f && UnityEngine.Random.Range(0, hitDrawChance) == hitDrawChance - 1)
                {
                    SetAIState(BossRatAIState.Hit);
                }
            }

            double p = (double)m_currentHealth / (double)GetMaxHealth();
            WaveManager.BossPercentage = (float)p;
        }
    }

    /// <summary>
    /// Pays out and then clears the participant shares, so a later death of this rat starts again
    /// from nothing.
    /// </summary>
    private void Die()
    {
        //Stop Collisions
        m_collisions.enabled = false;

        m_navAgent.enabled = false;

        SetAIState(BossRatAIState.Dead);

        Dictionary<GameObject, float> participants = GetParticipantPercentage();

        if(participants.Count > 0)
        {
            int headshotBonus = 1;
            float cash = m_stats.reward;

            if(m_headshotCount > 0)
            {
                headshotBonus = 2;
            }
            // The full pool is split by share and truncated to int. For example, score 500 with a
            // headshot at round multiplier 2 gives 2000, and a participant with share 0.25 gets
            // 500 points.
            float scoreFull = headshotBonus * m_stats.score * GetRoundMultiplier(false);
            float xpFull = m_stats.xp * GetRoundMultiplier(false);
            float cashFull = cash * GetRoundMultiplier(false);

            foreach(var p in participants)
            {
                int score = (int)(scoreFull * p.Value);
                int xp =  (int)(xpFull * p.Value);
                float c = cashFull * p.Value;

                // RequireReceiver makes Unity log an error if a participant object has no
                // AddScore, AddExperience or AddCash handler.
                p.Key.SendMessage("AddScore", score, SendMessageOptions.RequireReceiver);
                p.Key.SendMessage("AddExperience", xp, SendMessageOptions.RequireReceiver);
                p.Key.SendMessage("AddCash", c, SendMessageOptions.RequireReceiver);

                var eventValues = new Dictionary<string, string>();
                eventValues.Add("Participant", p.Key.name);
                eventValues.Add("Wave", WaveManager.Wave.ToString());
                eventValues.Add("Time", Time.realtimeSinceStartup.ToString());
                eventValues.Add("HeadshotCount", m_headshotCount.ToString());
                eventValues.Add("TotalScore", scoreFull.ToString());
                eventValues.Add("TotalXp", xpFull.ToString());
                // This logs the base reward before the round multiplier, while the totals for
                // score and xp include it.
                eventValues.Add("Cash", cash.ToString());
                FlurryApi.LogEventWithParams("Boss Rat killed", eventValues);
            }
        }
        ResetParticipantPercentage();
    }

    /// <summary>
    /// Ignores blockers during a hit reaction, and also during an attack while the nav mesh path to
    /// the player is open. Otherwise it remembers the blocker and switches to the PathBlocker
    /// state.
    /// </summary>
    public void PathBlocker(GameObject blocker)
    {
        BossRatAIState action = Action;
        if (action == BossRatAIState.Hit)
        {
            return;
        }
        if (action == BossRatAIState.Attack && FreePathPlayer())
        {
            return;
        }

        m_blocker = blocker;
        SetAIState(BossRatAIState.PathBlocker);
    }

    internal bool FreePathPlayer()
    {
        NavMeshHit hit;
        // NavMesh.Raycast returns true when it hits an edge of the walkable area, so the negation
        // means the straight nav mesh line to the player is open.
        return !NavMesh.Raycast(transform.position, m_player.transform.position, out hit, m_navAgent.walkableMask);
    }
    #endregion

    #region AIType
    private void FixedUpdate()
    {
        // this extra work is really when the player has to reload...
        if (Player.SharedInfo_RequireRestart)
        {
            // Restart reruns Start, so the rat spawns again with full health.
            Restart();
        }

        #region UnityEventPorts
        if (!animation.enabled)
            return;
        #endregion

        ++m_fixedCounter;
    }

    private void Update()
    {
        // Only the owner, or an offline game, runs targeting and the state machine. Remote copies
        // follow through RPCs.
        if (ConnectionController.IsConnected && !networkView.isMine)
            return;
        if (m_player == null)
        {
            m_player = UnityHelper.GetPlayer();
            return;
        }

        // A change in Player.CharCounter means the roster changed. Each refresh returns early, so
        // the state machine waits a frame for valid player data.
        if (m_players == null || myCharCounter != Player.CharCounter)
        {
            GetPlayers();
            return;
        }
        
        if (GameTime.IsPaused())
            return;

        #region UnityEventPorts
        if (!animation.enabled)
            return;
        #endregion

        // The return value is unused. The call is made for its side effect of retargeting
        // m_player.
        CanSeePlayer(transform.position, true);
        m_stateMachine.Update(this);
    }

    internal void SetTarget(Vector3 target)
    {
        // The target's height is set to 0 before it goes to the nav agent, so only its horizontal
        // position is kept.
        m_target.Set(target.x, 0, target.z);
        if (m_navAgent.enabled)
            m_navAgent.SetDestination(m_target);
    }

    internal void SetAIState(BossRatAIState action)
    {
        SetAIState(action, false);
    }

    /// <summary>
    /// The force flag goes straight to the state machine, and every state change restarts the
    /// fixed-tick counter.
    /// </summary>
    internal void SetAIState(BossRatAIState action, bool force)
    {
        m_fixedCounter = 0;
        m_stateMachine.SetState(this, (int)action, force);
    }

    /// <summary>
    /// Skips players who are dead: the local player by CurHealth and others by
    /// characterModel.IsAlive. A player counts as seen only if three parallel line casts, the
    /// middle one and two offset 0.2 along the rat's right axis, are all unblocked. The nearest
    /// such player becomes m_player. If none is seen, m_player stays as it was, and the method
    /// returns true in every case.
    /// </summary>
    internal bool CanSeePlayer(Vector3 fromPosition, bool eyeHeight)
    {
        if (m_players == null)
            GetPlayers();
        float minDist = 10000.0f;
        for (int i = 0; i < m_playerObjects.Length; ++i)
        {
            if (m_players[i] == null)
                continue;
            if (m_players[i] == Player.Instance)
            {
                if (Player.Instance.CurHealth < 1)
                {
                    continue;
                }
            }
            else if (m_players[i].characterModel != null && !m_players[i].characterModel.IsAlive())
            {
                continue;
            }
            

            Vector3 start = fromPosition;  
            Vector3 target = m_playerObjects[i].transform.position;

            // The distance is measured before the eye-height raise. Players 10000 or more units
            // away are never chosen.
            float d = (start - target).magnitude;
            if (eyeHeight)
            {
                target.y += m_stats.eyeHeight;
                start.y += m_stats.eyeHeight;
            }

            int mask = -3841;
            if (!Physics.Linecast(start, target, mask))
            {
                Vector3 right = transform.right * 0.2f;
                if (!Physics.Linecast(start + right, target + right, mask) && !Physics.Linecast(start - right, target - right, mask)
                    && d < minDist)
                {
                    minDist = d;
                    m_player = m_playerObjects[i];
                }
            }
        }
        return true;
    }
	
    /// <summary>
    /// Sets what speed its animation should play at
    /// </summary>
    /// <param name="animationSpeed"></param>
    internal void SetWalkAnimation(float animationSpeed)
    {
        // sets the animation of the walk cycle
        RPCSetWalkAnimation(animationSpeed);

        // The change is applied locally first and then mirrored to the other peers by the owner.
        if (ConnectionController.IsConnected && networkView.isMine)
            networkView.RPC("RPCSetWalkAnimation", RPCMode.Others, animationSpeed);
    }


    #endregion

    #region Network RPC Implementation
    // Network communication implementations

    [RPC]
    private void RPCTakeDamage(int amount, string name, Vector3 dir, Vector3 pos, float push, int who, int with, NetworkViewID viewID)
    {

        // Runs on the server for hits forwarded by clients. It finds the sender whose network view
        // ID matches. If none matches, Sender stays null and playerIndex stays 0, so TakeDamage
        // credits m_player and a kill is reported to the first player.
        DamageInfo data = new DamageInfo();

        data.Amount = amount;
        data.Name = name;
        data.ImpactDirection = dir;
        data.HitPosition = pos;
        data.PushbackForce = push;
        data.Who = (GameStatistics.Who)who;
        data.With = (GameStatistics.With)with;

        if (m_players == null)
            GetPlayers();

        NetworkView tmp;
        int playerIndex = 0;
        for (int i = 0; i < m_playerObjects.Length; i++)
        {
            tmp = m_playerObjects[i].networkView;

            if (tmp != null && tmp.viewID == viewID)
            {
                data.Sender = m_playerObjects[i];
                playerIndex = i;
                break;
            }
        }

        TakeDamage(data);
        if (data.TargetDied)
        {
            if (m_players != null && m_players[playerIndex] != null)
            {
                m_players[playerIndex].TargetDied(data.Headshots, who, with);
            }
            Player.Instance.CheckForLicenseDrop(GlobalGameSettings.difficulty.bossDropRate, true);
        }
    }

    [RPC]
    private void RPCPlayBlood(Vector3 hitPosition)
    {
        // An effect that is already playing is not restarted or moved.
        if (!m_blood.isPlaying)
        {
            m_blood.transform.position = hitPosition;
            m_blood.Play();
        }
    }

    [RPC]
    void RPCSetBossHealthProcentage(float procent)
    {
        // Clients only mirror the bar value that the owner computed.
        WaveManager.BossPercentage = procent;
    }

    /// <summary>
    /// Sound types outside these four leave s null, so nothing plays.
    /// </summary>
    protected override void PlaySoundType(SoundTypes type)
    {
        SoundEffect s = null;
        switch (type)
        {
            case SoundTypes.Attack:
                s = m_sounds.attack;
                break;
            case SoundTypes.Death:
                s = m_sounds.death;
                break;
            case SoundTypes.Hit:
                s = m_sounds.hit;
                break;
            case SoundTypes.Roar:
                s = m_sounds.roar;
                break;
        }
        if (s != null)
            PlayRandomSound(s, false);
    }

    [RPC]
    private void RPCSetWalkAnimation(float speed)
    {
        // The walk clip state is fetched again before its speed is set, so this works even if
        // m_walkAnim was never assigned on this peer.
        m_walkAnim = m_animList["Walk"];
        m_walkAnim.speed = speed;
    }

    [RPC]
    private void RPCDeactivateMyself()
    {
        transform.gameObject.SetActive(false);
        m_collisions.enabled = false;
    }
    #endregion

    #region Deletion of PlayerObjects

    /// <summary>
    /// These three network callbacks clear the cached targets, and Update then refetches the player
    /// and the player lists.
    /// </summary>
    private void OnPlayerDisconnected(NetworkPlayer netWorkPlayer)
    {
        m_player = null;
        m_players = null;
    }

    private void OnPlayerConnected(NetworkPlayer networkPlayer)
    {
        m_player = null;
        m_players = null;
    }

    private void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        m_player = null;
        m_players = null;
    }
	

	
	/// <summary>
	/// refreshes the player objects information
	/// </summary>
	private void GetPlayers()
	{
        // Rebuilds both parallel arrays and stores the roster counter that Update compares
        // against.
        m_playerObjects = UnityHelper.GetPlayers();
        m_players = new Player[m_playerObjects.Length];
        for (int i = 0; i < m_players.Length; i++)
        {
            m_players[i] = m_playerObjects[i].GetComponent<Player>();
        }
        myCharCounter = Player.CharCounter;
	}

	#endregion // Deletion of player objects

}
