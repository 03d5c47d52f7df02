/*
 * Keeps one persistent daily-mission manager that picks a mission suited to the player's level,
 * stores streak progress in a local file, and turns gameplay events into mission progress. On
 * account change, OnAccountLogin loads the saved state and checks whether a new day began and
 * whether the streak continues. It then selects and saves a mission. AcceptMission flags a mission
 * as active and loads its level, after which SessionStart builds a MissionTask from the chosen
 * asset. The static OnKill, OnHeadshot, OnHit and OnWave calls forward to that task. When the task
 * succeeds it calls CompleteMission, which grants rewards, rolls days into weeks and weeks into
 * months, and saves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using UnityEngine;
using Dead;

public class MissionsContainer : MonoBehaviour
{
	/// <summary>
	/// Sentinel for activeMissionIndex meaning no mission is selected or today's mission is done.
	/// </summary>
	private const int MissionUndefinedOrCompleted = -1;
	/// <summary>
	/// Seven completions roll into one week, and four weeks into one month.
	/// </summary>
	private const int WeekDays = 7;
	private const int MonthWeeks = 4;

	// Increase this when you change anything related to mission container saving (encode, decode methods)
	private const int FileVersion = 1;

	/// <summary>
	/// Set by the first Awake; later copies destroy themselves.
	/// </summary>
	private static MissionsContainer instance;

	/// <summary>
	/// Key under which LocalFile keeps the encoded mission state.
	/// </summary>
	private const string FileName = "Missons";
	public const string fileName = "MISSIONS";

	public static MissionsContainer Instance
	{
		get
		{
			return instance;
		}
	}


	/// <summary>
	/// Pool that SelectMission draws from; its order defines the saved activeMissionIndex, so
	/// reordering it changes which mission a saved file restores.
	/// </summary>
	public MissionAsset[] missions;
	/// <summary>
	/// Indexed by completedDays before the increment, so only entries 0–6 are reachable because
	/// days reset at seven.
	/// </summary>
	public License.SubLicense[] dailyRewards;
	public UITexture[] dailyRewardImages;
	
	/// <summary>
	/// Indexed by completedMonths before its increment; once the months outnumber the array, no
	/// monthly reward is given.
	/// </summary>
	public License[] monthlyRewards;
	public UITexture[] monthlyRewardImages;
	
	private MissionAsset activeMissionAsset;
	/// <summary>
	/// Live tracker built by StartMission; null whenever no session mission is running.
	/// </summary>
	private MissionTask activeMission;
	/// <summary>
	/// Persisted instead of the asset; LoadMissions maps it back into missions and range-checks it.
	/// </summary>
	private int activeMissionIndex = MissionUndefinedOrCompleted;
	
	private int completedDays;
	private int completedWeeks;	
    private int completedMonths;

    /// <summary>
    /// Extra count added to KillWith and HeadshotWith targets, saved so the description and the
    /// tracker agree across restarts.
    /// </summary>
    private int randomCountOffset;

    /// <summary>
    /// Both stamps hold date text parsed with Unix.ToDateTime; the epoch value is the default
    /// before any login.
    /// </summary>
    private string lastLoginTimestamp = "1970-01-01";
    private string lastCompletedTimestamp = "1970-01-01";
	/// <summary>
	/// Once IncrementLastLoginTimestamp sets this, SaveMissions writes nothing; nothing in this
	/// class clears it.
	/// </summary>
	private bool lastLoginTimestampChanged;
	/// <summary>
	/// Static so it survives scene loads: AcceptMission sets it, AbortMission clears it, and
	/// SessionStart builds a tracker only while it is set.
	/// </summary>
	private static bool missionActive;
	
	/// <summary>
	/// Change-tracking values: BumpVersion stamps fileVersion with the current Unix time, and Synch
	/// copies it into synchVersion and clears hasChanged.
	/// </summary>
	public bool hasChanged;
	public int fileVersion = 0;
	public int synchVersion = -1;
	
	/// <summary>
	/// Keeps a single instance alive across scenes.
	/// </summary>
	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
			Setup();
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Static guard so the login listener is registered only once, even if Setup runs again.
	/// </summary>
	private static bool initialized = false;
	public void Setup()
	{
		if (initialized)
		{
			return;
		}
		
		Zenlatec.AddUserChangedListener(OnAccountLogin);
		initialized = true;
	}
	
    /// <summary>
    /// Moves the login day forward by one day, formatted with invariant culture so parsing doesn't
    /// depend on locale, then picks a new mission.
    /// </summary>
    public void IncrementLastLoginTimestamp()
    {
        DateTime time = Unix.ToDateTime(lastLoginTimestamp).AddDays(1);
        lastLoginTimestamp = time.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		lastLoginTimestampChanged = true;

        SelectMission();
    }

    public string GetLastLoginTimestamp()
    {
        return lastLoginTimestamp;
    }
    	
	/// <summary>
	/// A loaded file plus a new calendar day keeps or resets the streak and picks a mission. The
	/// same day only saves, which persists the login stamp IsNewDay just wrote.
	/// </summary>
	public void OnAccountLogin(User user)
	{		
        if (LoadMissions())
        {
            if (IsNewDay(user))
			{
                // The streak resets when anything other than exactly one whole day separates this
                // login from the last completion.
                if (!IsContinousDay(user))
                {
                    ResetDailyContinuation();
                    Dictionary<string, string> flurryEvent = new Dictionary<string, string>();
                    flurryEvent.Add("Reset", "More than one day has passed");

                    FlurryApi.LogEventWithParams("Mission", flurryEvent);
                }

                SelectMission();
            }
            else
            {
                SaveMissions();
            }
        }
        else
        {
            // Missing or unreadable data starts from defaults, adopts the user's login stamp and
            // picks a first mission.
            DefaultMissions();
            lastLoginTimestamp = user.lastLogin;
            SelectMission();
        }		
	}
	
	/// <summary>
	/// Filters missions by player level, picks one at random, sets its count offset and saves.
	/// </summary>
	private void SelectMission()
	{
        int playerLevel = PlayerProgress.GetPlayerLevel();
        List<MissionAsset> activeMissions = new List<MissionAsset>();
        foreach (MissionAsset mission in missions)
        {
            // MinLevel and MaxLevel are inclusive bounds.
            if (playerLevel > mission.MaxLevel || playerLevel < mission.MinLevel)
            {
                continue;
            }

            // Below level 2 only melee or pistol kill and headshot missions qualify; levels 2–4
            // exclude assault rifles and SMGs.
            if (playerLevel < 2)
            {
                if (mission.type == MissionAsset.MissionType.KillBoss 
                    || mission.type == MissionAsset.MissionType.ReachWaveWithoutDamage)
                {
                    continue;
                }

                if (mission.with != GameStatistics.With.Melee 
                    && mission.with != GameStatistics.With.Pistol)
                {
                    continue;
                }
            }
            else if (playerLevel < 5 && (mission.with == GameStatistics.With.AssaultRifle || mission.with== GameStatistics.With.Smg))
            {
                continue;
            }

            activeMissions.Add(mission);
        }

        // With no eligible mission the index becomes the sentinel and the method returns without
        // saving, leaving activeMissionAsset as it was.
        if (activeMissions.Count == 0)
        {
            activeMissionIndex = MissionUndefinedOrCompleted;
            return;
        }

        activeMissionAsset = activeMissions[UnityEngine.Random.Range(0, activeMissions.Count)];

        if (activeMissionAsset.type == MissionAsset.MissionType.KillBoss 
            || activeMissionAsset.type == MissionAsset.MissionType.ReachWaveWithoutDamage)
        {
            randomCountOffset = 0;
        }
        else if (activeMissionAsset.type == MissionAsset.MissionType.KillWith)
        {
            // Range(0, 5) yields 0–4, so the offset is 0, 10, 20, 30 or 40; headshot missions get
            // 0–30.
            randomCountOffset = UnityEngine.Random.Range(0, 5) * 10;
        }
        else if (activeMissionAsset.type == MissionAsset.MissionType.HeadshotWith)
        {
            randomCountOffset = UnityEngine.Random.Range(0, 4) * 10;
        }

        activeMissionIndex = -1;
        // Reference comparison finds the chosen asset's slot; if the same asset occurs twice, the
        // last index wins.
        for (int i = 0; i < missions.Length; i++)
        {
            if (missions[i] == activeMissionAsset)
            {
                activeMissionIndex = i;
            }
        }

        SaveMissions();
    }

	/// <summary>
	/// Compares calendar dates only, so two logins on the same date at different times give false.
	/// The login stamp is overwritten with the user's value either way, and OnAccountLogin relies
	/// on that before saving.
	/// </summary>
	public bool IsNewDay(User user)
	{
		bool isNewDay = false;
		
		DateTime activeLogin = Unix.ToDateTime(lastLoginTimestamp);
		DateTime current = Unix.ToDateTime(user.lastLogin);

        if (activeLogin.Date < current.Date)
        {
            isNewDay = true;
        }

		lastLoginTimestamp = user.lastLogin;
		
		return isNewDay;
	}
	
    public bool IsContinousDay(User user)
    {
        DateTime lastCompletionDate = Unix.ToDateTime(lastCompletedTimestamp);
        DateTime current = Unix.ToDateTime(user.lastLogin);
        // TimeSpan.Days counts whole days and truncates: 30 hours after the last completion gives
        // 1 and continues the streak, while 50 hours gives 2 and breaks it.
        TimeSpan timeAgo = current - lastCompletionDate;
        if (timeAgo.Days == 1)
        {
            return true;
        }

        return false;
    }

    private void ResetDailyContinuation()
    {
        completedDays = 0;
    }

    /// <summary>
    /// True when the last completion and the last login are less than a whole day apart. Right
    /// after DefaultMissions both stamps hold the same default, so this reports completed until a
    /// login stamp is set.
    /// </summary>
    public bool IsDailyCompleted()
    {
        DateTime lastCompletionDate = Unix.ToDateTime(lastCompletedTimestamp);
        DateTime current = Unix.ToDateTime(lastLoginTimestamp);
		
        TimeSpan timeAgo = current - lastCompletionDate;
        if (timeAgo.Days == 0)
        {
            return true;
        }
		
        return false;
    }
	
    /// <summary>
    /// Restores every persisted and sync value to its starting state; LoadMissions calls it first
    /// so a failed load leaves no partial data behind.
    /// </summary>
    private void DefaultMissions()
    {
        completedDays = 0;
        completedWeeks = 0;
        completedMonths = 0;
        activeMissionIndex = MissionUndefinedOrCompleted;
        randomCountOffset = 0;

        lastLoginTimestamp = "1970-01-01";
        lastCompletedTimestamp = "1970-01-01";
        activeMissionAsset = null;
        hasChanged = false;
		fileVersion = 0;
		synchVersion = -1;
    }
	
    /// <summary>
    /// Returns false when no data exists, the version doesn't match, or decoding throws, as on a
    /// truncated stream; callers then fall back to defaults.
    /// </summary>
    public bool LoadMissions()
    {
        DefaultMissions();
        LocalFile.Load();
		byte[] bytes = LocalFile.GetData(FileName);
		if (bytes != null)
		{
			using (BinaryReader reader = new BinaryReader (new MemoryStream(bytes)))
			{
				try
				{
					if (!Decode(reader))
					{
						return false;
					}
				}
				catch
				{
					return false;
				}
			}
		}
		else
		{
			return false;
		}

        // A saved index outside the current missions array is dropped to the sentinel, leaving
        // activeMissionAsset null.
        if (activeMissionIndex != MissionUndefinedOrCompleted)
        {
            if (activeMissionIndex > MissionUndefinedOrCompleted && activeMissionIndex < missions.Length)
            {
                activeMissionAsset = missions[activeMissionIndex];
            }
            else
            {
                activeMissionIndex = MissionUndefinedOrCompleted;
            }
        }

        return true;
    }
	
    /// <summary>
    /// Encodes into memory, then hands the bytes to LocalFile and saves it.
    /// </summary>
    public void SaveMissions()
    {
		if (lastLoginTimestampChanged)
		{
			return;
		}
		
		using (BinaryWriter writer = new BinaryWriter (new MemoryStream ()))
		{
			Encode(writer);
			LocalFile.SetData(FileName, ((MemoryStream)writer.BaseStream).ToArray());
			LocalFile.Save();
		}
    }

    /// <summary>
    /// The field order here is the file format and must match Decode; BinaryWriter length-prefixes
    /// the strings.
    /// </summary>
    private void Encode(BinaryWriter writer)
    {
		writer.Write(FileVersion);
		writer.Write(completedDays);
		writer.Write(completedWeeks);
		writer.Write(completedMonths);
		writer.Write(activeMissionIndex);
		writer.Write(randomCountOffset);
		writer.Write(lastLoginTimestamp);
		writer.Write(lastCompletedTimestamp);
    }
    /// <summary>
    /// A version other than FileVersion rejects the whole file. The local fileVersion shadows the
    /// field of the same name, which is left untouched.
    /// </summary>
    private bool Decode(BinaryReader reader)
    {
		int fileVersion = reader.ReadInt32();
		if (fileVersion == FileVersion)
		{
			completedDays = reader.ReadInt32();
			completedWeeks = reader.ReadInt32();
			completedMonths = reader.ReadInt32();
			activeMissionIndex = reader.ReadInt32();
			randomCountOffset = reader.ReadInt32();
			lastLoginTimestamp = reader.ReadString();
			lastCompletedTimestamp = reader.ReadString();
		}
		else
		{
			return false;
		}
		
		return true;
    }
	
	public void BumpVersion()
	{
		fileVersion = Unix.GetCurrent();
	}
	
	/// <summary>
	/// Does nothing if today's mission is done or none is selected. missionActive is set before the
	/// ownership check, so it stays set even when the level isn't acquired and no scene loads.
	/// </summary>
	public void AcceptMission()
	{
		if (IsDailyCompleted())
		{
			return;
		}

		if (activeMissionIndex == MissionUndefinedOrCompleted)
		{
			return;
		}
		
		if (activeMissionAsset == null)
		{
			return;
		}
		
		missionActive = true;
		LevelOptionAsset level = LevelOptionAsset.Get(activeMissionAsset.level);
        if (PlayerProgress.IsAcquired(level.Hash, true))
        {
		    Loader.LoadScene(level);
        }
	}
	
	public MissionAsset ActiveMission
	{
		get
		{
			return activeMissionAsset;
		}
	}
	
	public string GetDailyMissionDescription()
	{
		if (activeMissionIndex == MissionUndefinedOrCompleted)
		{
			return "DAILY MISSION COMPLETED";
		}
		
		if (activeMissionAsset == null)
		{
			return "UNDEFINED";
		}
		
		return GetDailyMissionDescription(activeMissionAsset, randomCountOffset);
	}
	
	/// <summary>
	/// Counts include the offset: a KillWith asset with count 50 and offset 20 shows 70.
	/// </summary>
	public string GetDailyMissionDescription(MissionAsset mission, int addition)
	{
		string title = "UNDEFINED MISSION TYPE";
        if (mission.type == MissionAsset.MissionType.KillBoss)
        {
            title = "KILL THE BOSS ON " + GetLevelName(mission.level);
        }
        else if (mission.type == MissionAsset.MissionType.ReachWaveWithoutDamage)
        {
            title = "SURVIVE TO WAVE THREE ON " + GetLevelName(mission.level) + " WITHOUT TAKING ANY DAMAGE";
        }
        else if (mission.type == MissionAsset.MissionType.KillWith)
        {
            title = string.Format(ChallengeLocalized.Instance._Kill_With, (mission.count + addition).ToString(), GetWeaponCategory(mission.with)).ToUpper();
        }
        else if (mission.type == MissionAsset.MissionType.HeadshotWith)
        {
            title = string.Format(ChallengeLocalized.Instance._Headshot_With, (mission.count + addition).ToString(), GetWeaponCategory(mission.with)).ToUpper();
        }

        return title;
	}

    private string GetLevelName(LevelID level)
    {
        switch (level)
        {
            case LevelID.Cabin:
                return "CABIN";
            case LevelID.Club:
                return "CLUB";
            case LevelID.Sewers:
                return "SEWERS";
            default:
                return "UNDEFINED";
        }
    }

    private string GetWeaponCategory(GameStatistics.With weapon)
    {
        switch (weapon)
        {
            case GameStatistics.With.Melee:
                return "MELEE WEAPONS";
            case GameStatistics.With.Pistol:
                return "PISTOLS";
            case GameStatistics.With.Revolver:
                return "REVOLVERS";
            case GameStatistics.With.Shotgun:
                return "SHOTGUNS";
            case GameStatistics.With.Rifle:
                return "RIFLES";
            case GameStatistics.With.Smg:
                return "SMGS";
            case GameStatistics.With.AssaultRifle:
                return "ASSULT RIFLES";
            default:
                return "UNDEFINED";
        }
    }
	
	public int CompletedDailies
	{
		get
		{
			return completedDays;
		}
	}
	
	public int CompletedWeeks
	{
		get
		{
			return completedWeeks;
		}
	}

	public int CompletedMonths
	{
		get
		{
			return completedMonths;
		}
	}
	
	public void Synch()
	{
		synchVersion = fileVersion;		
		hasChanged = false;
	}
	
	/// <summary>
	/// Clears the flag even without an instance, so the next SessionStart builds no tracker.
	/// </summary>
	public static void AbortMission()
	{
		missionActive = false;
		if (instance == null)
		{
			return;
		}
		
		instance.activeMission = null;
	}
	
	/// <summary>
	/// Each session start rebuilds the tracker from the asset, so counts from an earlier session
	/// don't carry over.
	/// </summary>
	public static void SessionStart()
	{
		if (!missionActive)
		{
			return;
		}
		
		if (instance == null)
		{
			return;
		}
		
		instance.StartMission();
	}
	
	/// <summary>
	/// Kill and headshot targets add randomCountOffset; the wave mission uses the asset's count as
	/// its wave target.
	/// </summary>
	private void StartMission()
	{
        if (activeMissionAsset != null)
        {
            switch (activeMissionAsset.type)
            {
                case MissionAsset.MissionType.HeadshotWith:
                    activeMission = new HeadshotMission(activeMissionAsset.count + randomCountOffset, activeMissionAsset.with);
                    break;
                case MissionAsset.MissionType.KillWith:
                    activeMission = new KillMission(activeMissionAsset.count + randomCountOffset, activeMissionAsset.with);
                    break;
                case MissionAsset.MissionType.ReachWaveWithoutDamage:
                    activeMission = new WaveMission(activeMissionAsset.count);
                    break;
                case MissionAsset.MissionType.KillBoss:
                    activeMission = new KillBoss();
                    break;
            }
        }
        else
        {
            activeMission = null;
        }
		
		
		if (activeMission == null)
		{
			return;
		}
	
		// OnRestart does nothing in MissionTask, and no subclass here overrides it.
		activeMission.OnRestart();
	}
	
	/// <summary>
	/// This forwarder and the three below drop the event when there is no instance or no running
	/// tracker.
	/// </summary>
	public static void OnHeadshot(GameStatistics.Who who, GameStatistics.With with)
	{
		if (instance == null)
		{
			return;
		}
		
		if (instance.activeMission == null)
		{
			return;
		}
		
		instance.activeMission.OnHeadshot(who, with);
	}
	
	public static void OnKill(GameStatistics.Who who, GameStatistics.With with)
	{
		if (instance == null)
		{
			return;
		}
		
		if (instance.activeMission == null)
		{
			return;
		}
		
		instance.activeMission.OnKill(who, with);
	}
	
	public static void OnHit(GameStatistics.Who who, GameStatistics.With with, int damage)
	{
		if (instance == null)
		{
			return;
		}
		
		if (instance.activeMission == null)
		{
			return;
		}
		
		instance.activeMission.OnHit(who, with, damage);
	}
	
	public static void OnWave()
	{
		if (instance == null)
		{
			return;
		}
		
		if (instance.activeMission == null)
		{
			return;
		}
		
		instance.activeMission.OnWave();
	}
	
	/// <summary>
	/// Called by a tracker on success. Clearing activeMission first stops further events from
	/// reaching it. The daily reward is granted before completedDays increments, so the first
	/// streak day earns dailyRewards[0].
	/// </summary>
	public void CompleteMission()
	{
		GameStatistics.AddEvent(SessionEventType.ChallengeCompleted, MenuLocalized.Instance.Get(MenuLocalizedID.DailyMissisonCompleted).ToUpper(), null);
		
		activeMission = null;
		activeMissionIndex = MissionUndefinedOrCompleted;

		bool weekOrMonthCompleted = false;
		GiveDailyReward();
        MissionCompletedType missionCompleteType = MissionCompletedType.Daily;

        // The seventh completion bumps the week and resets days to 0. The fourth week gives the
        // monthly reward, indexed by months before the bump, and resets weeks, so 28 streak
        // completions earn monthlyRewards[0].
        completedDays++;
        if (completedDays >= WeekDays)
        {
            completedWeeks++;
			ResetDailyContinuation();
            SendMissionCompleteAnalytics(completedWeeks + " weeks completed");

            missionCompleteType = MissionCompletedType.Weekly;
            weekOrMonthCompleted = true;
        }

        if (completedWeeks >= MonthWeeks)
        {
			GiveMonthlyReward();
			completedMonths++;
			completedWeeks = 0;
            SendMissionCompleteAnalytics(completedMonths + " months completed");

            missionCompleteType = MissionCompletedType.Monthly;
            weekOrMonthCompleted = true;
        }

        // The day-count message is sent only when no week or month rolled over.
        if (!weekOrMonthCompleted)
        {
            SendMissionCompleteAnalytics(completedDays + " days completed");
        }

        // Stamping completion with the login day makes IsDailyCompleted true and lets the next
        // day's IsContinousDay see a one-day gap.
        lastCompletedTimestamp = lastLoginTimestamp;
		SaveMissions();

        GameStatistics.OnMissionComplete(missionCompleteType);
	}

    private void SendMissionCompleteAnalytics(string str)
    {
        // send to flurry
        Dictionary<string, string> flurryEvent = new Dictionary<string, string>();
        flurryEvent.Add("Complete", str);

        FlurryApi.LogEventWithParams("Mission", flurryEvent);
    }
	
	/// <summary>
	/// Returns null past the end of the array, which skips the reward.
	/// </summary>
	private License.SubLicense GetDailyReward()
	{
		if (completedDays >= dailyRewards.Length)
		{
			return null;
		}
		
		return dailyRewards[completedDays];
	}
	
	private void GiveDailyReward()
	{
		License.SubLicense reward = GetDailyReward();
		if (reward == null)
		{
			return;
		}
		
		ActivateReward(reward.License, reward.Count);
		PlayerProgress.SaveSettings(true, PlayerProgress.ProgressArea.Items);
	}
	
	private License GetMonthlyReward()
	{
		if (completedMonths >= monthlyRewards.Length)
		{
			return null;
		}
		
		return monthlyRewards[completedMonths];
	}
	
	private void GiveMonthlyReward()
	{
		License reward = GetMonthlyReward();
		if (reward == null)
		{
			return;
		}
		
		ActivateReward(reward, 1);
		PlayerProgress.SaveSettings(true, PlayerProgress.ProgressArea.Items);
	}
	
	/// <summary>
	/// Grants the license's consumable, then each sub-license recursively with its own count.
	/// Counts don't multiply: a parent granted 3 with a sub-license of count 2 gives 3 and 2.
	/// </summary>
	private void ActivateReward(License license, int count)
	{
		PlayerProgress.AddConsumable(license.Hash, count);
		
		for (int i = 0; i < license.SubLicenses.Length; i++)
		{
			ActivateReward(license.SubLicenses[i].License, license.SubLicenses[i].Count);
		}
	}
	
	/// <summary>
	/// Base tracker whose hooks all do nothing; subclasses override the events they count.
	/// </summary>
	public class MissionTask
	{
		public MissionTask()
		{
		}
		
		/// <summary>
		/// Completion goes through the singleton's CompleteMission whatever name is passed.
		/// </summary>
		public void Complete(string name)
		{
			instance.CompleteMission();
		}
		
		public virtual void OnRestart()
		{
		}
		
		public virtual void OnBoss()
		{
		}
		
		public virtual void OnHeadshot(GameStatistics.Who who, GameStatistics.With with)
		{
		}
		
		public virtual void OnKill(GameStatistics.Who who, GameStatistics.With with)
		{
		}
		
		public virtual void OnHit(GameStatistics.Who who, GameStatistics.With with, int amount)
		{
		}
		
		public virtual void OnHeal(GameStatistics.With with)
		{
		}
		
		public virtual void OnRevive(GameStatistics.With with)
		{
			
		}
		
		public virtual void OnMooseHead(GameStatistics.With with)
		{
		}
		
		public virtual void OnChallengeCompleted(Challenges.Challenge challenge)
		{
		}
		
		public virtual void OnMove()
		{
		}
		
		public virtual void OnWave()
		{
		}
		
		public virtual float GetProgress()
		{
			return 0f;
		}
		
		public virtual string GetProgressDescription()
		{
			return "undefined";
		}
		
		public virtual bool IsFailed()
		{
			return false;
		}
	}

	/// <summary>
	/// Counts zombie kills with the required weapon category; with a count of 40, the 40th matching
	/// kill completes.
	/// </summary>
	public class KillMission : MissionTask
	{
		private readonly GameStatistics.With with;
		private readonly int zombieCount = 0;
		
		private int activeCount = 0;
		
		public KillMission(int zombieCount, GameStatistics.With with)
		{
			this.zombieCount = zombieCount;
			this.with = with;
			activeCount = 0;
		}
		
		public override void OnKill(GameStatistics.Who who, GameStatistics.With with)
		{
			if (this.with != with || who != GameStatistics.Who.Zombie)
			{
				return;
			}
			
			activeCount += 1;
			if (activeCount < zombieCount)
			{
				return;
			}
			
			Complete(string.Format(ChallengeLocalized.Instance._Kill_With, zombieCount, this.with.ToString()));
		}
	}
	
	/// <summary>
	/// Counts headshots with the required weapon category on any target, since who isn't checked.
	/// </summary>
	public class HeadshotMission : MissionTask
	{
		private readonly GameStatistics.With with;
		private readonly int zombieCount = 0;
		
		private int activeCount = 0;
		
		public HeadshotMission(int zombieCount, GameStatistics.With with)
		{
			this.zombieCount = zombieCount;
			this.with = with;
			activeCount = 0;
		}
		
		public override void OnHeadshot(GameStatistics.Who who, GameStatistics.With with)
		{
			if (this.with != with)
			{
				return;
			}
			
			activeCount += 1;
			if (activeCount < zombieCount)
			{
				return;
			}
			
			Complete(string.Format(ChallengeLocalized.Instance._Headshot_With, zombieCount, this.with.ToString()));
		}
	}
	
	/// <summary>
	/// Any hit on the player fails it for good; otherwise each OnWave counts, and a target of 3
	/// completes on the third wave.
	/// </summary>
	public class WaveMission : MissionTask
	{
		private readonly int targetWave;
		private int waves;
		private bool success;
		
		public WaveMission(int wave)
		{
			this.targetWave = wave;
			success = true;
			waves = 0;
		}
		
		public override void OnHit(GameStatistics.Who who, GameStatistics.With with, int amount)
		{
			if (who != GameStatistics.Who.Player)
			{
				return;
			}
			
			success = false;
		}
		
		public override void OnWave()
		{
			if (!success)
			{
				return;
			}
			
			waves += 1;
			if (waves < targetWave)
			{
				return;
			}
			
			Complete("Survive to wave " + targetWave + " without taking any damage");
		}
	}
	
	/// <summary>
	/// Completes on the first boss kill with any weapon.
	/// </summary>
	public class KillBoss : MissionTask
	{
		public KillBoss()
		{
			
		}

		public override void OnKill(GameStatistics.Who who, GameStatistics.With with)
		{
			if (who != GameStatistics.Who.Boss)
			{
				return;
			}
			
			Complete("Kill the Boss");
		}
	}
	
	/// <summary>
	/// Inspector-configured mission template. For ReachWaveWithoutDamage, count is the wave target;
	/// for kill and headshot types it is the base target before randomCountOffset.
	/// </summary>
	[Serializable]
	public class MissionAsset
	{
		public enum MissionType
		{
			KillWith,
			HeadshotWith,
			ReachWaveWithoutDamage,
			KillBoss
		}
		
		public MissionType type;
        public int MinLevel;
        public int MaxLevel;
		public LevelID level;
		public int count;
		public GameStatistics.With with;
	}
}
