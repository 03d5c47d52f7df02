/*
 * Boss enemy that hides off-screen on Awake and drives its behaviour through five states indexed
 * by the integer value of LarvaKingAIState. Awake builds the states and collects the larva
 * children. Start, which also reruns on re-enable and on restart, sets scaled health and damage
 * and enters Spawn. Update refreshes line of sight and ticks the state machine only offline or on
 * the owning peer. TakeDamage either forwards a hit to the server by RPC, or lowers health, syncs
 * the boss health fraction and calls Die. Die splits score, experience and cash among participants
 * by their share of damage.
 */
using Dead;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof (CharacterController))]
public class LarvaKing : BaseEnemy 
{
	public float EyeHeight = 1.0f;
	public int MaxHealth;
	public GameObject[] Larvas;
	public int Score;
	public int Experience;
	public int CashReward;
	public LicenseReferenceAsset OtherReward;
	public WeaponStats Weapon;
	public WeaponProjectile SpitProjectile;
	
	public int HitReactionFrequency = 3;
	public bool canSeePlayer = true;
	
	public Animation AnimList;
	public ParticleSystem Blood;
	public SoundEffect SndAttack;
	public SoundEffect SndLarvaBelch;
	public SoundEffect SndProjectileLaunch;
	public SoundEffect SndHit;
	public SoundEffect SndDeath;
	public CharacterController Collisions;
	public SpawnPoint larvaSpawn;

	public EventSender OnDeathNotifier;
	
	internal Vector3 Target;
	/// <summary>
	/// Reads the state machine's index back as the enum. This relies on the state array order in
	/// Awake.
	/// </summary>
	private LarvaKingAIState Action { get { return (LarvaKingAIState)stateMachine.GetCurrentState(); } }
	
	internal GameObject player;
	internal GameObject[] playerObjects;
	internal Player[] players;
	/// <summary>
	/// Counts FixedUpdate ticks since the last SetAIState call, which resets it.
	/// </summary>
	internal int FixedCounter;
	internal GenericStateMachine<LarvaKing> stateMachine;
	internal Vector3 startPosition;
	internal Vector3 offScreenPosition;
	internal int attackDamage;
	
	private int currentHealth;
	private int headshotCount;
	private float timeAtLastDamage;
	
	/// <summary>
	/// StartHealth is the scaled health from Start, passed to AddParticipantDamage as the base for
	/// damage shares. hasStarted keeps OnEnable from running Start before Unity's first Start.
	/// </summary>
	private int StartHealth = 0;
	private bool hasStarted = false;

	protected override void Awake()
	{
		base.Awake();

		startPosition = transform.position;
		offScreenPosition = new Vector3(-10000.0f, -10000.0f, -10000.0f);
		// Keeps the boss out of view until LarvaKingStateSpawn.Show moves it to startPosition.
		transform.position = offScreenPosition;
		player = UnityHelper.GetPlayer();
		GetPlayers();
		Sound = GetComponent<AudioSource>();
		// The array order must match the LarvaKingAIState values, because SetAIState casts the
		// enum directly to an index.
		GenericState<LarvaKing>[] states = new GenericState<LarvaKing>[] {
			new LarvaKingStateSpawn(), new LarvaKingStateAttack( this ), new LarvaKingStateSummon(),
			new LarvaKingStateHit(), new LarvaKingStateDead()
		};
		stateMachine = new GenericStateMachine<LarvaKing>(states);

		if( AnimList == null ) {
			AnimList = animation;
		}
		
		if( Collisions == null ) {
			Collisions = GetComponent<CharacterController>();
		}
		
		AnimList["Idle"].wrapMode = WrapMode.Loop;
		
		if (ConnectionController.IsConnected)
		{
			// When connected, the larva spawn point is looked up by path. Offline, the value
			// already assigned to the field is used.
			larvaSpawn = GameObject.Find("Root/Level/SpawnPoints/Larvas").GetComponent<SpawnPoint>();
		}
		
		// Replaces the Larvas array with the children of "Enemys/Larvas" and moves each one to the
		// larva spawn point.
		Transform larvasTransform = GameObject.Find("Enemys/Larvas").transform;
		Larvas = new GameObject[larvasTransform.childCount];
		for (int i = 0; i < Larvas.Length; ++i)
		{
			Larvas[i] = larvasTransform.transform.GetChild(i).gameObject;
			Larvas[i].transform.position = larvaSpawn.transform.position;
		}

		// The owner allocates the spit projectile's view ID. Other peers request it from the
		// server in Start and receive it through RPCSetSpitViewId.
		if (ConnectionController.IsConnected && networkView.isMine)
		{
			NetworkView spitNetView = SpitProjectile.gameObject.GetComponent<NetworkView>();
			spitNetView.viewID = Network.AllocateViewID();
		}
	}
	
