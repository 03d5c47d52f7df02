/*
 * Tracks owned license counts and weapon upgrade levels in arrays indexed by an integer hash, and
 * stores them in the local file named by fileName. Save runs Encode into an in-memory stream and
 * hands the bytes to LocalFile; Load fetches those bytes and runs Decode, which resets state
 * through Clear and then reads a layout chosen by its leading version tag. Every integer is
 * written big-endian through the network-order helpers, and arrays are written as a count followed
 * by their elements. The setters raise the static hasChanged flag; Synch copies fileVersion into
 * synchVersion and lowers the flag.
 */
using System;
using System.IO;
using System.Net;

public class PlayerEquipment
{
	/// <summary>
	/// Static, so it is shared by every instance; SetAcquired and SetWeaponUpgradeLevel set it, and
	/// only Synch clears it.
	/// </summary>
	public static bool hasChanged = false;

	public const string fileName = "LICENSES";
	/// <summary>
	/// Encode writes this constant as the layout tag, so saves are in the version 3 layout, while
	/// Decode still accepts tags 1 and 2.
	/// </summary>
	private const int CurrentGameVersion = 3;
	
	private int fileVersion;
	/// <summary>
	/// Clear sets this to -1 but sets fileVersion to 0, so the two differ until Synch makes them
	/// equal.
	/// </summary>
	private int synchVersion;
	
	public int FileVersion
	{
        get { return fileVersion; }
	}
	public int SynchVersion
	{
        get { return synchVersion; }
	}
	
    public void BumpVersion() { 
    	fileVersion = Unix.GetCurrent(); 
    }
	
    public void Synch() 
    { 
    	synchVersion = fileVersion; 
    	hasChanged = false;
    }
	
	// support some legacy items...
	private int gameVersion = 1;
    /// <summary>
    /// Stays null until SetAcquired or Clear runs; GetAcquired reads a null array as a count of 0.
    /// </summary>
    private SafeInt[] boughtLicenses = null;
    private SafeInt[] weaponUpgradeLevels = new SafeInt[]{};
    public int unclaimedDailyReward = -1;
    public int lastClaimedDailyReward = -1;
	
	
#region Accessors
    /// <summary>
    /// A hash past the end reads as 0 without growing the array. For example, hash 5 with length 3
    /// returns 0.
    /// </summary>
    public int GetAcquired(int hash) { 
    	int count = 0;
    	if (this.boughtLicenses != null && hash < this.boughtLicenses.Length) {
    		count = this.boughtLicenses[hash].Value;
    	}
    	return count;
    }
    public int GetWeaponUpgradeLevel(int hash) {
    	if (this.weaponUpgradeLevels != null && hash < this.weaponUpgradeLevels.Length) {
    		return this.weaponUpgradeLevels[hash].Value;
    	}
    	return 0;
    }
    /// <summary>
    /// Grows the array to exactly hash + 1 entries and copies the old ones to the front. For
    /// example, length 2 and hash 4 gives length 5.
    /// </summary>
    public void SetWeaponUpgradeLevel(int hash, int level) {
		if (this.weaponUpgradeLevels == null) {
			this.weaponUpgradeLevels = new SafeInt[hash + 1];
		} else if (this.weaponUpgradeLevels.Length <= hash) {
			SafeInt[] newArray = new SafeInt[hash + 1];
			this.weaponUpgradeLevels.CopyTo(newArray, 0);
			this.weaponUpgradeLevels = newArray;
		}
		SafeInt upgradeLevel = new SafeInt();
		upgradeLevel.Value = level;
		this.weaponUpgradeLevels[hash] = upgradeLevel;
    	PlayerEquipment.hasChanged = true;
    }
    public void SetAcquired(int hash, int count=1) { 
		if (this.boughtLicenses == null) {
			this.boughtLicenses = new SafeInt[hash + 1];
		} else if (this.boughtLicenses.Length <= hash) {
			SafeInt[] newArray = new SafeInt[hash + 1];
			this.boughtLicenses.CopyTo(newArray, 0);
			this.boughtLicenses = newArray;
		}
		SafeInt licenseCount = new SafeInt();
		licenseCount.Value = count;
		this.boughtLicenses[hash] = licenseCount;
    	PlayerEquipment.hasChanged = true;
    }
#endregion
	
#region Storage
    /// <summary>
    /// Returns false if no data is stored or Decode rejects the version tag. In the rejected case,
    /// state has still been cleared and the three header ints overwritten.
    /// </summary>
    public bool Load() {
    	byte[] data = LocalFile.GetData(PlayerEquipment.fileName);
    	bool result = false;
    	if (data != null) {
		    BinaryReader reader = new BinaryReader(new MemoryStream(data));
			result = Decode(reader);
		    reader.Close();
    		return result;
    	}
    	return result;
    }
    public void Save() {
        BinaryWriter writer = new BinaryWriter(new MemoryStream());
        
        Encode(writer);
        
        // ToArray copies the stream's bytes, so closing the writer afterward does not affect the
        // stored data.
        LocalFile.SetData(PlayerEquipment.fileName, ((MemoryStream)writer.BaseStream).ToArray());
        writer.Close();
    }
#endregion
	
