/*
 * Holds a first-person hand mesh and per-weapon animation overrides; getAnimationOverride returns
 * the first override whose weaponId.Hash equals the hash, or null.
 */
using UnityEngine;
using System;

[Serializable]
public class FpsHandAsset {
	public SkinnedMeshRenderer mesh;
	public OverrideAnimation[] overrideanimations = new OverrideAnimation[0];
	
	[Serializable]
	public class OverrideAnimation {
		public License weaponId;
		public Animation animations;
	}

	public Animation getAnimationOverride(int hash) {
		OverrideAnimation anim;
		anim = Array.Find<OverrideAnimation>(overrideanimations, item => item.weaponId.Hash == hash);
		return anim != null ? anim.animations : null;
	}

}
