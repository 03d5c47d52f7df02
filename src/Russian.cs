/*
 * Runs one boss enemy: its stats, its network sync, its damage handling and its reward payout.
 * Awake gathers the dancer objects and builds a state machine with one state object per
 * RussianAIState value. Start, which Restart also calls, derives health and attack damage from the
 * multipliers and enters Appear. After that, Update on the owning peer picks the nearest visible
 * player and ticks the current state. Damage taken on a non-server client is forwarded to the
 * server by RPC, and only the server or an offline game changes health, pays rewards and runs
 * death. The state classes drive movement and effects through the internal helpers here, and the
 * owner mirrors visual changes to other peers by RPC.
 */
using UnityEngine;
using System.Collections.Generic;

public class Russian : BaseEnemy
{
    internal const bool CanInterupt = true;
    /// <summary>
    /// Values go to the state machine as ints through SetAIState, and the Action property casts
    /// them back. The state array built in Awake lists its state objects in this same order, so
    /// keep the two in step when adding a state.
    /// </summary>
    public enum RussianAIState
    {
        Appear,
        Attack,
        Prepare,
        Charge,
        ChargeAttack,
        Recover,
        Hide,
        Dancers,
        Dead,
        PathBlocker,
        Grab,
    };

    //Stats
    public int MaxHealth;

    public float ChargeSpeed;
    public float ChargeLoadTime;
    public float ChargeTurnSpeed;
    public float DefaultTurnSpeed;
    /// <summary>
    /// This height is added to both ends of each sight line in CanSeePlayer when eye height is
    /// requested. It does not affect the distance used to pick the closest player.
    /// </summary>
    public float EyeHeight = 1.0f;
    /// <summary>
    /// This becomes the NavMeshAgent speed while walking in the Attack and PathBlocker states.
    /// </summary>
    public float SpeedWalk = 2.5f;
    public float WalkAnimSpeed = 1.0f;
    /// <summary>
    /// Base score for the kill. Die doubles it if any headshot landed and scales it by the round
    /// multiplier before splitting it among participants.
    /// </summary>
    public int Score;
    public int Experience;
    /// <summary>
    /// Split among participants by damage share. Unlike score and experience, it is not scaled by
    /// the round multiplier.
    /// </summary>
    public int CashReward;
    /// <summary>
    /// When set, its hash is sent to every participant on death, whatever their share.
    /// </summary>
    public LicenseReferenceAsset OtherReward;
    public int DamageToInterupt;
    /// <summary>
    /// Start scales Damage into attackDamage. Range sets how close the boss must get to swing and
    /// to land a hit.
    /// </summary>
    public WeaponStats Weapon;

    //Objects
    public GameObject[] Dancers;
    public GameObject Skin;
    public Animation AnimList;
    public Animation TimedEventAnimation;
    public ParticleSystem Blood;
    public GameObject SmokeScreen;

    public SoundEffect SndSmokeScreen;
    public SoundEffect SndAttack;
    public SoundEffect SndHit;
    public SoundEffect SndDeath;
    public SoundEffect SndParry;
    public SoundEffect SndQTBtn;
    public AudioSource SlowMotion;

    //Animations
    public AnimationClip IdleAnim;
    public AnimationClip AppearAnim;
    public AnimationClip HideAnim;
    public AnimationClip DeathAnim;
    public AnimationClip WalkAnim;
    public AnimationClip HitAnim;
    public AnimationClip AttackAnim;
    public AnimationClip PrepareChargeAnim;
    public AnimationClip ChargeAnim;
    public AnimationClip ChargeAttackAnim;
    public AnimationClip RecoverAnim;

    //AI
    public Vector3 FailSafeSpawnPoint;

    public string recoverAnim;

    public CharacterController Collisions;
    public NavMeshAgent NavAgent;
    public EventSender OnDeathNotifier;
    public LayerMask testCollision;

