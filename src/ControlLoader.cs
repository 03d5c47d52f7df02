/*
 * Saves and loads the player's list of control map pairs as a binary file in Unity's persistent
 * data folder, named by prefixing c_fileName with LocalUserGUID. Save converts each pair to an
 * IntermediateControlMapPair and writes it. Load rebuilds pairs and wraps each map in a new
 * ControlMapAsset. Every nullable array, string or object is preceded by a bool or a count of -1.
 * Each read helper consumes exactly what its write twin produced, so both sides must change
 * together.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

/// <summary>
/// Local file persistence for control preferences. Interacts via a Unity serializable intermediate type.
/// </summary>
public static class ControlLoader {
	public const string c_fileName = "_controls.bin";

	/// <summary>
	/// Written as the first Int32 of the file and checked before anything else is read; changing it
	/// makes files written with the old value unreadable.
	/// </summary>
	private const int c_formatMarker = 0x434D4150;

	public static IList<ControlMapPair> Load() {
		var path = Application.persistentDataPath + "/" + Zenlatec.LocalUserGUID + c_fileName;
		if (File.Exists(path)) {
			// Any failure while reading, such as a cut-short file, is swallowed, and the same
			// empty array as for a missing file comes back.
			try {
				using (var file = new FileStream(path, FileMode.Open))
				using (var reader = new BinaryReader(file)) {
					return readPairs(reader);
				}
			} catch (System.Exception) {
				// ignore the load attempt
			}
		}
		
		return new ControlMapPair[0];
	}

	public static void Save(List<ControlMapPair> controls) {
		var path = Application.persistentDataPath + "/" + Zenlatec.LocalUserGUID + c_fileName;
		try {
			// FileMode.Create truncates an existing file first, so a null list leaves an empty
			// file; Load then fails to read it and returns an empty array.
			using (var file = new FileStream(path, FileMode.Create)) {
				if (controls != null) {
					var data = controls.ConvertAll(pair => new IntermediateControlMapPair(pair));
					using (var writer = new BinaryWriter(file)) {
						writePairs(writer, data);
					}
				}
			}
		} catch (System.Exception) {
			// cannot save, do nothing
		}
	}

	public static void Clear() {
		Save(new List<ControlMapPair>());
	}

	/// <summary>
	/// File layout: format marker, pair count, then for each pair its contains strings followed by
	/// its map.
	/// </summary>
	private static void writePairs(BinaryWriter writer, List<IntermediateControlMapPair> data) {
		writer.Write(c_formatMarker);
		writer.Write(data.Count);
		foreach (var pair in data) {
			writeStrings(writer, pair.contains);
			writeMap(writer, pair.map);
		}
	}

	private static List<ControlMapPair> readPairs(BinaryReader reader) {
		if (reader.ReadInt32() != c_formatMarker) {
			return null;
		}

		int count = reader.ReadInt32();
		var pairs = new List<ControlMapPair>();
		for (int i = 0; i < count; ++i) {
			ControlMapPair pair = new ControlMapPair();
			pair.contains = readStrings(reader);
			pair.mapAsset = ScriptableObject.CreateInstance<ControlMapAsset>();
			pair.mapAsset.data = readMap(reader);
			pairs.Add(pair);
		}
		return pairs;
	}

	/// <summary>
	/// Map layout: presence bool; analog count or -1; per analog a presence bool, id, target as
	/// Int32, a bool then min and max if a Range exists, scale and threshold; then a presence bool
	/// for keys and the ten key arrays in a fixed order that readMap repeats.
	/// </summary>
	private static void writeMap(BinaryWriter writer, ControlMap map) {
		writer.Write(map != null);
		if (map == null) {
			return;
		}

		var analogs = map.analogInputs;
		writer.Write(analogs != null ? analogs.Length : -1);
		if (analogs != null) {
			foreach (var analog in analogs) {
				writer.Write(analog != null);
				if (analog == null) {
					continue;
				}
				writeString(writer, analog.id);
				writer.Write((int)analog.target);
				writer.Write(analog.map != null);
				if (analog.map != null) {
					writer.Write(analog.map.min);
					writer.Write(analog.map.max);
				}
				writer.Write(analog.scale);
				writer.Write(analog.threshold);
			}
		}

		var keys = map.keys;
		writer.Write(keys != null);
		if (keys != null) {
			writeKeyCodes(writer, keys.fire);
			writeKeyCodes(writer, keys.scope);
			writeKeyCodes(writer, keys.useItem);
			writeKeyCodes(writer, keys.reload);
			writeKeyCodes(writer, keys.nextWeapon);
			writeKeyCodes(writer, keys.prevWeapon);
			writeKeyCodes(writer, keys.nextItem);
			writeKeyCodes(writer, keys.prevItem);
			writeKeyCodes(writer, keys.select);
			writeKeyCodes(writer, keys.pause);
		}
	}

	private static ControlMap readMap(BinaryReader reader) {
		if (!reader.ReadBoolean()) {
			return null;
		}

		var map = new ControlMap();

		int analogCount = reader.ReadInt32();
		// A negative count marks a null array, matching the -1 writeMap writes. Null slots stay
		// null in the new array, so {a, null} comes back with length 2 and index 1 null.
		if (analogCount >= 0) {
			map.analogInputs = new ControlMap.Analog[analogCount];
			for (int i = 0; i < analogCount; ++i) {
				if (!reader.ReadBoolean()) {
					continue;
				}
				var analog = new ControlMap.Analog();
				analog.id = readString(reader);
				analog.target = (AnalogInputs.Axis)reader.ReadInt32();
				if (reader.ReadBoolean()) {
					float min = reader.ReadSingle();
					float max = reader.ReadSingle();
					analog.map = new Range(min, max);
				} else {
					analog.map = null;
				}
				analog.scale = reader.ReadSingle();
				analog.threshold = reader.ReadSingle();
				map.analogInputs[i] = analog;
			}
		} else {
			map.analogInputs = null;
		}

		if (reader.ReadBoolean()) {
			var keys = new ControlMap.Keys();
			keys.fire = readKeyCodes(reader);
			keys.scope = readKeyCodes(reader);
			keys.useItem = readKeyCodes(reader);
			keys.reload = readKeyCodes(reader);
			keys.nextWeapon = readKeyCodes(reader);
			keys.prevWeapon = readKeyCodes(reader);
			keys.nextItem = readKeyCodes(reader);
			keys.prevItem = readKeyCodes(reader);
			keys.select = readKeyCodes(reader);
			keys.pause = readKeyCodes(reader);
			map.keys = keys;
		} else {
			map.keys = null;
		}

		return map;
	}

	/// <summary>
	/// A bool flag comes first so that null survives the round trip; BinaryWriter then writes the
	/// string with a length prefix.
	/// </summary>
	private static void writeString(BinaryWriter writer, string value) {
		writer.Write(value != null);
		if (value != null) {
			writer.Write(value);
		}
	}

	private static string readString(BinaryReader reader) {
		return reader.ReadBoolean() ? reader.ReadString() : null;
	}

	private static void writeStrings(BinaryWriter writer, string[] values) {
		// Count -1 stands for a null array; an empty array writes 0 and reads back as an empty
		// array, not null.
		writer.Write(values != null ? values.Length : -1);
		if (values != null) {
			foreach (var value in values) {
				writeString(writer, value);
			}
		}
	}

	private static string[] readStrings(BinaryReader reader) {
		int count = reader.ReadInt32();
		if (count < 0) {
			return null;
		}
		var values = new string[count];
		for (int i = 0; i < count; ++i) {
			values[i] = readString(reader);
		}
		return values;
	}

	private static void writeKeyCodes(BinaryWriter writer, KeyCode[] keys) {
		writer.Write(keys != null ? keys.Length : -1);
		if (keys != null) {
			foreach (var key in keys) {
				writer.Write((int)key);
			}
		}
	}

	private static KeyCode[] readKeyCodes(BinaryReader reader) {
		int count = reader.ReadInt32();
		if (count < 0) {
			return null;
		}
		var keys = new KeyCode[count];
		for (int i = 0; i < count; ++i) {
			keys[i] = (KeyCode)reader.ReadInt32();
		}
		return keys;
	}
}

[System.Serializable]
public class IntermediateControlMapPair {
	public string[] contains;

	public ControlMap map;

	/// <summary>
	/// Shares the pair's contains array and map object by reference rather than copying them;
	/// pair.mapAsset must not be null.
	/// </summary>
	public IntermediateControlMapPair(ControlMapPair pair) {
		contains = pair.contains;
		map = pair.mapAsset.data;
	}

	public static explicit operator ControlMapPair(IntermediateControlMapPair other) {
		ControlMapPair pair = new ControlMapPair();
		pair.mapAsset = ScriptableObject.CreateInstance<ControlMapAsset>();
		pair.mapAsset.data = other.map;
		pair.contains = other.contains;
		return pair;
	}
}
