using UnityEngine;

/// <summary>
/// Character body and animation responsibilities.
/// </summary>
public class CharacterPrefab : MonoBehaviour {
    // The human body
    public Transform RootBone;

    public Transform UpperBodyBone;

    public Transform WeaponSocketBone;

    // Misc Animations
    public AnimationClip ThrowItem;

    public AnimationClip Idle;

    public AnimationClip Turn;

    public AnimationClip DeathAnim;

    public AnimationClip ChangeWeapon;

    public AnimationClip Reload;

	/// <summary>
	/// Both speeds are in world units per second, like the character's speed field.
	/// </summary>
	public float MaxIdleSpeed = 0.5f;

	public float MinWalkSpeed = 2.0f;

    // Gameobjects
    public ParticleSystem Blood;

    public SkinnedMeshRenderer Model;

    // Player Controller Animations
    public PlayerCharacter.Posimation[] PoseAnimations;

    public PlayerCharacter.MoveAnimation[] MoveAnimations;
}
