/*
 * Keeps the player's saved progress in static state: loadout, owned and loaned equipment,
 * achievements and game statistics. It reads and writes each area as a LocalFile blob and
 * reconciles it with a remote copy through Zenlatec. LoadSettings must run before anything else,
 * because it creates and fills the static objects. SaveSettings then bumps versions, stores the
 * blobs and can submit them, marking each one synched when the server answers true.
 * CheckSynchState works out which side is newer from the licence blob, and SynchUserData runs
 * three separate synchs that signal completion through shared flags. Experience and level are
 * cached from the total statistics and derived from a fixed per-level cost table.
 */
using UnityEngine;
using System;
using System.IO;

/// <summary>
/// Holds the chosen character and four id lists as SafeInt values, converting them to and from
/// plain int arrays only while encoding or decoding.
/// </summary>
public class PlayerLoadout
{
	public SafeInt Character;
	public SafeInt[] Weapons;
	public SafeInt[] Items;
	public SafeInt[] Rewards;
	public SafeInt[] Upgrades;
	
	/// <summary>
	/// Starts every list empty so Encode can run before any Load; Character keeps its default
	/// value.
	/// </summary>
	public PlayerLoadout ()
	{
		Weapons = new SafeInt[0];
		Items = new SafeInt[0];
		Rewards = new SafeInt[0];
		Upgrades = new SafeInt[0];
	}
	
