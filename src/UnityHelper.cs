using System;
using UnityEngine;

/// <summary>
/// Small helpers over GameObject activation, layers and finding the players.
/// </summary>
public static class UnityHelper
{
	/// <summary>
	/// Sets the object's own active flag; its children keep theirs.
	/// </summary>
	public static void SetActive(GameObject gameObject, bool active)
	{
		gameObject.SetActive(active);
	}

	/// <summary>
	/// Same as SetActive: only the object's own flag changes.
	/// </summary>
	public static void SetActiveSelf(GameObject gameObject, bool active)
	{
		gameObject.SetActive(active);
	}

	/// <summary>
	/// Sets the object and every object below it, at any depth.
	/// </summary>
	public static void SetActiveRecursively(GameObject gameObject, bool active)
	{
		gameObject.SetActive(active);
		SetActiveChildren(gameObject, active);
	}

	/// <summary>
	/// Sets every object below this one, at any depth, but not the object itself.
	/// </summary>
	public static void SetActiveChildren(GameObject gameObject, bool active)
	{
		Transform transform = gameObject.transform;
		for (int i = 0; i < transform.childCount; i++)
		{
			SetActiveRecursively(transform.GetChild(i).gameObject, active);
		}
	}

	/// <summary>
	/// The object's own active flag, as SetActive sets it; an active object under an inactive
	/// parent still counts as active. Also callable as gameObject.IsActive().
	/// </summary>
	public static bool IsActive(this GameObject gameObject)
	{
		return gameObject.activeSelf;
	}

	/// <summary>
	/// True when the object's layer is one of the mask's layers.
	/// </summary>
	public static bool IsInLayerMask(GameObject gameObject, LayerMask mask)
	{
		return (mask.value & (1 << gameObject.layer)) != 0;
	}

	/// <summary>
	/// Logs the message as an error and stops the caller with an exception.
	/// </summary>
	public static void Crash(string message)
	{
		Debug.LogError(message);
		throw new InvalidOperationException(message);
	}

	/// <summary>
	/// The object of the first player found, or null when there is none.
	/// </summary>
	public static GameObject GetPlayer()
	{
		Dead.Player player = UnityEngine.Object.FindObjectOfType(typeof(Dead.Player)) as Dead.Player;
		return player != null ? player.gameObject : null;
	}

	/// <summary>
	/// The objects of all players in the scene.
	/// </summary>
	public static GameObject[] GetPlayers()
	{
		UnityEngine.Object[] players = UnityEngine.Object.FindObjectsOfType(typeof(Dead.Player));
		GameObject[] playerObjects = new GameObject[players.Length];
		for (int i = 0; i < players.Length; i++)
		{
			playerObjects[i] = ((Dead.Player)players[i]).gameObject;
		}
		return playerObjects;
	}
}
