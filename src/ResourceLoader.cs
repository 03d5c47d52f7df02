using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the asset that belongs to a license hash: a weapon's or an item's prefab, a character,
/// an upgrade, a level's scene. The index is the asset Resources/ResourceIndex.
/// </summary>
public class ResourceLoader : ScriptableObject
{
	[Serializable]
	public class Entry
	{
		public int hash;
		public string path;
	}

	public Entry[] entries = new Entry[0];

	[NonSerialized]
	private Dictionary<int, string> paths;

	private static ResourceLoader instance;

	public static ResourceLoader Instance
	{
		get
		{
			if (instance == null)
				instance = Resources.Load("ResourceIndex") as ResourceLoader;
			return instance;
		}
	}

	/// <summary>
	/// The path of the hash's asset under Resources (for a level, its scene); null when the index
	/// has no such hash.
	/// </summary>
	public string GetPath(int hash)
	{
		if (paths == null)
		{
			paths = new Dictionary<int, string>();
			foreach (Entry entry in entries)
				paths[entry.hash] = entry.path;
		}

		string path;
		return paths.TryGetValue(hash, out path) ? path : null;
	}

	/// <summary>
	/// Null when the index has no such hash.
	/// </summary>
	public UnityEngine.Object Load(int hash)
	{
		string path = GetPath(hash);
		return path != null ? Resources.Load(path) : null;
	}

	/// <summary>
	/// A new copy in the scene of the hash's prefab, given as its component T; null when there is
	/// none.
	/// </summary>
	public T LoadAs<T>(int hash) where T : Component
	{
		UnityEngine.Object asset = Load(hash);

		GameObject prefab = asset as GameObject;
		if (prefab != null)
			return (Instantiate(prefab) as GameObject).GetComponent<T>();

		T component = asset as T;
		return component != null ? Instantiate(component) as T : null;
	}
}