    /// <summary>
    /// SetTarget stores it with y forced to 0.
    /// </summary>
    internal Vector3 Target;
    /// <summary>
    /// Current target. CanSeePlayer replaces it each Update with the nearest visible living player;
    /// the disconnect handlers null it so it is looked up again.
    /// </summary>
    internal GameObject player;
    /// <summary>
    /// These two arrays are parallel and filled together by GetPlayers: players[i] is the
    /// Dead.Player component of playerObjects[i], or null when that object has none.
    /// </summary>
    internal GameObject[] playerObjects;
    internal Dead.Player[] players;
    /// <summary>
    /// Reset to 0 by every SetAIState call. FixedUpdate increments it only while the animation
    /// component is enabled, so it counts fixed ticks since the last state request.
    /// </summary>
    internal int FixedCounter;
    internal GenericStateMachine<Russian> stateMachine;
    /// <summary>
    /// Sum of head hits. RussianStateAppear resets it to 0 on each Enter.
    /// </summary>
    internal int headshotDamage;
    internal Vector3 dissapearPosition;
    internal int attackDamage;
    internal AnimationState walkAnim;
    /// <summary>
    /// Awake hides this renderer; it stays hidden until the Appear state calls
    /// SetModelVisiblity(true).
    /// </summary>
    internal SkinnedMeshRenderer model;

    int currentHealth;
    internal int headshotCount;
    /// <summary>
    /// Time of the last hit that produced blood and sound; hits inside 0.5 s of it get no feedback.
    /// </summary>
    float timeAtLastDamage = 0;
    /// <summary>
    /// Health at the last Start. AddParticipantDamage measures each attacker's share against it.
    /// </summary>
    int StartHealth;
    /// <summary>
    /// Unity calls OnEnable before the first Start. This flag keeps that first OnEnable from
    /// running Restart, so Start runs only once on spawn.
    /// </summary>
    bool hasStarted = false;

    /// <summary>
    /// Object the PathBlocker state walks to and attacks. It is set by PathBlocker(GameObject).
    /// </summary>
    internal GameObject pathBlocker;

    RussianAIState Action
    {
        get
        {
            return (RussianAIState)stateMachine.GetCurrentState();
        }
    }

    /// <summary>
    /// Besides building the states, this caches the renderer, the player, the audio source and the
    /// dancers.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        model = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();

        // for better control i temporary disable it
        // because ppl can see the first 2 frames of an animation
        // when deactivating a big group of enemies
        // this prevents it ^0^
        model.enabled = false;
        player = UnityHelper.GetPlayer();

        Sound = gameObject.GetComponent("AudioSource") as AudioSource;

        //Dancers
        Transform adds = GameObject.Find("Enemys/BossAdds").transform;
        Dancers = new GameObject[adds.childCount];
        for (int i = 0; i < Dancers.Length; ++i)
        {
            Dancers[i] = adds.transform.GetChild(i).gameObject;
        }

        // There is one entry per RussianAIState value, in the same order as the enum.
        GenericState<Russian>[] states = new GenericState<Russian>[]	
    	{
            new RussianStateAppear(),
            new RussianStateAttack(),
            new RussianStatePrepare(),
            new RussianStateCharge(),
            new RussianStateChargeAttack(),
            new RussianStateRecover(),
            new RussianStateHide(),
            new RussianStateDancers(Dancers),
            new RussianStateDead(),
            new RussianStatePathBlocker(),
            new RussianStateGrab()
        };
        stateMachine = new GenericStateMachine<Russian>(states);

