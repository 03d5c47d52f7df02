/*
 * Copies a PlayerCharacter's timers, motion and animation fields into public fields of this
 * component once per frame, so they can be watched in the Inspector. SetChar must run before the
 * first Update, and values flow one way only, so editing them here changes nothing on the
 * character.
 */
using UnityEngine;

public class CharPlayerInspector : MonoBehaviour {
    private PlayerCharacter character;

    // PlayerCharacter Variables
    public float weaponHideTimer;

    public float weaponEffectTimer;

    public bool alive = true;

    // Public
    public float lastTime = 1;

    public Vector3 lastPosition;

    public Vector3 velocity;

    public Vector3 localVelocity;

    public float speed;

    public float angle;

    public float idleWeight;

    public float lowerBodyDeltaAngle;

    public Vector3 lowerBodyForwardTarget = Vector3.forward;

    public Vector3 lowerBodyForward = Vector3.forward;

    // Model animation
    public Vector3 defaultRootBoneAngles;

    public float upperbodyAnimation;

    public float upperbodyAnimationCurrent;

    public void SetChar(PlayerCharacter character) {
        this.character = character;
    }

    // Change Params
    void Update() {
        weaponHideTimer = character.weaponHideTimer;
        weaponEffectTimer = character.weaponEffectTimer;

        alive = character.alive;
        
        lastTime = character.lastTime;

        lastPosition = character.lastPosition;
        velocity = character.velocity;
        localVelocity = character.localVelocity;
        speed = character.speed;
        angle = character.angle;
        idleWeight = character.idleWeight;

        lowerBodyDeltaAngle = character.lowerBodyDeltaAngle;

        lowerBodyForwardTarget = character.lowerBodyForwardTarget;
        lowerBodyForward = character.lowerBodyForward;

        defaultRootBoneAngles = character.defaultRootBoneAngles;
        upperbodyAnimation = character.upperbodyAnimation;
        upperbodyAnimationCurrent = character.upperbodyAnimationCurrent;
    }
}