	/// <summary>
	/// Returns false when no LOADOUT blob exists or decoding throws. On a throw, any field decoded
	/// before the failure keeps its new value; for example, Character is set before any array is
	/// read.
	/// </summary>
	public bool Load()
	{
		// Get the data
		byte[] data = LocalFile.GetData("LOADOUT");
		if ( data == null )
			return false;
		
		// Read the data
		using ( BinaryReader reader = new BinaryReader(new MemoryStream(data)) )
		{
			try
			{
				Decode(reader);
			}
			catch
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Encodes into memory and stores the blob only if encoding finished. Any exception is
	/// swallowed, which leaves the previous LOADOUT blob in place. Nothing here calls
	/// LocalFile.Save; SaveSettings does that afterwards.
	/// </summary>
	public void Save()
	{
		// Create a writer
		using ( BinaryWriter writer = new BinaryWriter(new MemoryStream()) )
		{
			try
			{
				// Write the statistics
				Encode(writer);
				
				// Save it
				LocalFile.SetData( "LOADOUT", ((MemoryStream) writer.BaseStream).ToArray() );
			}
			catch
			{
				
			}
		}
	}
	
	/// <summary>
	/// The field order must mirror Encode exactly: Character as an Int32, then Weapons, Items,
	/// Rewards and Upgrades, each as a length-prefixed list of Int32 values.
	/// </summary>
	public void Decode(BinaryReader reader)
	{
		// Character
		Character = default(SafeInt);
		Character.Value = reader.ReadInt32();
		
		// Weapons loadout
		Weapons = ( ReadArray(reader) ).ToSafeArray();
		
		// Item loadout
		Items = ( ReadArray(reader) ).ToSafeArray();
		
		// Rewards loadout
		Rewards = ( ReadArray(reader) ).ToSafeArray();
		
		// Upgrades loadout
		Upgrades = ( ReadArray(reader) ).ToSafeArray();
	}
	
	/// <summary>
	/// Example layout: Character 2 with Weapons [5, 7] and the other lists empty takes 4 bytes for
	/// Character, 4 + 8 for Weapons and 4 for each empty list, 28 bytes in all.
	/// </summary>
	public void Encode(BinaryWriter writer)
	{
		// Character
		writer.Write( Character.Value );
		
		// Weapons loadout
		WriteArray( writer, Weapons.ToStandardArray() );
		
		// Item loadout
		WriteArray( writer, Items.ToStandardArray() );
		
		// Rewards loadout
		WriteArray( writer, Rewards.ToStandardArray() );
		
		// Upgrades loadout
		WriteArray( writer, Upgrades.ToStandardArray() );
	}
	
	/// <summary>
	/// Truncated data throws at the first missing Int32, and a negative length throws when the
	/// array is allocated; Load turns both into false.
	/// </summary>
	private int[] ReadArray(BinaryReader reader)
	{
		int nLength = reader.ReadInt32();
		int[] data = new int[nLength];
		
		// Read the array
		for ( int i = 0; i < data.Length; i++ )
			data[i] = reader.ReadInt32();
		
		return data;
	}
	
	private void WriteArray(BinaryWriter writer, int[] array)
	{
		// Write the array length
		writer.Write( array.Length );
		
		// Write the array
		for ( int i = 0; i < array.Length; i++ )
			writer.Write( array[i] );
	}
}

/// <summary>
/// Never instantiated; all progress lives in static fields shared by every caller.
/// </summary>
public abstract class PlayerProgress
{
	/// <summary>
	/// These four objects are created by LoadSettings, so members that use them need LoadSettings
	/// to have run first.
	/// </summary>
	public static PlayerLoadout Loadout;
	public static PlayerEquipment Equipment;
	public static PlayerEquipmentLoan EquipmentLoan;
	public static AchievementStatistics Achievements;
	
	/// <summary>
	/// Substituted by GetPlayerLevel when experience has dropped below -10000000.
	/// </summary>
	private const int RANK_EXPERIENCE_MAX			= 1048576000;
	/// <summary>
	/// Cached values, refreshed from GameStatistics.Total by RefreshCashedStatsData and advanced by
	/// AddPlayerExperience.
	/// </summary>
	private static int playerExperience				= 0;
	private static int playerLevel					= 0;
	
	/// <summary>
	/// isLoaded makes LoadSettings run only once per user. userChanged tells the next LoadSettings
	/// to keep the existing progress objects instead of replacing them.
	/// </summary>
	private static bool isLoaded					= false;
	private static bool userChanged					= false;
	
	/// <summary>
	/// Selects which blocks of SaveSettings run. Missions matches none of its branches, so it only
	/// triggers the final LocalFile and PlayerPrefs saves.
	/// </summary>
	public enum ProgressArea
	{
		All,
		Items,
		Loadout,
		Achievements,
		Stats,
		Missions
	}
	
	/// <summary>
	/// Every area follows the same pattern: bump the version, encode and store the blob, and, if
	/// sendToAPI is set, submit it with its version and synch version. Only a boxed true response
	/// marks the data synched; the data is then re-encoded and saved again. overrideRemote, set by
	/// SynchUserData, is passed along with every submission.
	/// </summary>
	public static void SaveSettings(bool sendToAPI, ProgressArea area)
	{
		// Save player stats
		if ( area == ProgressArea.All || area == ProgressArea.Stats )
		{
			byte[] statsData = null;
			
			using ( BinaryWriter writer = new BinaryWriter(new MemoryStream()) )
			{
				// Write the statistics
				GameStatistics.Total.BumpVersion();
				GameStatistics.Total.Encode(writer);
				statsData = ((MemoryStream) writer.BaseStream).ToArray();
				
				LocalFile.SetData( "STATS", statsData );
			}
			
			// Send the stats to the API under the player ID
			if ( sendToAPI )
			{
				// The callback captures statsData and reassigns it once the synched copy has been
				// encoded.
				Zenlatec.SubmitUserInfo( "STATS", (int) GameStatistics.Total.VersionNumber(), (int) GameStatistics.Total.SynchVersion(), statsData, delegate(object responseData)
				{
					if ( responseData.GetType() == typeof(bool) && (bool) responseData )
					{
						// Inform stats that it's been synced
						using ( BinaryWriter writer = new BinaryWriter(new MemoryStream()) )
						{
							GameStatistics.Total.Synch();
							GameStatistics.Total.Encode(writer);
							
							// Recomputes the cached experience and level from the re-synched
							// totals.
							RefreshCashedStatsData();
							
							statsData = ((MemoryStream) writer.BaseStream).ToArray();
							LocalFile.SetData( "STATS", statsData );
							
							LocalFile.Save();
						}
					}
				}, overrideRemote);
			}
			
			// Stats in the level if applicable
			LevelID level = GameStatistics.Level();
			// Per-level stats are saved only while a level is active and its counter exists; the
			// key is STATS_ followed by the level number.
			if ( level != LevelID.None && GameStatistics.Levels[(int) level] != null )
			{
				byte[] levelData = null;
				
				using ( BinaryWriter writer = new BinaryWriter(new MemoryStream()) )
				{
					// Write the statistics
					GameStatistics.Levels[(int) level].BumpVersion();
					GameStatistics.Levels[(int) level].Encode(writer);
					levelData = ((MemoryStream) writer.BaseStream).ToArray();
					
					LocalFile.SetData( "STATS_" + (int) GameStatistics.Level(), levelData );
				}
				
				// Send the stats to the API under the player ID
				if ( sendToAPI )
				{
					// The callback captures the local variable level, so the synched copy is
					// written back to that same slot.
					Zenlatec.SubmitUserInfo( "STATS_" + (int) GameStatistics.Level(), (int) GameStatistics.Levels[(int) level].VersionNumber(), (int) GameStatistics.Levels[(int) level].SynchVersion(), levelData, delegate(object responseData)
					{
						if ( responseData.GetType() == typeof(bool) && (bool) responseData )
						{
							// Inform stats that it's been synced
							using ( BinaryWriter writer = new BinaryWriter(new MemoryStream()) )
							{
								GameStatistics.Levels[(int) level].Synch();
								GameStatistics.Levels[(int) level].Encode(writer);
								levelData = ((MemoryStream) writer.BaseStream).ToArray();
								
								LocalFile.SetData( "STATS_" + (int) level, levelData );
								
								LocalFile.Save();
							}
						}
					}, overrideRemote);
				}
			}
		}
		
		// Save the player loadout
		if ( area == ProgressArea.All || area == ProgressArea.Loadout )
		{
			// The loadout carries no version and is never submitted remotely.
			Loadout.Save();
		}
		
		// Save the items
		if ( area == ProgressArea.All || area == ProgressArea.Items )
		{
			// If the player licenses changed, save and synch
			if ( PlayerEquipment.hasChanged )
			{
				// Bumped and saved only when PlayerEquipment.hasChanged is set. The submitted
				// bytes are whatever LocalFile holds under LICENSES after Save.
				Equipment.BumpVersion();
				Equipment.Save();
				
				// Send the licenses to the API under the player ID
				if ( sendToAPI )
				{
					const string key = "LICENSES";
					Zenlatec.SubmitUserInfo( key, Equipment.FileVersion, Equipment.SynchVersion, LocalFile.GetData(key), delegate(object responseData)
					{
						if ( responseData.GetType() == typeof(bool) && (bool) responseData )
						{
							Equipment.Synch();
							Equipment.Save();
							
							LocalFile.Save();
						}
					}, overrideRemote);
				}
			}
			
			// If the player loans changed, save but do not synch
			if ( PlayerEquipmentLoan.hasChanged )
			{
				// Loans get a new version and a local save but are never submitted.
				EquipmentLoan.BumpVersion();
				EquipmentLoan.Save();
			}
		}
		
		// Save accomplishments
		if ( area == ProgressArea.All || area == ProgressArea.Achievements )
		{
			// If data has change since last save
			if ( AchievementStatistics.hasChanged )
			{
				// Follows the same pattern as equipment, keyed ACHIEVEMENTS.
				Achievements.BumpVersion();
				Achievements.Save();
				
				// Send the achievements to the API under the player ID
				if ( sendToAPI )
				{
					const string key = "ACHIEVEMENTS";
					Zenlatec.SubmitUserInfo( key, Achievements.FileVersion, Achievements.SynchVersion, LocalFile.GetData(key), delegate(object responseData)
					{
						if ( responseData.GetType() == typeof(bool) && (bool) responseData )
						{
							Achievements.Synch();
							Achievements.Save();
							
							LocalFile.Save();
						}
					}, overrideRemote);
				}
			}
		}
		
		// Save any local stats for the purpose of temporary back-up in cases of
		// metadata corruption
		LocalFile.Save();
		// This final save runs for every area value. Each success callback above calls
		// LocalFile.Save again to store the synched copy.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The two flags match the callback calls made in CheckSynchState below.
	/// </summary>
	public delegate void DoSynchData(bool doSynch, bool useLocal);
	/// <summary>
	/// Decides which copy wins using only the LICENSES blob, comparing local SynchVersion with
	/// remote FileVersion. If they are equal, or there is no remote copy, it calls callback(true,
	/// true) when local data exists, otherwise callback(false, false). If local is greater it
	/// enqueues the local-newer popup. If remote is greater it enqueues the remote-newer popup when
	/// local data exists, otherwise it calls callback(true, false). The popup paths do not call
	/// callback here.
	/// </summary>
	public static void CheckSynchState(GenericPopupContent popupContent, DoSynchData callback)
	{
		// Loads local progress without clearing it or fetching remote data, so LocalFile holds the
		// current licence blob.
		LoadUserData(false, false);
		
		const string licenseKey  = "LICENSES";
		Zenlatec.SynchPlayerData( licenseKey, LocalFile.GetData(licenseKey), delegate(byte[] localData, byte[] remoteData, string key)
		{
			int numberInRemoteOuter	= 0;
			int numberInLocalOuter	= 0;
			int synchVersion		= 0;
			
			if ( localData != null )
			{
				using ( BinaryReader reader = new BinaryReader(new MemoryStream(localData)) )
				{
					PlayerEquipment localEquipment = new PlayerEquipment();
					
					localEquipment.Decode(reader);
					
					synchVersion = localEquipment.SynchVersion;
				}
			}
			
			if ( remoteData != null )
			{
				using ( BinaryReader reader = new BinaryReader(new MemoryStream(remoteData)) )
				{
					PlayerEquipment remoteEquipment = new PlayerEquipment();
					
					remoteEquipment.Decode(reader);
					
					numberInRemoteOuter = remoteEquipment.FileVersion;
				}
			}
			
			// numberInRemoteOuter stays 0 when remoteData is null, so a missing remote copy lands
			// in this branch. Example: local synch 4 and remote file 6, with local data present,
			// reach the remote-newer popup.
			if ( synchVersion == numberInRemoteOuter || numberInRemoteOuter == 0 )
			{
				if ( localData != null )
					callback(true, true);
				else
					callback(false, false);
			}
			else if ( synchVersion > numberInRemoteOuter )
			{
				// This is the local save is newer
				popupContent.message = MenuLocalized.Instance.Get(MenuLocalizedID.SynchData_Message_LocalNewer).ToUpper();
				GenericPopup.Instance.EnqueuePopup(popupContent);
			}
			else if ( localData != null )
			{
				// This is the remote save is newer
				popupContent.message = MenuLocalized.Instance.Get(MenuLocalizedID.SynchData_Message_RemoteNewer).ToUpper();
				GenericPopup.Instance.EnqueuePopup(popupContent);
			}
			else
			{
				// This is for the case where this account has remote data but no local data
				callback(true, false);
			}
		} );
	}

	/// <summary>
	/// SynchCompleteCallback and the three flags below are shared by the stats, items and
	/// achievement synchs.
	/// </summary>
	public delegate void DoneSynching();
	private static DoneSynching SynchCompleteCallback		= null;
	private static bool SynchingUserStats					= false;
	private static bool SynchingUserItems					= false;
	private static bool SynchingUserAchievements			= false;

	/// <summary>
	/// For each area whose versions differ, useLocal picks the direction: true pushes local data,
	/// false adopts remote data. The value is also kept in overrideRemote for later SaveSettings
	/// submissions.
	/// </summary>
	public static void SynchUserData(bool useLocal, DoneSynching callback)
	{
		SynchCompleteCallback	= callback;
		overrideRemote			= useLocal;
		
		// All three flags are raised before any synch starts, so the first synch to finish cannot
		// see the others as already done.
		SynchingUserStats		= true;
		SynchingUserItems		= true;
		SynchingUserAchievements = true;
		
		SynchUserStats(useLocal);
		SynchUserItems(useLocal);
		SynchUserAchievements(useLocal);
	}

	/// <summary>
	/// Runs the completion callback only once all three flags are clear; every branch of each synch
	/// clears its own flag and then calls this.
	/// </summary>
	private static void TestSynchComplete()
	{
		if ( SynchingUserStats 			== true ) return;
		if ( SynchingUserItems 			== true ) return;
		if ( SynchingUserAchievements	== true ) return;
		
		if ( SynchCompleteCallback != null )
			SynchCompleteCallback();
	}
	
	/// <summary>
	/// Compares the local synch version with the remote VersionNumber. With useLocal, local data is
	/// submitted; on a true response it is decoded into a fresh Counters that replaces
	/// GameStatistics.Total, then marked synched and saved. Any other response, or missing local
	/// data, finishes with no changes. Without useLocal, remote data, when present, is decoded into
	/// Total, marked synched and saved.
	/// </summary>
	private static void SynchUserStats(bool useLocal)
	{
		const string key = "STATS";
		Zenlatec.SynchPlayerData( key, LocalFile.GetData(key), delegate(byte[] localData, byte[] remoteData, string _)
		{
			long numberInRemoteOuter	= 0;
			long numberInLocalOuter	= 0;
			long synchVersion		= 0;
			
			if ( localData != null )
			{
				using ( BinaryReader reader = new BinaryReader(new MemoryStream(localData)) )
				{
					GameStatistics.Counters localStatistics = new GameStatistics.Counters();
					
					localStatistics.Decode(reader);
					
					numberInLocalOuter = localStatistics.VersionNumber();
					synchVersion = localStatistics.SynchVersion();
				}
			}
			
			if ( remoteData != null )
			{
				using ( BinaryReader reader = new BinaryReader(new MemoryStream(remoteData)) )
				{
					GameStatistics.Counters remoteStatistics = new GameStatistics.Counters();
					
					remoteStatistics.Decode(reader);
					
					numberInRemoteOuter = remoteStatistics.VersionNumber();
				}
			}
			
			// Equal versions finish at once, including the case where both blobs are missing and
			// both sides read 0.
			if ( synchVersion == numberInRemoteOuter )
			{
				SynchingUserStats = false;
				TestSynchComplete();
			}
			else if ( useLocal )
			{
				if ( localData != null )
				{
					// Versions are read as long and narrowed to int for submission.
					Zenlatec.SubmitUserInfo( key, (int) numberInLocalOuter, (int) synchVersion, localData, delegate(object responseData)
					{
						if ( responseData.GetType() == typeof(bool) && (bool) responseData )
						{
							// Read the local data to the global stats variable
							GameStatistics.Counters stats = new GameStatistics.Counters();
							using ( BinaryReader reader = new BinaryReader(new MemoryStream(localData)) )
								stats.Decode(reader);
								
							// Write the synched local stats to the local file
							using ( BinaryWriter writer = new BinaryWriter(new MemoryStream()) )
							{
								// Total is replaced with the submitted copy, so the in-memory
								// counters match what the server accepted.
								GameStatistics.Total = stats;
								GameStatistics.Total.Synch();
								GameStatistics.Total.Encode(writer);
								
								RefreshCashedStatsData();
								
								byte[] statsData = ((MemoryStream) writer.BaseStream).ToArray();
								LocalFile.SetData( "STATS", statsData );
								LocalFile.Save();
								
								SynchingUserStats = false;
								TestSynchComplete();
							}
						}
						else
						{
							SynchingUserStats = false;
							TestSynchComplete();
						}
					}, overrideRemote);
				}
				else
				{
					SynchingUserStats = false;
					TestSynchComplete();
				}
			}
			else if ( remoteData == null )
			{
				SynchingUserStats = false;
				TestSynchComplete();
			}
			else
			{
				// Read the remote data to the global stats variable
				using ( BinaryReader reader = new BinaryReader(new MemoryStream(remoteData)) )
					GameStatistics.Total.Decode(reader);
					
				// Write the synched remote stats to the local file
				using ( BinaryWriter writer = new BinaryWriter(new MemoryStream()) )
				{
					GameStatistics.Total.Synch();
					GameStatistics.Total.Encode(writer);
					
					// Runs after the remote totals are decoded, so cached experience and level
					// reflect them.
					RefreshCashedStatsData();
					
					// Save the data locally
					byte[] statsData = ((MemoryStream) writer.BaseStream).ToArray();
					LocalFile.SetData( "STATS", statsData );
					LocalFile.Save();
				}
				
				SynchingUserStats = false;
				TestSynchComplete();
			}
		} );
	}
	/// <summary>
	/// Set by SynchUserData and passed along with every SubmitUserInfo call in this class,
	/// including those made from SaveSettings.
	/// </summary>
	private static bool overrideRemote = false;
	/// <summary>
	/// Makes the same decisions as SynchUserStats, but the versions come from PlayerEquipment
	/// FileVersion and SynchVersion. The winning blob is decoded into the shared Equipment object
	/// and saved with Equipment.Save.
	/// </summary>
	private static void SynchUserItems(bool useLocal)
	{
		const string licenseKey  = "LICENSES";
		Zenlatec.SynchPlayerData( licenseKey, LocalFile.GetData(licenseKey), delegate(byte[] localData, byte[] remoteData, string key)
		{
			int numberInRemoteOuter	= 0;
			int numberInLocalOuter	= 0;
			int synchVersion		= 0;

			if ( localData != null )
			{
				using ( BinaryReader reader = new BinaryReader(new MemoryStream(localData)) )
				{
					PlayerEquipment localEquipment = new PlayerEquipment();
					
					localEquipment.Decode(reader);
					
					numberInLocalOuter = localEquipment.FileVersion;
					synchVersion = localEquipment.SynchVersion;
				}
			}

			if ( remoteData != null )
			{
				using ( BinaryReader reader = new BinaryReader(new MemoryStream(remoteData)) )
				{
					PlayerEquipment remoteEquipment = new PlayerEquipment();
					
					remoteEquipment.Decode(reader);
					
					numberInRemoteOuter = remoteEquipment.FileVersion;
				}
			}

			if ( synchVersion == numberInRemoteOuter )
			{
				SynchingUserItems = false;
				TestSynchComplete();
			}
			else if ( useLocal )
			{
				if ( localData != null )
				{
					// Submits under the key handed back by SynchPlayerData.
					Zenlatec.SubmitUserInfo( key, numberInLocalOuter, synchVersion, localData, delegate(object responseData)
					{
						if ( responseData.GetType() == typeof(bool) && (bool) responseData )
						{
							// Decoding the local blob again leaves Equipment holding exactly the
							// submitted bytes before it is marked synched.
							using ( BinaryReader reader = new BinaryReader(new MemoryStream(localData)) )
								Equipment.Decode(reader);
							Equipment.Synch();
							Equipment.Save();
							
							LocalFile.Save();
							
							SynchingUserItems = false;
							TestSynchComplete();
						}
						else
						{
							SynchingUserItems = false;
							TestSynchComplete();
						}
					}, overrideRemote);
				}
				else
				{
					SynchingUserItems = false;
					TestSynchComplete();
				}
			}
			else if ( remoteData == null )
			{
				SynchingUserItems = false;
				TestSynchComplete();
			}
			else
			{
				using ( BinaryReader reader = new BinaryReader(new MemoryStream(remoteData)) )
					Equipment.Decode(reader);
				
				Equipment.Synch();
				Equipment.Save();
				
				LocalFile.Save();
				
				SynchingUserItems = false;
				TestSynchComplete();
			}
		} );
	}

	
	/// <summary>
	/// Same flow as SynchUserStats, applied to achievements.
	/// </summary>
	private static void SynchUserAchievements(bool useLocal)
	{
		const string key  = "ACHIEVEMENTS";
		Zenlatec.SynchPlayerData( key, LocalFile.GetData(key), delegate(byte[] localData, byte[] remoteData, string _)
		{
			int numberInRemoteOuter	= 0;
			int numberInLocalOuter	= 0;
			int synchVersion		= 0;

			if ( localData != null )
			{
				using ( BinaryReader reader = new BinaryReader(new MemoryStream(localData)) )
				{
					AchievementStatistics localAchievements = new AchievementStatistics();
					
					localAchievements.Decode(reader);
					
					numberInLocalOuter = localAchievements.FileVersion;
					synchVersion = localAchievements.SynchVersion;
				}
			}

			if ( remoteData != null )
			{
				using ( BinaryReader reader = new BinaryReader(new MemoryStream(remoteData)) )
				{
					AchievementStatistics remoteAchievements = new AchievementStatistics();
					
					remoteAchievements.Decode(reader);
					
					numberInRemoteOuter = remoteAchievements.FileVersion;
				}
			}

			// Versions here come from AchievementStatistics FileVersion and SynchVersion, and the
			// winning blob is decoded into the shared Achievements object.
			if ( synchVersion == numberInRemoteOuter )
			{
				SynchingUserAchievements = false;
				TestSynchComplete();
			}
			else if ( useLocal )
			{
				if ( localData != null )
				{
					Zenlatec.SubmitUserInfo( key, numberInLocalOuter, synchVersion, localData, delegate(object responseData)
					{	
						if ( responseData.GetType() == typeof(bool) && (bool) responseData )
						{
							using ( BinaryReader reader = new BinaryReader(new MemoryStream(localData)) )
								Achievements.Decode(reader);
							
							Achievements.Synch();
							Achievements.Save();
							
							LocalFile.Save();
							
							SynchingUserAchievements = false;
							TestSynchComplete();
						}
						else
						{
							SynchingUserAchievements = false;
							TestSynchComplete();
						}
					}, overrideRemote);
				}
				else
				{
					SynchingUserAchievements = false;
					TestSynchComplete();
				}
			}
			else if ( remoteData == null )
			{
				SynchingUserAchievements = false;
				TestSynchComplete();
			}
			else
			{
				using ( BinaryReader reader = new BinaryReader(new MemoryStream(remoteData)) )
					Achievements.Decode(reader);
					
				Achievements.Synch();
				Achievements.Save();
				
				LocalFile.Save();
				
				SynchingUserAchievements = false;
				TestSynchComplete();
			}
		} );
	}
	
	/// <summary>
	/// Returns true in every case, whatever LoadSettings reports. With clearPrevious, the local
	/// data is wiped and LoadSettings reruns while keeping the existing progress objects. With
	/// retrieveRemoteData, stats, licences and achievements are each fetched on their own. Each one
	/// that is present overwrites the local copy with no version comparison, then is marked synched
	/// and saved.
	/// </summary>
	public static bool LoadUserData(bool retrieveRemoteData, bool clearPrevious)
	{
        HighscoreHandler.ChangeUser();
		
		// Remove previous user data
		if ( clearPrevious )
		{
			LocalFile.ClearLocalData();
			
			isLoaded		= false;
			userChanged		= true;
			
			UserGameSettings.isLoaded	= false;
		}
		
		// Loads second tier user data
		LoadSettings();
		
		if ( retrieveRemoteData )
		{
			// Retrieve remote data
			const string statsKey = "STATS";
			Zenlatec.RetrieveUserInfo(statsKey, delegate(object userData)
			{
				byte[] data = null;
				// If userData is null, there is no remote data to read.
				if ( userData == null )
				{
					// Existing remote data doesn't exist
					return;
				}
				else
				{
					// Stats are decoded into the existing GameStatistics.Total rather than into a
					// fresh Counters.
					data = (userData as UserData).data;
				}
				
				// Read the remote data
				using ( BinaryReader reader = new BinaryReader(new MemoryStream(data)) )
					GameStatistics.Total.Decode(reader);
				
				// Synch the stats data
				using ( BinaryWriter writer = new BinaryWriter(new MemoryStream()) )
				{
					GameStatistics.Total.Synch();
					GameStatistics.Total.Encode(writer);
					
					RefreshCashedStatsData();

					// Save the data locally
					byte[] statsData = ((MemoryStream) writer.BaseStream).ToArray();
					LocalFile.SetData( statsKey, statsData );
					LocalFile.Save();
				}
			});
			
			const string licenseKey  = "LICENSES";
			Zenlatec.RetrieveUserInfo(licenseKey, delegate(object userData)
			{
				byte[] data = null;
				if ( userData == null )
				{
					// Existing remote data doesn't exist
				}
				else
				{
					data = (userData as UserData).data;
				}
			
				// Read the data
				if ( data == null )
					return;
				using ( BinaryReader reader = new BinaryReader(new MemoryStream(data)) )
					Equipment.Decode(reader);

				// Synch and save locally
				Equipment.Synch();
				Equipment.Save();
				LocalFile.Save();
			} );

			const string achievementsKey  = "ACHIEVEMENTS";
			Zenlatec.RetrieveUserInfo(achievementsKey, delegate(object userData)
			{
				byte[] data = null;
				if ( userData == null )
				{
					// Existing remote data doesn't exist
				}
				else
				{
					data = (userData as UserData).data;
				}
				
				// Read the data
				if ( data == null )
					return;
				using ( BinaryReader reader = new BinaryReader(new MemoryStream(data)) )
					Achievements.Decode(reader);
					
				// Synch and save locally
				Achievements.Synch();
				Achievements.Save();
				LocalFile.Save();
			} );
		}
		
		return true;
	}
	
	/// <summary>
	/// isLoaded is set before any step, so once a call has started, later calls return true at
	/// once, even if this one returns false partway. Experience and level reset to 0 and are
	/// refreshed from stats only if loading reaches the end.
	/// </summary>
	public static bool LoadSettings()
	{
		// If already loaded, regroup
		if ( isLoaded )
			return true;
		else
			isLoaded = true;
		
		// Clear variables
		playerExperience = 0;
		playerLevel = 0;
		
		// Reset progress classes
		if ( !userChanged )
		{
			Loadout = new PlayerLoadout();
			Equipment = new PlayerEquipment();
			EquipmentLoan = new PlayerEquipmentLoan();
			Achievements = new AchievementStatistics();
		}
		
		userChanged = false;
		
		// Load the user game settings
		UserGameSettings.LoadSettings();
		
		// Load the local data file
		if ( !LocalFile.Load() )
			return false;

		// Load the user equipment progress
		if ( !Equipment.Load() )
			return false;

		// Load user loadout
		if ( !Loadout.Load() )
			return false;

		// Load user achievements
		if ( !Achievements.Load() )
		{
			
		}
		
		// Load user equipment loans
		if ( !EquipmentLoan.Load() )
		{
			
		}

		// Load statistics
		byte[] data = LocalFile.GetData("STATS");
		if ( data != null )
		{
			using ( BinaryReader reader = new BinaryReader(new MemoryStream(data)) )
				GameStatistics.Total.Decode(reader);
		}
		
		// Load statistics for each level
		for ( int i = 0; i < 6; i++ )
		{
			data = LocalFile.GetData("STATS_" + i);
			if ( data != null )
			{
				using ( BinaryReader reader = new BinaryReader(new MemoryStream(data)) )
				{
					// Create a new level for this
					GameStatistics.Levels[i] = new GameStatistics.Counters();
					
					// Decode
					GameStatistics.Levels[i].Decode(reader);
				}
			}
		}
		
		RefreshCashedStatsData();
		
		return true;
	}
	
	// Get, set, and change playerdata ///////////////////////////////////////////////////////////
	
	public static bool IsAchieved(int hash)
	{
		// Passes straight through to the shared Achievements object, as GrantAchievement does.
		return Achievements.IsAchieved(hash);
	}
	
	public static void GrantAchievement(int hash)
	{
		Achievements.GrantAchievement(hash);
	}
	
	// Get, set, and change playerdata ///////////////////////////////////////////////////////////
	
	public static int GetAcquired(int hash, bool includeLoaned = false)
	{
		// Owned count from Equipment plus, when includeLoaned is set, the loaned count; 2 owned
		// and 1 loaned gives 3.
		return Equipment.GetAcquired(hash) + ( includeLoaned ? GetLoaned(hash) : 0 );
	}
	
	public static int GetWeaponUpgradeLevel(int hash)
	{
		return Equipment.GetWeaponUpgradeLevel(hash);
	}
	
	public static void SetWeaponUpgradeLevel(int hash, int level)
	{
		Equipment.SetWeaponUpgradeLevel(hash, level);
	}
	
	public static bool IsAcquired(int hash, bool includeLoaned = false)
	{
		// Ownership is checked without loans first; loans count only when includeLoaned is true.
		return ( GetAcquired(hash) != 0 ) || ( includeLoaned ? IsLoaned(hash) : false );
	}
	
	public static void SetAcquired(int hash, int count = 1)
	{
		Equipment.SetAcquired( hash, count );
	}
	
	public static void AddConsumable(int hash, int count = 1)
	{
		// Adds by using a negative amount: with 2 held and count 3, the stored value is 2 - (-3) =
		// 5. A negative count here removes items instead.
		UseConsumable(hash, -count);
	}
	
	/// <summary>
	/// Works depth first: every sublicense, with its own count, is added before the license itself,
	/// and the license's count does not multiply its sublicenses.
	/// </summary>
	public static void AddConsumableRecursive(License license, int count)
	{
		// Add all sublicenses first
		for ( int i = 0; i < license.SubLicenses.Length; i++ )
			AddConsumableRecursive(license.SubLicenses[i].License, license.SubLicenses[i].Count);
		
		// Then add this one
		AddConsumable(license.Hash, count);
	}
	
	/// <summary>
	/// Never stores less than zero: with 2 held, using 5 stores 0, not -3.
	/// </summary>
	public static void UseConsumable(int hash, int count = 1)
	{
		// Get the amount currently available
		int current = GetAcquired(hash) - count;
		
		// Trim
		current = ( current >= 0 ) ? current : 0;
		
		// Set the amount
		SetAcquired( hash, current );
	}
	
	
	public static int GetLoaned(int hash)
	{
		return EquipmentLoan.GetAcquired( hash );
	}
	
	public static bool IsLoaned(int hash)
	{
		return GetLoaned(hash) != 0;
	}
	
	public static void LoanItem(int hash, int count = 1)
	{
		EquipmentLoan.SetAcquired( hash, count );
	}
	
	/// <summary>
	/// removeAll sets the loan to 0 whatever count is. Otherwise count is subtracted and the result
	/// clamped at 0, as in UseConsumable.
	/// </summary>
	public static void ReturnLoanItem(int hash, int count = 1, bool removeAll = false)
	{
		// If told to remove all loans, remove all remaining loans
		if ( removeAll )
		{
			LoanItem(hash, 0);
			return;
		}
		
		// Get the amount currently available
		int current = GetLoaned(hash) - count;
		
		// Trim
		current = ( current >= 0 ) ? current : 0;
		
		// Set the amount
		LoanItem( hash, current );
	}
	
	public static void RemoveAllLoans()
	{
		EquipmentLoan.RemoveAllLoans();
	}
	
	/// <summary>
	/// Walks the cost table, paying each level's cost while the remaining experience covers it; the
	/// number of costs paid is the level. Example: 20000 XP pays 0 (level 1), 3250 (16750 left,
	/// level 2) and 15000 (1750 left, level 3), then stops at 30000, giving level 3. Any
	/// non-negative experience gives at least level 1, because the first cost is 0, and the
	/// 50-entry table caps the level at 50.
	/// </summary>
	public static int GetPlayerLevel()
	{
		// Experience below -10000000 is replaced by RANK_EXPERIENCE_MAX, which exceeds the sum of
		// all costs, so the loop returns the top level.
		if ( playerExperience < -10000000 )
			playerExperience = RANK_EXPERIENCE_MAX;
		
		int xp = playerExperience;
		
		int i;
		for ( i = 0; i < levelExperienceCosts.Length && xp >= levelExperienceCosts[i]; xp -= levelExperienceCosts[i], i++ ) {};
		
		return i;
	}

	/// <summary>
	/// Must run after GameStatistics.Total is replaced or re-decoded, so the cached values match
	/// it.
	/// </summary>
	private static void RefreshCashedStatsData()
	{
		playerExperience = GameStatistics.Total.XP();
		playerLevel = GetPlayerLevel();
	}
		
	// XP stuff
	private static int[] levelExperienceCosts = new int[] {
		0,
		3250, 15000, 30000, 45000, 65000, 85000,	
		110000, 135000, 165000, 195000, 230000,
		265000, 305000, 345000, 390000, 435000,
		485000, 535000, 590000, 645000, 705000,
		765000, 835000, 910000, 990000, 1070000,
		1160000, 1250000, 1350000, 1450000, 1550000,
		1650000, 1750000, 1850000, 1950000, 2050000,
		2150000, 2250000, 2350000, 2475000, 2600000,
		2725000, 2850000, 2975000, 3100000, 3225000,
		3350000, 3475000, 3600000,
	};
	
	/// <summary>
	/// Total experience needed to reach level: the sum of the first level costs, capped at the
	/// table size. Level 3 gives 0 + 3250 + 15000 = 18250, the same threshold GetPlayerLevel uses;
	/// level 0 or below gives 0.
	/// </summary>
	public static int GetLevelExperience(int level)
	{
		int total = 0;
		
		for ( int i = 0, n = Math.Min(level, levelExperienceCosts.Length); i < n; i++ )
			total += levelExperienceCosts[i];
		
		return total;
	}
	
	public static bool IsMaxLevel(int level)
	{
		// The table has 50 entries, so level 50 and above count as the maximum.
		return level >= levelExperienceCosts.Length;
	}
	
	/// <summary>
	/// Returns the amount unchanged; GoldCalculator does the same.
	/// </summary>
	public static int ExperienceCalculator(int xp)
	{
		return xp;
	}
	
	public static int GoldCalculator(int gold)
	{
		return gold;
	}
	
	public static int GetPlayerExperience()
	{
		return playerExperience;
	}
	
	/// <summary>
	/// The level before the gain is recomputed first, so OnLevelUp fires only on a real crossing.
	/// Example: 18000 XP is level 2; adding 500 reaches 18500, past the 18250 threshold, so
	/// OnLevelUp(3) is called. A gain that spans several levels fires once, with the final level.
	/// </summary>
	public static void AddPlayerExperience(int amount)
	{
		// Get the player's initial level
		playerLevel = GetPlayerLevel();
		
		// Add to the statisitics amount
		GameStatistics.OnXP(amount);
		
		// Add to the user's experience pool
		playerExperience += amount;
		
		// Get the updated level
		int level = GetPlayerLevel();
		
		// If level up
		if ( level > playerLevel )
		{
			playerLevel = level;
			GameStatistics.OnLevelUp(playerLevel);
		}
	}
}