        dissapearPosition = transform.position;
    }

    /// <summary>
    /// This also runs on every Restart, so health, damage and headshot count return to their
    /// starting values. For example, MaxHealth 1000 with a health multiplier of 1.5 gives 1500.
    /// </summary>
    internal void Start()
    {
        hasStarted = true;
        currentHealth = StartHealth = Mathf.RoundToInt(MaxHealth * HealthMultiplier(false));
        attackDamage = Mathf.RoundToInt(Weapon.Damage * DamageMultiplier(true));
        headshotCount = 0;

        //disable navmesh agent
        NavAgent.enabled = false;

        //Appear
        SetAIState(RussianAIState.Appear);

        GameStatistics.OnBoss();

        DisableAllDancers();

        // GetMaxHealth uses the same formula as the line above, so the bar starts at 1.0 unless
        // the multiplier changed in between.
        float healthProc = (float)currentHealth / (float)GetMaxHealth(); // health bar
        WaveManager.BossPercentage = healthProc;
    }

    /// <summary>
    /// This is recomputed on each call, so the health bar ratio always uses the current multiplier
    /// rather than StartHealth.
    /// </summary>
    int GetMaxHealth()
    {
        return Mathf.RoundToInt((MaxHealth) * BaseEnemy.HealthMultiplier(false));
    }
    /// <summary>
    /// Nothing is repositioned here; entering Appear again is what moves the boss.
    /// </summary>
    void Restart()
    {
        //Reposition
        Start();
    }

    void OnEnable()
    {
        //Restart
        if (hasStarted) Restart();
    }

    /// <summary>
    /// Hits during Dead or Grab are ignored. Blood, the hit sound and the hit animation are
    /// throttled to one per 0.5 s. For example, hits at 1.0, 1.3 and 1.6 s give feedback at 1.0 and
    /// 1.6 only, because timeAtLastDamage moves only when feedback plays.
    /// </summary>
    void TakeDamage(DamageInfo damageInfo)
    {
        //if already dead, dont let my health drop seperatly on every client. wun not!
        if (Action == RussianAIState.Dead || Action == RussianAIState.Grab)
        {
            return;
        }

        damageAccumulator.accumulate(damageInfo.HitPosition, damageInfo.Amount);

        damageInfo.Who = GameStatistics.Who.Boss;
        //Hit

        if (damageInfo.Name == "Head")
        {
            headshotDamage += damageInfo.Amount;
            headshotCount++;
        }

        damageInfo.Headshots = headshotCount;

        float hitDelta = Time.time - timeAtLastDamage;
        if (hitDelta > 0.5f)
        {
            if (!Blood.isPlaying)
            {
                //the rpc should be called only once, and not everytime,TakeDamage gets called!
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

        // A connected non-server peer never touches health. It sends the hit to the server
        // together with its own player's view ID, and RPCTakeDamage on the server runs this method
        // again through the else branch.
        if (ConnectionController.IsConnected && !Network.isServer)
        {
            NetworkView nView = player.GetComponent<NetworkView>();
            networkView.RPC("RPCTakeDamage", RPCMode.Server, damageInfo.Amount, damageInfo.Name, damageInfo.ImpactDirection, damageInfo.HitPosition, damageInfo.PushbackForce, (int)damageInfo.Who, (int)damageInfo.With, nView.viewID);
        }
        else
        {
            float damage = damageInfo.Amount;
            damage /= GetNetworkMultiplier();

            // Truncating to int and clamping keep health at 0 or above. For example, health 30 and
            // damage 45.7 become min(30, 45) = 30, so health ends at 0.
            currentHealth -= System.Math.Min(currentHealth, (int)damage);

            if (ConnectionController.IsConnected && networkView.isMine)
            {
                WaveManager.BossPercentage = (float)currentHealth / (float)GetMaxHealth();
                networkView.RPC("RPCSetBossHealthProcentage", RPCMode.Others, WaveManager.BossPercentage);
            }
            else if (!ConnectionController.IsConnected)
            {
                WaveManager.BossPercentage = (float)currentHealth / (float)GetMaxHealth();
            }

            GameObject attacker = null;

            // On the server, the attacker is the sender that RPCTakeDamage resolved, or the
            // current target when none was found. Offline, the local player is always credited.
            if (ConnectionController.IsConnected && Network.isServer)
            {
                if (damageInfo.Sender == null)
                {
                    attacker = player;
                }
                else
                {
                    attacker = damageInfo.Sender as GameObject;
                }
            }
            else
            {
                attacker = Dead.Player.Instance.gameObject;
            }

            damageTypes.onDamage(damageInfo.With);

            // Credit uses the raw amount, before the network divisor applied to health.
            AddParticipantDamage(attacker, damageInfo.Amount, StartHealth);

            //is she ded?
            if (currentHealth < 1)
            {
                Die();

                damageInfo.TargetDied = true;

                Dead.Player.Instance.CheckForLicenseDrop(GlobalGameSettings.difficulty.bossDropRate, true);
            }
            else if (hitDelta > 0.5f && Action != RussianAIState.Charge && Action != RussianAIState.Attack)
            {
                PlayAnimation(HitAnim.name, AnimationType.CrossFade, 0f);
            }

            float healthProc = (float)currentHealth / (float)GetMaxHealth(); // health bar
            WaveManager.BossPercentage = healthProc;
        }
    }

    /// <summary>
    /// Both hitbox and agent are disabled before Dead is entered. Each participant then gets their
    /// damage share of score, experience and cash. For example, Score 500 with a headshot, round
    /// multiplier 1.2 and share 0.25 gives (2 × 500 × 1.2) × 0.25 = 300 score.
    /// </summary>
    void Die()
    {
        //Disable Hitbox
        Collisions.enabled = false;

        //Disable NavMesh
        NavAgent.enabled = false;

        SetAIState(RussianAIState.Dead);

        //distribute the final reward!
        Dictionary<GameObject, float> participants = GetParticipantPercentage();

        if (participants.Count > 0)
        {

            int mulMute = 1;
            float finalReward = CashReward;

            if (headshotCount > 0)
            {
                mulMute = 2;
            }

            float computedReward = (mulMute * Score) * GetRoundMultiplier(false);
            float finalXP = Experience * GetRoundMultiplier(false);
            float finalCash = finalReward;

            foreach (KeyValuePair<GameObject, float> entry in participants)
            {
                // Casting to int truncates each participant's score and experience. Cash stays a
                // float.
                int participantReward = (int)(computedReward * entry.Value);
                int participantXp = (int)(finalXP * entry.Value);

                float participantCash = finalCash * entry.Value;

                if (OtherReward != null)
                {
                    entry.Key.SendMessage("RewardByLicenseReference", OtherReward.Hash, SendMessageOptions.DontRequireReceiver);
                }

                entry.Key.SendMessage("AddScore", participantReward, SendMessageOptions.DontRequireReceiver);
                entry.Key.SendMessage("AddExperience", participantXp, SendMessageOptions.DontRequireReceiver);
                entry.Key.SendMessage("AddCash", participantCash, SendMessageOptions.DontRequireReceiver);

                //Flurry Bossopedia
                Dictionary<string, string> logArgs = new Dictionary<string, string>();
                // The log entries record the totals, not this participant's share.
                logArgs.Add("Participant", entry.Key.name);
                logArgs.Add("Wave", WaveManager.Wave.ToString());
                logArgs.Add("Time", Time.realtimeSinceStartup.ToString());
                logArgs.Add("HeadshotCount", headshotCount.ToString());

                logArgs.Add("TotalScore", computedReward.ToString());
                logArgs.Add("TotalXp", finalXP.ToString());
                logArgs.Add("Cash", finalCash.ToString());
                FlurryApi.LogEventWithParams("Russian killed", logArgs);
                // END
            }
        }
        // This runs even when there were no participants, so the next fight starts with an empty
        // tally.
        ResetParticipantPercentage();
    }

    /// <summary>
    /// The request is dropped when the straight navmesh line to the current player is blocked. It
    /// is also ignored while the boss is in Attack, PathBlocker, Recover or Prepare.
    /// </summary>
    public void PathBlocker(GameObject blocker)
    {
        RussianAIState action = Action;

        if (!FreePathPlayer())
        {
            return;
        }

        if (action != RussianAIState.Attack && action != RussianAIState.PathBlocker && action != RussianAIState.Recover && action != RussianAIState.Prepare)
        {
            pathBlocker = blocker;
            SetAIState(RussianAIState.PathBlocker);
        }
    }

    /// <summary>
    /// NavMesh.Raycast returns true when it meets a navmesh edge between the two points. So this
    /// returns true only when the straight line from the boss to the player stays on walkable
    /// navmesh.
    /// </summary>
    internal bool FreePathPlayer()
    {
        NavMeshHit hit;
        bool pathInvalid = NavMesh.Raycast(transform.position, player.transform.position, out hit, NavAgent.walkableMask);

        return !pathInvalid;
    }

    void FixedUpdate()
    {
        if (Dead.Player.SharedInfo_RequireRestart)
        {
            // Restart re-enters Appear and resets health on any tick where the shared flag is set.
            Restart();
        }

        if (!animation.enabled)
        {
            return;
        }

        ++FixedCounter;
    }

    /// <summary>
    /// Each early return waits a whole frame. The player lookup and the player list refresh (done
    /// when CharCounter changes) happen on separate frames before the AI ticks again.
    /// </summary>
    void Update()
    {
        if (ConnectionController.IsConnected && !networkView.isMine)
        {
            return;
        }

        if (player == null)
        {
            player = UnityHelper.GetPlayer();
            return;
        }

        if (players == null || myCharCounter != Dead.Player.CharCounter)
        {
            GetPlayers();
            return;
        }

        if (GameTime.IsPaused())
        {
            return;
        }

        if (!animation.enabled)
        {
            return;
        }

        // The result is not used. The call is here to retarget player to the nearest visible
        // player before the state runs.
        CanSeePlayer(transform.position, true);

        stateMachine.Update(this);
    }

    /// <summary>
    /// This always returns true. Its effect is to set player to the closest living player that
    /// passes all three sight lines, and to leave it unchanged when none does. Only players within
    /// 10000 units can be chosen.
    /// </summary>
    internal bool CanSeePlayer(Vector3 fromPosition, bool eyeHeight)
    {
        //get players
        if (players == null)
        {
            GetPlayers();
        }

        float closestDistance = 10000.0f;

        for (int i = 0; i < playerObjects.Length; ++i)
        {
            if (players[i] == null)
            {
                continue;
            }

            if (players[i] == Dead.Player.Instance)
            {
                //dont attack us if we have no health
                if (Dead.Player.Instance.CurHealth < 1)
                {
                    continue;
                }
            }
            else if (players[i].characterModel != null && !players[i].characterModel.IsAlive())
            {
                continue;
            }

            Vector3 ourPosition = fromPosition;
            Vector3 playerPosition = players[i].transform.position;

            float distance = (ourPosition - playerPosition).magnitude;

            if (eyeHeight)
            {
                //Add EyeHight
                playerPosition.y += EyeHeight;
                ourPosition.y += EyeHeight;
            }

            // The sight lines ignore layers 8 through 11.
            int layerMask = ~((1 << 8) | (1 << 9) | (1 << 10) | (1 << 11));

            //can we see the player
            if (Physics.Linecast(ourPosition, playerPosition, layerMask))
            {
                continue;
            }

            // The two extra lines, offset 0.2 units to each side, make partly covered players
            // count as hidden. Any blocked line skips that player.
            Vector3 traceOffset = transform.right * 0.2f;

            if (Physics.Linecast(ourPosition + traceOffset, playerPosition + traceOffset, layerMask))
            {
                continue;
            }

            if (Physics.Linecast(ourPosition - traceOffset, playerPosition - traceOffset, layerMask))
            {
                continue;
            }

            if (distance < closestDistance)
            {
                closestDistance = distance;
                player = playerObjects[i];
            }
        }
        return true;
    }

    internal void SetTarget(Vector3 target)
    {
        // Setting the destination is skipped while the agent is off. Target still keeps the value.
        Target.Set(target.x, 0, target.z);

        if (NavAgent.enabled)
        {
            NavAgent.SetDestination(Target);
        }
    }

    internal void SetAIState(RussianAIState action)
    {
        SetAIState(action, false);
    }

    /// <summary>
    /// The counter is reset before every request, whether or not the state machine actually
    /// switches.
    /// </summary>
    internal void SetAIState(RussianAIState action, bool force)
    {
        FixedCounter = 0;

        stateMachine.SetState(this, (int)action, force);
    }

    /// <summary>
    /// v is a per-second velocity and is scaled by the frame time here. Returns true only when the
    /// move touched nothing.
    /// </summary>
    internal bool MoveTo(Vector3 v)
    {
        v *= Time.deltaTime;

        // REMOVE FALLING MECHANISM
        v.y = -transform.position.y;

        CollisionFlags collisionFlags = Collisions.Move(v);

        return collisionFlags == CollisionFlags.None;
    }

    internal void DisableAllDancers()
    {
        // Only the owner or an offline game switches the dancers off.
        if (!ConnectionController.IsConnected || networkView.isMine)
        {
            foreach (GameObject go in Dancers)
            {
                UnityHelper.SetActive(go, false);
            }
        }
    }

    /// <summary>
    /// Does nothing when no smoke object is assigned. On activation the smoke is detached from the
    /// boss, placed at the location and turned toward the local player. Receivers run this through
    /// the RPC, but with isMine false they do not send it again.
    /// </summary>
    internal void DoSmokeEffect(bool activate, Vector3 location)
    {
        if (!SmokeScreen)
        {
            return;
        }

        if (activate)
        {
            SmokeScreen.transform.parent = null;
            SmokeScreen.transform.position = location;

            if (Dead.Player.Instance != null)
            {
                SmokeScreen.transform.LookAt(Dead.Player.Instance.transform);
            }
        }

        UnityHelper.SetActive(SmokeScreen.gameObject, activate);


        if (ConnectionController.IsConnected && networkView.isMine)
        {
            networkView.RPC("RPCDoSmokeEffect", RPCMode.Others, activate, location);
        }
    }
    internal void SetModelVisiblity(bool visible)
    {
        if (model == null)
        {
            return;
        }

        //Switch the renderer
        model.enabled = visible;

        // Every peer updates the renderer, but only the owner or an offline game changes the agent
        // and hitbox.
        if (!ConnectionController.IsConnected || networkView.isMine)
        {
            NavAgent.enabled = visible;
            Collisions.enabled = visible;
        }

        // sync
        if (ConnectionController.IsConnected && networkView.isMine)
        {
            networkView.RPC("RPCSModelVisibility", RPCMode.Others, visible);
        }
    }

    /// <summary>
    /// The animation is applied locally first and then mirrored to the other peers by the owner.
    /// </summary>
    internal void SetWalkAnimation(float animationSpeed, bool charge)
    {
        RPCSetWalkAnimation(animationSpeed, charge);

        // sync
        if (ConnectionController.IsConnected && networkView.isMine)
        {
            networkView.RPC("RPCSetWalkAnimation", RPCMode.Others, animationSpeed, charge);
        }
    }

    /*
    	 * NETWORK
    	 */

    [RPC]
    void RPCTakeDamage(int amount, string name, Vector3 dir, Vector3 pos, float push, int who, int with, NetworkViewID viewID)
    {
        DamageInfo info = new DamageInfo();
        info.Amount = amount;
        info.Name = name;
        info.ImpactDirection = dir;
        info.HitPosition = pos;
        info.PushbackForce = push;
        info.Who = (GameStatistics.Who)who;
        info.With = (GameStatistics.With)with;

        if (players == null)
        {
            GetPlayers();
        }

        NetworkView targetView;
        int playerIndex = 0;

        for (int i = 0; i < playerObjects.Length; ++i)
        {
            targetView = playerObjects[i].networkView;

            if (targetView != null && targetView.viewID == viewID)
            {
                info.Sender = playerObjects[i];
                playerIndex = i;
                break;
            }
        }

        TakeDamage(info);

        if (info.TargetDied)
        {
            if (players != null && players[playerIndex] != null)
            {
                players[playerIndex].TargetDied(info.Headshots, who, with);
            }

            Dead.Player.Instance.CheckForLicenseDrop(GlobalGameSettings.difficulty.bossDropRate, true);
        }
    }

    [RPC]
    void RPCPlayBlood(Vector3 hitPosition)
    {
        //dont spam blood, if we already play blood.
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
    /// Types not listed here play nothing.
    /// </summary>
    protected override void PlaySoundType(SoundTypes type)
    {
        SoundEffect typeEffect = null;
        switch (type)
        {
            case SoundTypes.Attack:
                typeEffect = SndAttack;
                break;
            case SoundTypes.Death:
                typeEffect = SndDeath;
                break;
            case SoundTypes.Hit:
                typeEffect = SndHit;
                break;
            case SoundTypes.SmokeScreen:
                typeEffect = SndSmokeScreen;
                break;

        }

        if (typeEffect != null)
        {
            PlayRandomSound(typeEffect, false);
        }
    }

    [RPC]
    private void RPCSetWalkAnimation(float speed, bool charge)
    {
        if (charge)
        {
            walkAnim = AnimList[ChargeAnim.name];
        }
        else
        {
            walkAnim = AnimList[WalkAnim.name];
        }

        walkAnim.speed = speed;
    }

    [RPC]
    void RPCDeactivateMyself()
    {
        transform.gameObject.SetActive(false);
        Collisions.enabled = false;
    }

    [RPC]
    void RPCDoSmokeEffect(bool activate, Vector3 location)
    {
        DoSmokeEffect(activate, location);
    }
    [RPC]
    void RPCSModelVisibility(bool visible)
    {
        SetModelVisiblity(visible);
    }

    /// <summary>
    /// Clearing both makes Update look up the player and then the player list again on the next
    /// frames. The two handlers below do the same.
    /// </summary>
    void OnPlayerDisconnected(NetworkPlayer netWorkPlayer)
    {

        //refind player.
        player = null;
        players = null;
    }

    void OnPlayerConnected(NetworkPlayer networkPlayer)
    {

        //refind player.
        player = null;
        players = null;
    }

    void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        //refind player.
        player = null;
        players = null;
    }

    /// <summary>
    /// Rebuilds the parallel arrays and records CharCounter, which Update compares to detect when
    /// the player set changed.
    /// </summary>
    void GetPlayers()
    {
        playerObjects = UnityHelper.GetPlayers();

        players = new Dead.Player[playerObjects.Length];

        for (int i = 0; i < players.Length; ++i)
        {
            players[i] = playerObjects[i].GetComponent<Dead.Player>();
        }

        myCharCounter = Dead.Player.CharCounter;
    }
}