	private void Start()
	{
		hasStarted = true;
		// Health is scaled by HealthMultiplier. MaxHealth 1000 with a multiplier of 1.5 gives
		// 1500.
		currentHealth = StartHealth = Mathf.RoundToInt(MaxHealth * HealthMultiplier(false));
		attackDamage = Mathf.RoundToInt(Weapon.Damage * DamageMultiplier(true));
		headshotCount = 0;
		
		// Only the owner, or an offline game, hides the larvas.
		if (!ConnectionController.IsConnected || networkView.isMine)
		{
			foreach (GameObject o in this.Larvas)
			{
				UnityHelper.SetActive(o, false);
			}
		}
		
		if (ConnectionController.IsConnected && !networkView.isMine)
		{
			networkView.RPC("RPCRequestSpitViewId", RPCMode.Server);
		}
		
		SetAIState(LarvaKingAIState.Spawn);
		
		GameStatistics.OnBoss();
		
		// Both values come from the same formula, so the boss health bar starts at 1.0.
		float procentage = (float)currentHealth / (float)GetMaxHealth();
		WaveManager.BossPercentage = procentage;
	}
	
	private int GetMaxHealth()
	{
		return Mathf.RoundToInt(MaxHealth * HealthMultiplier(false));
	}
	
	private void Restart()
	{
		Start();
	}
	
	private void OnEnable()
	{
		// Unity calls OnEnable before the first Start, hence the guard. Later re-enables reset
		// health and go back to Spawn.
		if (hasStarted) Start();
	}
	
	internal void SetTarget(Vector3 target)
	{
		Target.Set(target.x, 0.0f, target.z);
	}

	internal void SetAIState(LarvaKingAIState action)
	{
		SetAIState(action, false);
	}
	
	internal void SetAIState(LarvaKingAIState action, bool force)
	{
		// The counter is reset even when SetState ignores a request for the current state.
		FixedCounter = 0;
		// Passing force as true re-enters the current state and runs its Exit and Enter again.
		stateMachine.SetState(this, (int)action, force);
	}
	
	public void FireProjectile(MonoBehaviour sender, Vector3 pos, Vector3 dir, int damage)
	{
		SpitProjectile.Fire(sender, pos, dir, damage);
		
		// The owner repeats each shot on the other peers.
		if (ConnectionController.IsConnected && networkView.isMine)
		{
			networkView.RPC("RPCFireProjectile", RPCMode.Others, pos, dir, damage);
		}
	}
	
