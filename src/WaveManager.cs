/*
 * Runs the enemy waves. The server, or a single-player game, cycles through the waves array,
 * spawns one enemy at a time from pooled groups under the Enemys object, counts kills, and
 * advances once a wave's kill target is reached and no enemy is still active. Progress lives in
 * static fields, so other code can read it without an instance. In multiplayer, Awake swaps the
 * scene enemies for network prefabs with allocated view IDs. Clients then mirror enemies, kills
 * and wave changes through the RPC methods, which address enemies by their index in
 * enemyIdMapping.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EnemyPrefabs
{
	/// <summary>
	/// Matched by reference against a group under Enemys in GetPrefabIndex.
	/// </summary>
	public GameObject type; // Zombie_Mesh
	public Object prefab;   // Zombie prefab
}

[AddComponentMenu("Scripts/Enemies/WaveManager")]
public class WaveManager : MonoBehaviour
{
	public enum ListenerType { WaveCompleted, WaveStarted }

    /// <summary>
    /// When true at Start, the counters are kept and no wave is started; OnDestroy and Restart
    /// clear it.
    /// </summary>
    public static bool WaveStarted;
	public static int Wave;
	public static int Rounds;
	public static int Kills;
	public static int AllowedEnemys;
	public static bool AllowRespawn;
    public static int RequiredKills;
    public static bool IsBosswave;
    public static float BossPercentage;

	// Public class member variables
	public float spawnMinWait = 3.5f;
	public float spawnMaxWait = 4.5f;
	/// <summary>
	/// Multiplies the random spawn delay; Setup sets it from the difficulty.
	/// </summary>
	private float spawnWaitScale = 1.0f;
    public float waveStartDelay = 5.0f;

	public EventSender OnWaveCompletedNotifier;
	public EventSender OnWaveStartNotifier;

	public CWave[] waves;
	public EnemyPrefabs[] enemyPrefabs;

    private EnemyIdMapping[] enemyIdMapping;
    private int enemyIdMappingCount;
	private int liveZombies;
	private CWave currentWave;
	private float spawnTimer;
	private bool enemiesAwakeFrame;
    private bool isWavecompleted;
	
	public static WaveManager instance = null;
	
	public void IncKillEvents()
	{
        // SERVER ONLY
        if (ConnectionController.IsConnected && !Network.isServer)
        {
            return;
        }
        // Don't update kills if a wave is a boss wave
        if (currentWave.waveType == eWaveType.Boss) return;

        ++Kills;
        --this.liveZombies;

        if (ConnectionController.IsConnected)
        {
            // Buffered so that clients joining later have these increments replayed.
            networkView.RPC("UpdateKillCount", RPCMode.OthersBuffered);
        }

        // Boss-spawn waves count kills but never complete through them.
        if (currentWave.waveType == eWaveType.BossSpawns)
        {
            return;
        }
        else
        {
            // Reaching the count only flags completion; FixedUpdate advances once no enemy is
            // active.
            if (Kills < currentWave.Count) return;
            else CompleteWave();
        }
    }

    private void CompleteWave()
    {
        isWavecompleted = true;
    }
	
	public void CheatWave()
	{
		// Advances without FinalizeWave, so OnWaveCompletedNotifier is not called.
		DisableAllEnemies();
		NextWave();
	}

    private void SetupEnemyIdMapping()
    {
        if (!ConnectionController.IsConnected)
            return;
        
        // Every child of each group under Enemys becomes one entry, in hierarchy order; clients
        // build their list the same way, which keeps the indices sent by SetEnemyActive aligned.
        List<EnemyIdMapping> list = new List<EnemyIdMapping>();

        Transform enemies = GameObject.Find("Enemys").transform;
        Transform child = null;

        for (var i = 0; i < enemies.childCount; i++)
        {
            child = enemies.GetChild(i);

            for (var j = 0; j < child.childCount; j++)
            {
                EnemyIdMapping mapping = new EnemyIdMapping();
                mapping.enemy = child.GetChild(j).gameObject;
                UnityHelper.SetActive(mapping.enemy, false);
                mapping.parent = child;
                list.Add(mapping);
            }
        }
        enemyIdMapping = list.ToArray();

        Transform newEnemy = null;
        NetworkView nv = null;
        for (var i = 0; i < enemyIdMapping.Length; i++)
        {
            if (Network.isServer)
            {
                Transform trans = enemyIdMapping[i].enemy.transform;

                // The scene enemy is replaced by a network prefab at the same position and
                // rotation, given a freshly allocated view ID so clients can bind their copies to
                // it.
                Destroy(enemyIdMapping[i].enemy);
                enemyIdMapping[i].id = Network.AllocateViewID();

                // GetPrefabIndex returns -1 when no EnemyPrefabs entry names this group.
                int index = GetPrefabIndex(enemyIdMapping[i].parent.gameObject);
                newEnemy = ((GameObject)Instantiate(enemyPrefabs[index].prefab, trans.position, trans.rotation)).transform;
                newEnemy.parent = enemyIdMapping[i].parent;

                var type = newEnemy.GetComponent<CEnemy>();
                if (type != null)
                {
                    type.SetType(newEnemy.parent.gameObject);
                }
                foreach (var enemyType in newEnemy.GetComponentsInChildren<CEnemy>())
                {
                    enemyType.SetType(newEnemy.parent.gameObject);
                }

                UnityHelper.SetActive(newEnemy.gameObject, false);

                nv = newEnemy.GetComponent<NetworkView>();
                nv.viewID = enemyIdMapping[i].id;

                enemyIdMapping[i].enemy = newEnemy.gameObject;
            }
            else
            {
                // Clients keep only the parent in each entry; InstantiateEnemy fills in enemy and
                // id when the server sends them.
                Destroy(enemyIdMapping[i].enemy);
            }
        }
    }

	private void Awake()
	{
		instance = this;

        SetupEnemyIdMapping();

		for(int i = 0; i < waves.Length; i++)
			waves[i].Initialize();
	}

	private void OnDestroy()
	{
		instance = null;
		WaveStarted = false;
	}
	
	public void AddListener(ListenerType eventType, EventListener listener)
	{
		if(eventType == ListenerType.WaveCompleted)
			EventSender.AddListener(OnWaveCompletedNotifier, listener);
		else if(eventType == ListenerType.WaveStarted)
			EventSender.AddListener(OnWaveStartNotifier, listener);
	}
			
	private void Start()
	{
		Setup(GlobalGameSettings.difficulty);
		// Setup runs first on every start, so the difficulty limits apply even when the current
		// wave is kept.
		if(WaveStarted) {
			Rounds = GetRound();
			AllowRespawn = false;
		}else{
			Wave = 0;
			Rounds = 0;
			Kills = 0;
			AllowRespawn = false;			
			liveZombies = 0;
			// SERVER ONLY
            if (ConnectionController.IsConnected && !Network.isServer)
                return;

            // Only the server or a single-player game reaches this call; clients get their wave
            // from OnWaveStart.
            StartWave(Wave);
		}
	}
	
	private void Setup(DifficultyAsset difficulty)
	{
		// Abs keeps the cap non-negative even if the asset stores a negative value.
		AllowedEnemys = Mathf.Abs(difficulty.maxZombiesAtOnce);
		spawnWaitScale = difficulty.foeSpawnDelayMultiplier;
	}

    private int GetPrefabIndex(GameObject type)
	{
        for (int i = 0; i < enemyPrefabs.Length; i++)
        {
            if (type == enemyPrefabs[i].type)
            {
                return i;
            }
        }
        return -1;
    }
	
	public void StartWave(int wave)
	{
		Kills = 0;
		liveZombies = 0;
		spawnTimer = waveStartDelay;
		// Waves repeat cyclically: with 3 waves, wave 4 uses waves[1] and Rounds becomes 4 / 3 =
		// 1.
		currentWave = waves[wave % waves.Length];
        RequiredKills = currentWave.Count;
		Wave = wave;
		Rounds = GetRound();
		OnWaveStartNotifier.Call(this);
        currentWave.OnWaveStartedNotifier.Call(this);
        isWavecompleted = false;
        IsBosswave = currentWave.waveType == eWaveType.Boss || currentWave.waveType == eWaveType.BossSpawns;
        BossPercentage = 1f;

        MenuLocalized lng = MenuLocalized.Instance;
        if (IsBosswave)
        {
            CGuiMessageHandler.PostMessage(HUDMessage.Notification, lng._BossWave_Upper, null);
        }
        else CGuiMessageHandler.PostMessage(HUDMessage.Notification, lng._LeaderboardWave.ToUpper(lng.culture) + " " + (wave + 1), null);

		// SERVER ONLY
        if (ConnectionController.IsConnected)
            networkView.RPC("OnWaveStart", RPCMode.Others, RequiredKills, wave);

        // Set last, after the wave state and notifications are in place.
        WaveStarted = true;
	}

    public void FixedUpdate()
	{
		// SERVER ONLY!
        if(ConnectionController.IsConnected && !Network.isServer)
            return;
		
        if (GameTime.IsPaused())
            return;
		
		if(Dead.Player.SharedInfo_RequireRestart){
			Restart();
		}

    // While a completed wave waits for active enemies to disappear, no new enemies spawn.
    if (this.isWavecompleted)
    {
      if (this.AreAllEnemiesDead())
      {
        FinalizeWave();
        // Clients run FinalizeWave only to fire the completion notifier; their NextWave returns at
        // once, and the new wave arrives through OnWaveStart.
        if (ConnectionController.IsConnected) networkView.RPC("FinalizeWave", RPCMode.Others);
      }
    }
    else
    {
          if (currentWave != null) SpawnToWave();
    }
	}
	
	public void DoReviveWaveClearAndReset() {
		// Clears enemies except those marked excludeFromReviveClear and restarts the spawn delay;
		// Kills is kept, so the wave resumes its count.
		DisableEnemiesForRevive();
		spawnTimer = waveStartDelay;
		liveZombies = 0;
	}
	
	private void Restart() {		
		// SERVER ONLY
        if (ConnectionController.IsConnected && !Network.isServer)
            return;
		
		DisableAllEnemies();
		WaveStarted = false;
		// Start sees WaveStarted false and resets to wave 0.
		Start();		
	}

    private void NextWave()
    {
        // SERVER ONLY
        if (ConnectionController.IsConnected && !Network.isServer)
            return;
		
		Wave += 1;
		Rounds = GetRound();
        StartWave(Wave);
    }

    private int GetRound()
    {
        // Wave and waves.Length are ints, so the division already floors: wave 7 of 3 waves gives
        // round 2.
        return Mathf.FloorToInt(Wave / waves.Length);
    }

    private void SpawnToWave()
    {
        // SERVER ONLY
        if (ConnectionController.IsConnected && !Network.isServer)
        {
            return;
        }
        if (!ShouldSpawn(currentWave)) return;

        // Uses the fixed step because this runs from FixedUpdate.
        this.spawnTimer -= Time.fixedDeltaTime;
        if (this.spawnTimer > 0.0f) return;

        //while in "additive mode"
        while (this.spawnTimer <= 0.0f)
        {
            // Adding rather than assigning keeps the overshoot; with waits of 3.5 to 4.5, scale 1
            // and Random.value 0.5, a timer at -0.02 becomes 3.98.
            this.spawnTimer += (spawnMinWait + Random.value * (spawnMaxWait - spawnMinWait)) * spawnWaitScale;
        }

        GameObject obj = currentWave.GetNextEnemy();
        
        if (obj != null)
        {
            if (ActivateEnemy(obj))
            {
                // liveZombies rises only if the group still had an inactive enemy.
                this.liveZombies++;
            }
        }
    }

    /// <summary>
    /// Spawns one enemy from the given wave, e.g. for a boss that drops in extra zombies
    /// </summary>
    public void SpawnFromWave(int waveIndex)
    {
        CWave wave = waves[waveIndex % waves.Length];

        // Ignores the spawn timer and the completion flag, but still obeys the live cap and the
        // given wave's Count against the global Kills.
        if (!ShouldSpawn(wave)) return;

        GameObject obj = wave.GetNextEnemy();

        // If we could successfully activate the object, increment
        // the number of currently living zombies by one.
        if (obj != null && ActivateEnemy(obj))
            this.liveZombies++;
    }

    private bool ShouldSpawn(CWave wave)
    {
        // Don't go over the max number of zombies
        if (this.liveZombies >= AllowedEnemys)
        {
            return false;
        }
        // Pending kills include enemies still alive: with Count 30, Kills 25 and 5 alive, nothing
        // more spawns.
        if (Kills + liveZombies >= wave.Count)
        {
			return false;
        }
        // It's okay to spawn!
        return true;
    }

	public bool ActivateEnemy(GameObject group)
	{
		for (int i = 0; i < group.transform.childCount; i++)
		{
			GameObject enemy = group.transform.GetChild(i).gameObject;
			
			// The first inactive child of the group is reused; false means the whole group is
			// already active.
			if (!UnityHelper.IsActive(enemy))
			{
				UnityHelper.SetActive(enemy, true);
				if(ConnectionController.IsConnected)
					ActivateThis(enemy);
				return true;
			}
		}
		return false;
	}

    public void ActivateThis(GameObject enemy, bool active = true)
    {
        // Linear search by reference; the index is sent rather than the object, because clients
        // hold their own instances.
        for (var i = 0; i < enemyIdMapping.Length; i++)
        {
            if (enemyIdMapping[i].enemy == enemy)
            {
                networkView.RPC("SetEnemyActive", RPCMode.Others, i, active);
            }
        }
    }
	
	public void DisableAllEnemies()
	{
		DisableEnemiesWithFilter(false);
	}
	
	public void DisableEnemiesForRevive()
	{
		DisableEnemiesWithFilter(true);
	}
	
	private void DisableEnemiesWithFilter(bool IsReviveClear) {
		
		Transform enemies = GameObject.Find("Enemys").transform;
		
		for (int i = 0; i != enemies.childCount; i++)
		{
			GameObject group = enemies.GetChild(i).gameObject;
			
			if (group == null || group.transform == null){
				continue;
			}

			for (int j = 0; j < group.transform.childCount; j++)
			{
				GameObject enemy = group.transform.GetChild(j).gameObject;
				// Children without a BaseEnemy component are left as they are.
				BaseEnemy baseEnemy = enemy.GetComponent(typeof(BaseEnemy)) as BaseEnemy;
				
				if(baseEnemy == null){
					continue;
				}
				
				if(IsReviveClear && baseEnemy.excludeFromReviveClear){
					continue;
				}
				
				UnityHelper.SetActive(enemy, false);
				// Clients learn of each deactivation only from the server.
				if(ConnectionController.IsConnected && Network.isServer)
					ActivateThis(enemy, false);
			}
		}
	}

    private bool AreAllEnemiesDead()
    {
        bool bIsActive = false;
        Transform enemies = GameObject.Find("Enemys").transform;

        for (int i = 0; i < enemies.childCount; i++)
        {
            Transform group = enemies.GetChild(i);

            for (int j = 0; j < group.childCount; j++)
            {
                // activeSelf ignores the parents' state, so an enemy under an inactive group still
                // counts as alive.
                bIsActive = group.GetChild(j).gameObject.activeSelf;
                if (bIsActive)
                    break;
            }
            if (bIsActive)
                break;
        }

        return !bIsActive;
    }

    public void SetEnemiesAwakeFrame(bool awake)
    {
        this.enemiesAwakeFrame = awake;
    }

    public bool GetEnemiesAwakeFrame()
    {
        return this.enemiesAwakeFrame;
    }

    private void OnPlayerConnected(NetworkPlayer networkPlayer)
    {
        if (Network.isServer)
        {
            int index;
            for (var i = 0; i < enemyIdMapping.Length; i++)
            {
                index = GetPrefabIndex(enemyIdMapping[i].parent.gameObject);
                // Sent in index order, which InstantiateEnemy relies on to fill its slots.
                networkView.RPC("InstantiateEnemy", networkPlayer, index, enemyIdMapping[i].id);
            }
            // Then the current wave state, and finally which enemies are active, so the new
            // client's copies exist before they are switched on.
            networkView.RPC("RPCOnWaveStartNewClient", networkPlayer, Kills, liveZombies, RequiredKills, Wave);
            for (int i = 0; i < enemyIdMapping.Length; i++)
            {
                if (enemyIdMapping[i].enemy.activeSelf)
                {
                    networkView.RPC("SetEnemyActive", networkPlayer, i, true);
                }
            }
        }
    }

    [RPC]
    private void ClientDisableAllEnemies()
    {
        for (int i = 0; i < enemyIdMapping.Length; i++)
        {
            enemyIdMapping[i].enemy.SetActive(false);
        }
    }

    [RPC]
    private void UpdateKillCount()
    {
        // Clients only mirror the counter; liveZombies is not touched here.
        ++Kills;
    }

    [RPC]
    private void FinalizeWave()
    {
        OnWaveCompletedNotifier.Call(this);
        NextWave();
    }

    [RPC]
    private void InstantiateEnemy(int index, NetworkViewID id)
    {
        // Spawned at the manager and inactive, then moved 1000 units along its local z axis.
        var newEnemy = ((GameObject)Instantiate(enemyPrefabs[index].prefab, transform.position, transform.rotation)).transform;
        UnityHelper.SetActive(newEnemy.gameObject, false);
        NetworkView nv = newEnemy.GetComponent<NetworkView>();
        nv.viewID = id;
        newEnemy.Translate(0f, 0f, 1000f);

        // enemyIdMappingCount is the next free slot, so each call fills the entry after the
        // previous one.
        newEnemy.parent = enemyIdMapping[enemyIdMappingCount].parent;
        enemyIdMapping[enemyIdMappingCount].id = id;
        enemyIdMapping[enemyIdMappingCount].enemy = newEnemy.gameObject;
        enemyIdMappingCount++;
    }

    [RPC]
    private void OnWaveStart(int WaveCount, int wave)
    {
        // Mirrors StartWave's state on clients without starting any spawning.
        Kills = 0;
        liveZombies = 0;
        RequiredKills = WaveCount;
        Wave = wave;
        currentWave = waves[wave % waves.Length];
        OnWaveStartNotifier.Call(this);

        MenuLocalized lng = MenuLocalized.Instance;
        CGuiMessageHandler.PostMessage(HUDMessage.Notification, lng._LeaderboardWave.ToUpper(lng.culture) + " " + (Wave + 1), null);
        IsBosswave = currentWave.waveType == eWaveType.Boss || currentWave.waveType == eWaveType.BossSpawns;
        BossPercentage = 1f;
    }

    [RPC]
    private void RPCOnWaveStartNewClient(int kills, int living, int WaveCount, int wave)
    {
        // Unlike OnWaveStart, a joining client takes the server's current kill and live counts
        // instead of zero.
        Kills = kills;
        liveZombies = living;
        RequiredKills = WaveCount;
        Wave = wave;
        currentWave = waves[wave % waves.Length];
        OnWaveStartNotifier.Call(this);

        MenuLocalized lng = MenuLocalized.Instance;
        CGuiMessageHandler.PostMessage(HUDMessage.Notification, lng._LeaderboardWave.ToUpper(lng.culture) + " " + (Wave + 1), null);
        IsBosswave = currentWave.waveType == eWaveType.Boss || currentWave.waveType == eWaveType.BossSpawns;
        BossPercentage = 1f;
    }

    [RPC]
    public void SetEnemyActive(int index, bool active)
    {
        // index is a position in enemyIdMapping, which the server and clients fill in the same
        // order.
        UnityHelper.SetActive(enemyIdMapping[index].enemy, active);
    }
}
