/*
 * Pairs substrings with a control map; match lowercases only the device name, so entries
 * containing capitals never match.
 */
using UnityEngine;
using System;

[Serializable]
public class ControlMapPair {
	public string[] contains;

	public ControlMapAsset mapAsset;

	public bool match(string to) {
		to = to.ToLower();
		
		bool contained = false;
		for (int i = 0, cnt = contains.Length; i < cnt && !contained ; ++i) {
			string curr = contains[i];
			contained = (!string.IsNullOrEmpty(curr) && to.Contains(curr));
		}
		
		return contained;
	}
}