	private void TakeDamage( DamageInfo damageInfo)
	{
		// Hits after death are ignored, so Die cannot run twice.
		if (Action == LarvaKingAIState.Dead) {
			return;
		}
		
		damageAccumulator.accumulate(damageInfo.HitPosition, damageInfo.Amount);
		
		damageInfo.Who = GameStatistics.Who.Boss;
		
		if (damageInfo.Name == "Head") {
			++headshotCount;
		}
		
		damageInfo.Headshots = headshotCount;
		
		// timeAtLastDamage only moves when more than 0.5 s has passed. Blood and hit reactions are
		// therefore limited to one per half second.
		float time = Time.time - timeAtLastDamage;
		if (time > 0.5f)
		{
			if (!Blood.isPlaying)
			{
				if (ConnectionController.IsConnected && networkView.isMine)
				{
					networkView.RPC("RPCPlayBlood", RPCMode.Others, damageInfo.HitPosition);
				}
				
				Blood.transform.position = damageInfo.HitPosition;
				Blood.Play();
			}
				
			timeAtLastDamage = Time.time;
		}
		
		// Non-server clients never change health. They send the hit to the server with their
		// player's view ID so the server can credit the damage.
		if (ConnectionController.IsConnected && !Network.isServer)
		{
			NetworkView playerNotwView = player.GetComponent<NetworkView>();
			
			networkView.RPC("RPCTakeDamage", RPCMode.Server, damageInfo.Amount, 
				damageInfo.Name, damageInfo.ImpactDirection, damageInfo.HitPosition, damageInfo.PushbackForce, 
				(int)damageInfo.Who, (int)damageInfo.With, playerNotwView.viewID);
		}
		else
		{
			float calculated_damage = damageInfo.Amount;
			
			calculated_damage /= GetNetworkMultiplier();
			
			// The damage is divided by the network multiplier, truncated and capped at the current
			// health. With 30 health, a hit of 50 subtracts 30, which leaves 0 and never a
			// negative value.
			currentHealth -= System.Math.Min(currentHealth, (int)calculated_damage);
			
			if (ConnectionController.IsConnected && networkView.isMine)
			{
				WaveManager.BossPercentage = (float)currentHealth / (float)GetMaxHealth();
				networkView.RPC("RPCSetBossHealthProcentage", RPCMode.Others, WaveManager.BossPercentage);
			}
			else if (!ConnectionController.IsConnected)
			{
				WaveManager.BossPercentage = (float)currentHealth / (float)GetMaxHealth();
			}
			
			GameObject sender = null;
			// The server credits the player resolved in RPCTakeDamage, or falls back to player.
			// Other cases credit the local player.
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

			// Below 1 health the boss dies. Otherwise, once past the throttle and not while
			// summoning, Random.Range(0, 3) == 2 triggers a hit reaction with the default
			// frequency, a one-in-three chance.
			if (currentHealth < 1) {
				Die();
				damageInfo.TargetDied = true;
				Player.Instance.CheckForLicenseDrop(GlobalGameSettings.difficulty.bossDropRate, true);
			} else if ((time > 0.5f) && (Action != LarvaKingAIState.Summon)) {
				if (Random.Range(0, HitReactionFrequency) == HitReactionFrequency-1) {
					SetAIState(LarvaKingAIState.Hit);
				}
			}
		}
	}
	
	private void Die()
	{
		Collisions.enabled = false;
		SetAIState(LarvaKingAIState.Dead);
		
		// Each participant's value is a fraction used to scale every reward.
		Dictionary<GameObject, float> participantPercentage = GetParticipantPercentage();
		if (participantPercentage.Count > 0)
		{
			int headShotCounter = 1;
			float cash = (float)CashReward;
			
			// Any headshot during the fight doubles the score for everyone.
			if (headshotCount > 0) {
				headShotCounter = 2;
			}
			
			// With Score 500, a headshot and a round multiplier of 1.2, total_score is 1200. A
			// participant holding 0.25 of the damage gets 300.
			float total_score = (headShotCounter * (float)Score) * GetRoundMultiplier(false);
			float total_xp = (float)Experience * GetRoundMultiplier(false);
			float total_cash = cash;
			
			foreach (KeyValuePair<GameObject, float> participant in participantPercentage)
			{
				int final_score = (int)(total_score * participant.Value);
				int final_xp = (int)(total_xp * participant.Value);
				float final_cash = total_cash * participant.Value;
				
				participant.Key.SendMessage("AddScore", final_score, SendMessageOptions.DontRequireReceiver);
				participant.Key.SendMessage("AddExperience", final_xp, SendMessageOptions.DontRequireReceiver);
				participant.Key.SendMessage("AddCash", final_cash, SendMessageOptions.DontRequireReceiver);
				
				if (OtherReward != null)
				{
					participant.Key.SendMessage("RewardByLicenseReference", OtherReward.Hash, SendMessageOptions.DontRequireReceiver);
				}

				Dictionary<string, string> analyticsDataAboutLarvaDeath = new Dictionary<string, string>();
				analyticsDataAboutLarvaDeath.Add("Participant", participant.Key.name);
				analyticsDataAboutLarvaDeath.Add("Wave", WaveManager.Wave.ToString());
				analyticsDataAboutLarvaDeath.Add("Time", Time.realtimeSinceStartup.ToString());
				analyticsDataAboutLarvaDeath.Add("HeadshotCount", headshotCount.ToString());
				analyticsDataAboutLarvaDeath.Add("TotalScore", total_score.ToString());
				analyticsDataAboutLarvaDeath.Add("TotalXp", total_xp.ToString());
				analyticsDataAboutLarvaDeath.Add("Cash", cash.ToString());
				FlurryApi.LogEventWithParams("LarvaKing killed", analyticsDataAboutLarvaDeath);
			}
		}
		
		// Clears the shares so a later death does not reuse them.
		ResetParticipantPercentage();
	}
	
