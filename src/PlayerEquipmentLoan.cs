/*
 * Tracks loaned item counts in a plain int array, valid for 24 hours from loanStartTime, and
 * stores them in the local file named by FileName. GetAcquired checks that window on every read
 * and zeroes all loans once it has passed, while SetAcquired restarts the window. Save and Load
 * mirror the equipment store: big-endian header ints, then a length-prefixed string, then a
 * count-prefixed int array. The static hasChanged flag is raised by the mutators and by Default,
 * and cleared by Synch.
 */
using System;
using System.IO;
using System.Net;

public class PlayerEquipmentLoan
{
    public static bool hasChanged = false;
	public const string FileName = "ITEM_LOAN";
	
	/// <summary>
	/// Encode writes this tag, and Decode reads licenses only when the tag equals it.
	/// </summary>
	private const int CurrentGameVersion = 1;
	
	private int fileVersion;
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
    private int[] boughtLicenses = null;
    private string loanStartTime = "1970.01.01";
	
	/// <summary>
	/// A loan is valid only if its start is not in the future and not more than 24 hours ago. For
	/// example, a start at 10:00 UTC is valid until 10:00 UTC the next day.
	/// </summary>
	private bool IsLoadDateValid() {
		DateTime loanStartTimeDate = Unix.ToDateTime(this.loanStartTime);
		DateTime nowTimeDate = DateTime.UtcNow;
		if (loanStartTimeDate > nowTimeDate) {
			return false;
		}
		if (loanStartTimeDate.AddHours(24) < nowTimeDate) {
			return false;
		}
		return true;
	}
#region Accessors
    /// <summary>
    /// Reading an expired loan returns 0 and also zeroes every entry and raises hasChanged, so a
    /// plain read can change state.
    /// </summary>
    public int GetAcquired(int hash) { 
    	int count = 0;
    	if (this.IsLoadDateValid()) {
	    	if (this.boughtLicenses != null && hash < this.boughtLicenses.Length) {
	    		count = this.boughtLicenses[hash];
	    	}
    	} else {
    		this.RemoveAllLoans();
    	}
    	return count;
    }
    public void SetAcquired(int hash, int count=1) { 
		if (this.boughtLicenses == null) {
			this.boughtLicenses = new int[hash + 1];
		} else if (this.boughtLicenses.Length <= hash) {
			int[] newArray = new int[hash + 1];
			this.boughtLicenses.CopyTo(newArray, 0);
			this.boughtLicenses = newArray;
		}
		this.boughtLicenses[hash] = count;
		// Uses UTC now in the "u" format. Each call restarts the 24-hour window for all loaned
		// items, not only this hash.
		this.loanStartTime = DateTime.UtcNow.ToString("u");
    	PlayerEquipmentLoan.hasChanged = true;
    }
    /// <summary>
    /// Keeps the array length and only zeroes the counts; it raises hasChanged even when every
    /// count was already 0.
    /// </summary>
    public void RemoveAllLoans() {
    	if (this.boughtLicenses == null) {
    		return;
    	}
    	for (var i=0; i<this.boughtLicenses.Length; i++) {
    		this.boughtLicenses[i] = 0;
    	}
    	PlayerEquipmentLoan.hasChanged = true;
    }
#endregion
	
    /// <summary>
    /// Unlike PlayerEquipment.Clear, this sets synchVersion to 0 and raises hasChanged.
    /// </summary>
    public void Default() {
    	this.fileVersion = 0;
    	this.synchVersion = 0;
    	this.gameVersion = PlayerEquipmentLoan.CurrentGameVersion;
    	this.loanStartTime = "1970.01.01";
    	this.boughtLicenses = new int[0];
    	PlayerEquipmentLoan.hasChanged = true;
    }
#region Storage
    /// <summary>
    /// Returns true whenever stored data exists, whatever version tag Decode finds.
    /// </summary>
    public bool Load() {
    	byte[] data = LocalFile.GetData(PlayerEquipmentLoan.FileName);
    	if (data != null) {
		    BinaryReader reader = new BinaryReader(new MemoryStream(data));
			this.Decode(reader);
		    reader.Close();
    		return true;
    	}
    	return false;
    }
    public void Save() {
        BinaryWriter writer = new BinaryWriter(new MemoryStream());
        
        Encode(writer);
        
        LocalFile.SetData(PlayerEquipmentLoan.FileName, ((MemoryStream)writer.BaseStream).ToArray());
        writer.Close();
    }
#endregion
	
#region Encoding
    /// <summary>
    /// Default runs first, so an unknown tag leaves an empty license array. The header and start
    /// time are still taken from the stream.
    /// </summary>
    public void Decode(BinaryReader reader) {
		this.Default(); // clear it out..
        this.gameVersion = FromNetworkOrder(reader.ReadInt32());
		this.fileVersion = FromNetworkOrder(reader.ReadInt32());
        this.synchVersion = FromNetworkOrder(reader.ReadInt32());
        // The start time is read before the version check, so every tag must place this string
        // right after the header.
        this.loanStartTime = reader.ReadString();
        if (this.gameVersion == 1) {
			this.boughtLicenses = this.ReadArray(reader);
        } else {
        	// no switch options...
        }
    }
	
    public void Encode(BinaryWriter writer) {
        writer.Write(ToNetworkOrder(PlayerEquipmentLoan.CurrentGameVersion));
        writer.Write(ToNetworkOrder(this.fileVersion));
        writer.Write(ToNetworkOrder(this.synchVersion));
        // BinaryWriter writes the string with its own length prefix and no byte swapping, and
        // ReadString reads it back.
        writer.Write(this.loanStartTime);
        this.WriteArray(writer, this.boughtLicenses);
    }
	
    private int[] ReadArray(BinaryReader reader) {
        int count = FromNetworkOrder(reader.ReadInt32());
        int[] array = new int[count];
        for (int i = 0; i < array.Length; i++) {
            array[i] = FromNetworkOrder(reader.ReadInt32());
		}
        return array;
    }

    /// <summary>
    /// Dereferences array directly, so it relies on Default or SetAcquired having replaced the
    /// initial null.
    /// </summary>
    private void WriteArray(BinaryWriter writer, int[] array) {
        writer.Write(ToNetworkOrder(array.Length));
        for (int i = 0; i < array.Length; i++) {
            writer.Write(ToNetworkOrder(array[i]));
		}
    }
#endregion
	
#region Helpers: Byteorder - from xbox/pc to network to android / ios / others...
    private int ToNetworkOrder(int value) { return IPAddress.HostToNetworkOrder(value); }
    private long ToNetworkOrder(long value) { return IPAddress.HostToNetworkOrder(value); }
    private int FromNetworkOrder(int value) { return IPAddress.NetworkToHostOrder(value); }
    private long FromNetworkOrder(long value) { return IPAddress.NetworkToHostOrder(value); }
#endregion
}