    /// <summary>
    /// Leaves the two daily reward fields untouched, so decoding a version 1 or 2 layout keeps
    /// their current values.
    /// </summary>
    private void Clear() {
        this.fileVersion = 0;
        this.synchVersion = -1;
        this.gameVersion = PlayerEquipment.CurrentGameVersion;
        this.boughtLicenses = new SafeInt[0];
        this.weaponUpgradeLevels = new SafeInt[0];
    }
	
#region Encoding
    /// <summary>
    /// The write order is three header ints, the license array, the upgrade array, then the two
    /// reward ints. It must match the version 3 branch of Decode.
    /// </summary>
    public void Encode(BinaryWriter writer) {
        writer.Write(ToNetworkOrder(PlayerEquipment.CurrentGameVersion));
        writer.Write(ToNetworkOrder(this.fileVersion));
        writer.Write(ToNetworkOrder(this.synchVersion));
        this.WriteArray(writer, SafeVariable.ToStandardArray(this.boughtLicenses));
        this.WriteArray(writer, SafeVariable.ToStandardArray(this.weaponUpgradeLevels));
        writer.Write(ToNetworkOrder(this.unclaimedDailyReward));
        writer.Write(ToNetworkOrder(this.lastClaimedDailyReward));
    }
	
    /// <summary>
    /// Version 1 holds only licenses, version 2 adds upgrade levels, and version 3 adds the two
    /// reward ints. Input that is too short makes BinaryReader throw EndOfStreamException.
    /// </summary>
    public bool Decode(BinaryReader reader) {
        Clear();
        this.gameVersion = FromNetworkOrder(reader.ReadInt32());
        this.fileVersion = FromNetworkOrder(reader.ReadInt32());
        this.synchVersion = FromNetworkOrder(reader.ReadInt32());
        if (this.gameVersion == 1) {
			this.boughtLicenses = SafeVariable.ToSafeArray(this.ReadArray(reader));
        } else if (this.gameVersion == 2) {
			this.boughtLicenses = SafeVariable.ToSafeArray(this.ReadArray(reader));
			this.weaponUpgradeLevels = SafeVariable.ToSafeArray(this.ReadArray(reader));
        } else if (this.gameVersion == 3) {
			this.boughtLicenses = SafeVariable.ToSafeArray(this.ReadArray(reader));
			this.weaponUpgradeLevels = SafeVariable.ToSafeArray(this.ReadArray(reader));
			this.unclaimedDailyReward = FromNetworkOrder(reader.ReadInt32());
			this.lastClaimedDailyReward = FromNetworkOrder(reader.ReadInt32());
        } else {
            return false; // fail
        }
        return true;
    }
	
    private int[] ReadArray(BinaryReader reader) {
        // The element count comes first. For example, a count of 2 is followed by exactly two
        // ints.
        int count = FromNetworkOrder(reader.ReadInt32());
        int[] array = new int[count];
        for (int i = 0; i < array.Length; i++) {
            array[i] = FromNetworkOrder(reader.ReadInt32());
		}
        return array;
    }

    private void WriteArray(BinaryWriter writer, int[] array) {
        writer.Write(ToNetworkOrder(array.Length));
        for (int i = 0; i < array.Length; i++) {
            writer.Write(ToNetworkOrder(array[i]));
		}
    }
#endregion
	
#region Helpers: Byteorder - from xbox/pc to network to android / ios / others...
    /// <summary>
    /// BinaryWriter writes little-endian, so swapping first stores big-endian. On a little-endian
    /// host, 1 becomes 0x01000000 and is written as bytes 00 00 00 01.
    /// </summary>
    private int ToNetworkOrder(int value) { return IPAddress.HostToNetworkOrder(value); }
    private long ToNetworkOrder(long value) { return IPAddress.HostToNetworkOrder(value); }
    private int FromNetworkOrder(int value) { return IPAddress.NetworkToHostOrder(value); }
    private long FromNetworkOrder(long value) { return IPAddress.NetworkToHostOrder(value); }
#endregion
}