	private void FixedUpdate()
	{
		if (ConnectionController.IsConnected && !networkView.isMine)
			return;
		
		// A shared restart request rerun Start, which resets health and returns to Spawn.
		if (Player.SharedInfo_RequireRestart) {
			Restart();
		}
		
		if (!animation.enabled) {
			return;
		}
		++FixedCounter;
	}
	
	private void Update()
	{
		if (ConnectionController.IsConnected && !networkView.isMine)
			return;
		
		if (player == null) {
			player = UnityHelper.GetPlayer();
			return;
		}
		
		// The player list is rebuilt when Player.CharCounter changes, and the AI waits one frame
		// to use the new arrays.
		if (players == null || myCharCounter != Player.CharCounter)
		{
			GetPlayers();
			return;
		}
		
		if (GameTime.IsPaused()) {
			return;
		}

		if (!animation.enabled) {
			return;
		}
		
		canSeePlayer = CanSeePlayer(transform.position, true);
		stateMachine.Update(this);
	}
	
	/// <summary>
	/// Returns true if any living player has three clear lines of sight. As a side effect it sets
	/// player to the nearest visible one.
	/// </summary>
	internal bool CanSeePlayer(Vector3 fromPosition, bool eyeHeight)
	{
		if (players == null || myCharCounter != Player.CharCounter)
		{
			GetPlayers();
		}
		
		bool[] sightseenArray = new bool[players.Length];
		
		// find the nearest one
		float nearestDistance = 10000;
		for (int i = 0; i < players.Length; ++i)
		{
			sightseenArray[i] = false;
			if (players[i] == null) {
				continue;
			}
			// The local player is checked by CurHealth, and remote players by their character
			// model.
			if (players[i] == Player.Instance) {
				if (Player.Instance.CurHealth < 1) {
					continue;
				}
			} else if (players[i].characterModel != null && !players[i].characterModel.IsAlive()) {
				continue;
			}
			
			Vector3 startLine = fromPosition;
			Vector3 lineEnd = playerObjects[i].transform.position;
			// The distance is taken before the eye-height offset, although both ends are raised
			// equally.
			float dist = (startLine - lineEnd).magnitude;
			
			if (eyeHeight) {
				lineEnd.y += EyeHeight;
				startLine.y += EyeHeight;
			}
			
			// Does not hit layers 8 to 11
			int layerMask = ~(15<<8);
			if (Physics.Linecast(startLine, lineEnd, layerMask)) {
				continue;
			}
			
			// check two other points with its width, to be able to see players when head has gone behind
			// and when legs have gone behind.
			
			Vector3 right = transform.right * 0.2f;
			
			if (Physics.Linecast(startLine + right, lineEnd + right, layerMask)) {
				continue;
			}
			
			if (Physics.Linecast(startLine - right, lineEnd - right, layerMask)) {
				continue;
			}
			
			sightseenArray[i] = true;
			
			if (dist < nearestDistance) {
				nearestDistance = dist;
				player = playerObjects[i];
			}
		}
		
		bool found = false;
		for (int i = 0; i < sightseenArray.Length; ++i) {
			if (sightseenArray[i]) {
				found = true;
			}
		}
		
		return found;
	}
	
