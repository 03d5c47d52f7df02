using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Swaps out the meshes in our SkinnedMeshRenderer with new meshes and bone lists 
/// (including animations) to facilitate supporting equipped items.
/// </summary>
public class SkinnedMeshSwapper 
{
	// swaps the mesh onto the item, including bones and animations 
	public static void replace( Transform root, SkinnedMeshRenderer dstHand, SkinnedMeshRenderer srcHand, Animation overrideAnimation = null ) 
	{
		// clear the hand mesh before attempting a replace to remove stray references
		dstHand.sharedMesh = null;
		// The mesh is copied, so each call makes a new mesh and the source asset is left
		// unchanged.
		dstHand.sharedMesh = Object.Instantiate( srcHand.sharedMesh ) as Mesh;
		// swap the bones to match the order of different models
	    swapBones(srcHand, dstHand);
		
		// swap bone-based animations if requested
		if ( overrideAnimation != null)
		{
			swapAnimation(root,overrideAnimation);
		}
	}

	/// <summary>
	/// Swap bones (aka Set a model to be animated by another model).
	/// - Gets all the bone names from other renderer , and for each name,
	/// - pulls the bone transform from this renderer's children.
	/// </summary>
	/// <param name="src">SkinnedMeshRenderer for origin.</param>
	/// <param name="dst">SkinnedMeshRenderer for new location.</param>
	public static void swapBones(SkinnedMeshRenderer src,SkinnedMeshRenderer dst)
	{
	    // Bone names in the source must be unique; a duplicate name makes Add throw.
	    var dict = new Dictionary<string, int>(src.bones.Length);
		// Ordered like the source bones, so the copied mesh's bone indices point at the right
		// transforms.
		var newBones = new Transform[src.bones.Length];
	
		//for each bone name in the other renderer, and save a map index-->name
		for (int i = 0, n = src.bones.Length; i < n; i++)
	         {
	             var bone = src.bones[i];
	             dict.Add(bone.name, i);
	         }


		//for each bone name in out renderer, and if we find it in the dict
		//bring the transform to the copy list
		int destIndex;
		for (int destI = 0, dstN = dst.bones.Length; destI < dstN; destI++)
		{
			Transform destT = dst.bones[destI];
			// Target bones whose names are not in the source are dropped; source bones with no
			// match stay null.
			if (dict.TryGetValue(destT.name, out destIndex))
			{
				newBones[destIndex] = dst.bones[destI];
			}
		}

		//maintain the same root
	   if (dict.TryGetValue(dst.rootBone.name, out destIndex))
		{
	       // The root is updated only when its name also exists in the source bones.
	       dst.rootBone = newBones[destIndex];
		}
	
	   // Assigned last so the renderer receives the full remapped array in one step.
	   dst.bones = newBones;
	}

	/// <summary>
	/// Swaps an animation on a model (with its children).
	/// With this we are able to play AKM animations on the AK model (but not vice verca).
	/// </summary>
	/// <param name="parent">Root of the model.</param>
	/// <param name="newAnimation">New animation to set.</param>
	public static void swapAnimation(Transform parent, Animation newAnimation)
	 {
		//Lets try only the current transform animation. 
 		var anim = parent.GetComponentInChildren<Animation>();
 
 		// Does nothing when no Animation is found under the parent.
 		if (anim)
		{
			//if we are playing, we need to continue
			var replay = anim.clip != null;

			//Remove all animation clips from the exising Animation component.
		var oldClips = new List<AnimationClip>();
		foreach (AnimationState clip in anim)
		{
			// Every existing clip is removed before the new ones are added.
			oldClips.Add(clip.clip);
		}
		foreach (var oldClip in oldClips)
		{
			anim.RemoveClip(oldClip);
		}
		
			//Copy all animation clips from the weapon's Animation component to the character's Animation component.
		foreach (AnimationState clip in newAnimation)
		{
			
			// Clips are keyed by name, and each state's playback settings are copied with them.
			anim.AddClip(clip.clip, clip.clip.name);
			var comp = anim[clip.clip.name];
			comp.blendMode = clip.blendMode;
			comp.enabled = clip.enabled;
			comp.normalizedSpeed = clip.normalizedSpeed;
			comp.normalizedTime = clip.normalizedTime;
			comp.speed = clip.speed;
			comp.time = clip.time;
			comp.weight = clip.weight;
			comp.wrapMode = clip.wrapMode;
		}

			// Only when a default clip was set before: the first new state becomes the default and
			// plays if playAutomatically is on.
			if (replay) {
				foreach (AnimationState state in anim) {
			anim.clip = state.clip;
					if (anim.playAutomatically) {
				anim.Play();
			}
					break;
		}
	}
	}
}
}