	internal bool CanSpawnLarva()
	{
		// Returns true if at least one larva is inactive and can be spawned.
		foreach (GameObject larva in Larvas) {
			if (!UnityHelper.IsActive(larva)) {
				return true;
			}
		}
		return false;
	}

	[RPC]
	private void RPCTakeDamage(int amount, string name, Vector3 dir, Vector3 pos, float push, int who, int with, NetworkViewID viewID)
	{
		DamageInfo info = new DamageInfo();
		info.Amount = amount;
		info.Name = name;
		info.ImpactDirection = dir;
		info.HitPosition = pos;
		info.PushbackForce = push;
		info.Who = (GameStatistics.Who) who;
		info.With = (GameStatistics.With) with;
		
		if (players == null || myCharCounter != Player.CharCounter)
		{
			GetPlayers();
		}

		// Finds the attacker by matching the sent view ID. If nothing matches, Sender stays null
		// and the kill credit goes to index 0.
		int playerIndex = 0;
		for( int i = 0; i < playerObjects.Length; i++ )
		{
			NetworkView nwv = playerObjects[i].networkView;
			if (nwv != null && nwv.viewID == viewID)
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
			Player.Instance.CheckForLicenseDrop(GlobalGameSettings.difficulty.bossDropRate, true);
		}
	}
	
	[RPC]
	private void RPCPlayBlood(Vector3 hitPosition)
	{
		if (!Blood.isPlaying)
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
	
	protected override void PlaySoundType(SoundTypes type)
	{
		SoundEffect sound = null;
		switch (type)
		{
			case SoundTypes.Attack: sound = SndAttack; break;
			case SoundTypes.Death: sound = SndDeath; break;
			case SoundTypes.Hit: sound = SndHit; break;
			case SoundTypes.ProjectileLaunch: sound = SndProjectileLaunch; break;
			case SoundTypes.LarvaBelch: sound = SndLarvaBelch; break;
		}
		
		if (sound != null)
		{
			PlayRandomSound(sound, false);
		}
	}
	
	[RPC]
	private void RPCDeactivateMyself()
	{
		transform.gameObject.SetActive(false);
		Collisions.enabled = false;
	}
	
	[RPC]
	private void RPCSetSpitViewId(NetworkViewID viewId)
	{
		NetworkView spitNetView = SpitProjectile.gameObject.GetComponent<NetworkView>();
		spitNetView.viewID = viewId;
	}
	
	[RPC]
	private void RPCRequestSpitViewId(NetworkMessageInfo info)
	{
		NetworkView spitNetView = SpitProjectile.gameObject.GetComponent<NetworkView>();
		// The server replies only to the peer that asked, with the spit projectile's view ID.
		networkView.RPC("RPCSetSpitViewId", info.sender, spitNetView.viewID);
	}
	
	[RPC]
	private void RPCFireProjectile(Vector3 pos, Vector3 dir, int damage)
	{
		SpitProjectile.Fire(this, pos, dir, damage);
	}
	
	private void OnPlayerConnected(NetworkPlayer netWorkPlayer)
	{
		// Clearing these makes Update fetch the player and the player list again on the next
		// frames.
		player = null;
		players = null;
	}
	
	private void OnPlayerDisconnected(NetworkPlayer netWorkPlayer)
	{
		player = null;
		players = null;
	}
	
	private void OnDisconnectedFromServer(NetworkDisconnection info)
	{
		player = null;
		players = null;
	}
	
	private void GetPlayers()
	{
		// players is built parallel to playerObjects, and the same index is used in both.
		// Recording CharCounter marks the list as current.
		playerObjects = UnityHelper.GetPlayers();
		
		players = new Player[playerObjects.Length];
		for (int i = 0; i < players.Length; ++i)
		{
			players[i] = playerObjects[i].GetComponent<Player>();
		}
		
		myCharCounter = Player.CharCounter;
	}
}
