/*
 * Drives the animated body of a networked player; InUse is true only when connected and the
 * player's network view is not owned locally, and most methods return early otherwise. The
 * constructor instantiates the character prefab under the player, assigns each clip to a layer and
 * enables the idle and locomotion loops. FixedUpdate derives local velocity from position change.
 * Update counts down weapon and muzzle-effect timers and picks the locomotion clip nearest that
 * velocity. LateUpdate then twists the root and hip bones so the legs follow movement while the
 * upper body keeps its facing and pitch.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerCharacter
{
    const bool showDebug = false;

    /// <summary>
    /// Pairs a weapon category with the upper-body idle loop and the additive fire clip used while
    /// that weapon is held.
    /// </summary>
    [System.Serializable]
    public class Posimation
    {
        public WeaponCategory category;
        public AnimationClip idle;
        public AnimationClip fire;
    }

    [System.Serializable]
    public class MoveAnimation
    {
        public AnimationClip clip;
        public float animationSpeed;
        public Vector3 velocity;

        [HideInInspector]
        public float weight;
        [HideInInspector]
        public bool currentBest;
        [HideInInspector]
        public float speed;
        [HideInInspector]
        public float angle;

        /// <summary>
        /// Drops the vertical part so speed and angle are horizontal; a velocity of (3,1,4) gives
        /// speed 5 and angle about 36.9 degrees.
        /// </summary>
        public void Init()
        {
            velocity.y = 0;
            speed = velocity.magnitude;
            angle = HorizontalAngle(velocity);
        }
    }

    /// <summary>
    /// Higher layers take blend weight first, so upper-body actions sit above idle and locomotion.
    /// </summary>
    const int LowerbodyLayer 	= 1;
    const int IdleLayer			= 2;
    const int TurnLayer			= 3;
    const int IdleUpperbodyLayer= 4;
    const int UpperbodyLayer	= 5;

    /// <summary>
    /// Largest offset in degrees between lower body and character facing before LateUpdate resets
    /// the turn target.
    /// </summary>
    const int MaxTurnAngle		= 45;
    const float FadeTime		= 0.3f;

	public bool InUse;
    public bool alive = true;

    private CharacterPrefab prefab;

    private GameObject	 rootObject;
    private Animation	 animation;
    private Transform rootBone;
    private Transform hipTransform;
    private Transform weaponTransform;
    private MoveAnimation[] moveAnimations;
    private Posimation[] poseAnimations;
    private SkinnedMeshRenderer model;
    private GameObject currentWeapon;
    private GameObject currentWeaponEffect;

    /// <summary>
    /// Pitch in degrees from SetRotation, applied to the hip bone around the character's right
    /// axis.
    /// </summary>
    private float pitchDirr;
    /// <summary>
    /// Seconds left for the weapon to stay hidden; once this reaches zero, Update shows the weapon
    /// again.
    /// </summary>
    public float weaponHideTimer;
    public float weaponEffectTimer;

    private Transform tr;

    public Vector3 lastPosition;
    public Vector3 velocity;

    public Vector3 localVelocity;
    public float speed;
    public float angle;
    public float idleWeight;

	public float lastTime = 1f;

	public Vector3 lowerBodyForwardTarget = Vector3.forward;	//Where the character is (should be) looking
	public Vector3 lowerBodyForward = Vector3.forward;			//Where the lower body bone is looking at. A delayed version of lowerBodyForwardTarget

    private Posimation activePose;
    private MoveAnimation bestAnimation;
    public float lowerBodyDeltaAngle;
    public Vector3 defaultRootBoneAngles;

    public float upperbodyAnimation;
    public float upperbodyAnimationCurrent;

    /// <summary>
    /// Maps each weapon prefab to its instance, so switching back reuses the same object.
    /// </summary>
    private Dictionary<GameObject, GameObject> weaponList;

    public PlayerCharacter(Dead.Player player, CharacterAsset asset)
    {
        InUse = ConnectionController.IsConnected && !player.networkView.isMine;

        //If there is no prefab, we make sure it doesn't try to update the character and then return.
        if (!InUse || asset.Prefab == null)
        {
            InUse = false;
            return;
        }

        prefab = Object.Instantiate(asset.Prefab) as CharacterPrefab;

        rootObject = prefab.gameObject;
        animation = rootObject.animation;
        tr = rootObject.transform;
        rootBone = prefab.RootBone;
        hipTransform = prefab.UpperBodyBone;
        weaponTransform = prefab.WeaponSocketBone;
        moveAnimations = prefab.MoveAnimations;
        poseAnimations = prefab.PoseAnimations;
        model = prefab.Model;
        defaultRootBoneAngles = rootBone.localEulerAngles;

        // Parented at the player's origin with its rotation, so the model moves with the player
        // object.
        tr.parent = player.transform;

        tr.rotation = player.transform.rotation;
        tr.localPosition = Vector3.zero;

        lastPosition = tr.position;

        weaponList = new Dictionary<GameObject, GameObject>();

        //setup animation
        foreach (MoveAnimation moveAnim in moveAnimations)
        {
            moveAnim.Init();
            // All locomotion loops stay enabled on one layer, and CrossFade in UpdateAnimation
            // shifts weight among them.
            animation[moveAnim.clip.name].layer = LowerbodyLayer;
            animation[moveAnim.clip.name].wrapMode = WrapMode.Loop;
            animation[moveAnim.clip.name].enabled = true;
            animation[moveAnim.clip.name].speed = moveAnim.animationSpeed;
        }

        // Keeps the normalized time of this layer's loops in step, so walk and run cycles blend
        // without drifting apart.
        animation.SyncLayer(LowerbodyLayer);

        animation[prefab.Idle.name].layer = IdleLayer;
        animation[prefab.Idle.name].wrapMode = WrapMode.Loop;
        animation[prefab.Idle.name].enabled = true;
        animation[prefab.Turn.name].layer = TurnLayer;
        animation[prefab.Turn.name].wrapMode = WrapMode.Once;
        // Death shares the idle layer and stays disabled until Die rewinds and plays it.
        animation[prefab.DeathAnim.name].layer = IdleLayer;
        animation[prefab.DeathAnim.name].wrapMode = WrapMode.Clamp;
        animation[prefab.DeathAnim.name].enabled = false;

        animation[prefab.ThrowItem.name].layer = UpperbodyLayer;
        animation[prefab.ThrowItem.name].weight = 1;
        // Additive, and the mixing transform limits it to the hip bone and its children.
        animation[prefab.ThrowItem.name].blendMode = AnimationBlendMode.Additive;
        animation[prefab.ThrowItem.name].AddMixingTransform(hipTransform);
        animation[prefab.ChangeWeapon.name].layer = UpperbodyLayer;
        animation[prefab.ChangeWeapon.name].weight = 1;
        animation[prefab.ChangeWeapon.name].blendMode = AnimationBlendMode.Additive;
        animation[prefab.ChangeWeapon.name].AddMixingTransform(hipTransform);
        animation[prefab.Reload.name].layer = UpperbodyLayer;
        animation[prefab.Reload.name].weight = 1;
        animation[prefab.Reload.name].blendMode = AnimationBlendMode.Additive;
        animation[prefab.Reload.name].AddMixingTransform(hipTransform);

        foreach (Posimation pose in poseAnimations)
        {
            // Every pose idle is enabled at weight zero; SetPoseIdle raises only the active one to
            // full weight.
            animation[pose.idle.name].layer = IdleUpperbodyLayer;
            animation[pose.idle.name].weight = 0;
            animation[pose.idle.name].wrapMode = WrapMode.Loop;
            animation[pose.idle.name].enabled = true;

            animation[pose.idle.name].AddMixingTransform(hipTransform);

            animation[pose.fire.name].layer = UpperbodyLayer;
            animation[pose.fire.name].weight = 1;
            animation[pose.fire.name].wrapMode = WrapMode.Once;
            animation[pose.fire.name].blendMode = AnimationBlendMode.Additive;

            animation[pose.fire.name].AddMixingTransform(hipTransform);
        }

        animation.SyncLayer(IdleLayer);

        //Select an aim pose to play
        activePose = GetWeaponPose(WeaponCategory.AssaultRifle);
        // GetWeaponPose returns null when no pose matches, and the pose methods then do nothing.
        SetPoseIdle(true);
    }
    public Vector3 GetRoot()
    {
        return rootBone.transform.position;
    }
    public void ShowCharacter(bool visible)
    {
        if (!InUse) return;

        model.enabled = visible;

        if (currentWeapon != null) SetWeaponVisibility(visible);
    }

    public void SetWeapon(WeaponCategory category, GameObject weapon)
    {
        if (!InUse) return;
        if (weapon == null) return;

        GameObject weaponToBe = null;

        // The first use of a weapon prefab instantiates it; later uses take the cached instance.
        if (!weaponList.TryGetValue(weapon, out weaponToBe))
        {
            weaponToBe = Object.Instantiate(weapon) as GameObject;
            weaponList.Add(weapon, weaponToBe);
        }

        if (currentWeapon != null)
        {
            SetWeaponVisibility(false);
        }
        currentWeapon = weaponToBe;
        // Searches for Muzzle only under the weapon's first child; without it there is no fire
        // effect.
        var muzzel = currentWeapon.transform.GetChild(0).FindChild("Muzzle");
        if (muzzel != null)
            currentWeaponEffect = muzzel.gameObject;
        else
            currentWeaponEffect = null;

        currentWeapon.transform.parent = weaponTransform;
        currentWeapon.transform.localPosition = Vector3.zero;
        currentWeapon.transform.localRotation = Quaternion.identity;
        currentWeapon.transform.localScale = Vector3.one;

        // The old pose idle is switched off before the new one is chosen, so only one idle pose
        // carries weight.
        SetPoseIdle(false);
        activePose = GetWeaponPose(category);
        SetPoseIdle(true);
        ChangeWeapon();
        SetWeaponEffectVisibility(false);
    }

    private Posimation GetWeaponPose(WeaponCategory category)
    {
        foreach (Posimation pose in poseAnimations)
        {
            if (pose.category == category) return pose;
        }
        return null;
    }

    /// <summary>
    /// A positive duration hides the weapon now, and Update shows it when the timer runs out; zero
    /// or less shows it at once.
    /// </summary>
    public void HideWeapon(float duration)
    {
        weaponHideTimer = duration;
        SetWeaponVisibility(weaponHideTimer <= 0);
    }

    public void SetWeaponVisibility(bool visible)
    {
        if (currentWeapon == null)
            return;

        // Returns early when the weapon is already in the requested state, so the per-frame call
        // from Update costs little.
        if (currentWeapon.activeSelf == visible)
            return;

        // While the model is not rendered, the weapon stays inactive even when asked to show, and
        // the next Update call retries.
        currentWeapon.SetActive(visible && model.isVisible);
        if (visible) weaponHideTimer = 0;
    }
    /// <summary>
    /// Turns the muzzle effect on for the given seconds; Update switches it off afterwards.
    /// </summary>
    private void ShowWeaponEffect(float duration)
    {
        weaponEffectTimer = duration;
        SetWeaponEffectVisibility(weaponEffectTimer > 0);
    }

    public void SetWeaponEffectVisibility(bool visible)
    {
        if (currentWeaponEffect == null)
            return;

        if (currentWeaponEffect.activeSelf == visible)
            return;

        currentWeaponEffect.SetActive(visible);
        if (!visible) weaponEffectTimer = 0;
    }

    private void SetPoseIdle(bool active)
    {
        if (activePose == null) return;

        animation[activePose.idle.name].enabled = active;
        if (active)
            animation[activePose.idle.name].weight = 1;
        else
            animation[activePose.idle.name].weight = 0;
    }

    public void SetRotation(Vector3 rotation)
    {
        pitchDirr = rotation.x;
    }

    /// <summary>
    /// Disables every upper-body clip so that no action plays over the death animation.
    /// </summary>
    private void StopUpperbody()
    {
        animation[prefab.ThrowItem.name].enabled = false;
        animation[prefab.Reload.name].enabled = false;
        animation[prefab.ChangeWeapon.name].enabled = false;

        if (activePose == null) return;

        animation[activePose.fire.name].enabled = false;
        SetPoseIdle(false);
    }

    private void WeightUpperbody(float idle, float others)
    {
        animation[prefab.ThrowItem.name].weight = others;
        animation[prefab.Reload.name].weight = others;
        animation[prefab.ChangeWeapon.name].weight = others;

        if (activePose == null) return;

        animation[activePose.fire.name].weight = others;
        animation[activePose.idle.name].weight = idle;
    }

    private void InitiateUpperBodyAnim(float duration)
    {
        upperbodyAnimation = duration;
        upperbodyAnimationCurrent = duration;
    }

    /// <summary>
    /// The fade is 1 at the start of an action, falls to 0 over FadeTime, stays 0 in the middle and
    /// rises back in the last FadeTime seconds; for a 1-second action, 0.1 seconds in gives about
    /// 0.67.
    /// </summary>
    private void UpdateUpperWeight()
    {
        if (upperbodyAnimationCurrent <= 0)
        {
            WeightUpperbody(1, 0);
            return;
        }

        upperbodyAnimationCurrent -= Time.deltaTime;

        float otherAnim;
        float idleAnim;

        if (upperbodyAnimationCurrent > upperbodyAnimation - FadeTime)
        {
            otherAnim = Mathf.Lerp(1, 0, (upperbodyAnimation - upperbodyAnimationCurrent) / FadeTime);
            idleAnim = 1 - otherAnim;
        }
        else
        if (upperbodyAnimationCurrent < FadeTime)
        {
            otherAnim = Mathf.Lerp(1, 0, upperbodyAnimationCurrent / FadeTime);
            idleAnim = 1 - otherAnim;
        }
        else
        {
            otherAnim = 0;
            idleAnim = 1;
        }

        WeightUpperbody(otherAnim, idleAnim);
    }

    public void Die()
    {
        if (!InUse) return;

        alive = false;
        StopUpperbody();

        // Rewinding makes the death clip start from its beginning even if it played before.
        animation.Rewind(prefab.DeathAnim.name);
        animation.Play(prefab.DeathAnim.name);
    }

    public void Alive()
    {
        if (!InUse) return;

        alive = true;
        // Play stops other clips on the same layer, so this also ends the death clip.
        animation.Play(prefab.Idle.name);
        SetPoseIdle(true);
    }

    public bool IsAlive()
    {
        return InUse && alive;
    }

    public void TakeDamageEffect(Vector3 direction)
    {
        if (!InUse) return;
        // While the blood effect is still playing, rapid hits do not restart it.
        if (!prefab.Blood.isPlaying)
        {
            // Places the blood 1.3 units above the origin, moved 0.1 units against the hit
            // direction.
            prefab.Blood.transform.position = tr.position + Vector3.up * 1.3f - direction.normalized * 0.1f;

            prefab.Blood.Play();
        }
    }

    public void ChangeWeapon()
    {
        if (!InUse) return;
        animation[prefab.ChangeWeapon.name].enabled = true;
        animation.Play(prefab.ChangeWeapon.name);
        InitiateUpperBodyAnim(prefab.ChangeWeapon.length);

        // The weapon reappears halfway through the change clip; a throw hides it for three
        // quarters of its clip.
        HideWeapon(prefab.ChangeWeapon.length * 0.5f);
    }

    public void UseItem()
    {
        if (!InUse) return;
        animation[prefab.ThrowItem.name].enabled = true;
        animation.Play(prefab.ThrowItem.name);
        InitiateUpperBodyAnim(prefab.ThrowItem.length);

        HideWeapon(prefab.ThrowItem.length * 0.75f);
    }

    public void ShowFire()
    {
        if (!InUse) return;
        if (activePose == null) return;

        animation.Play(activePose.fire.name);
        InitiateUpperBodyAnim(activePose.fire.length);
        SetWeaponVisibility(true);
        // The muzzle effect lasts a tenth of the clip, so a 0.5-second fire clip lights it for
        // 0.05 seconds.
        ShowWeaponEffect(activePose.fire.length * 0.1f);
    }

    public void ReloadWeapon()
    {
        if (!InUse) return;
        animation[prefab.Reload.name].enabled = true;
        animation.Play(prefab.Reload.name);
        InitiateUpperBodyAnim(prefab.Reload.length);

        SetWeaponVisibility(true);
    }

    public void FixedUpdate()
    {
        if (!InUse || GameTime.IsPaused()) return;

        float time = Time.realtimeSinceStartup;
        // Divides by real time elapsed between calls, so time scale does not affect the measured
        // velocity.
        velocity = (tr.position - lastPosition) / (time - lastTime);
        if (!alive) velocity = Vector3.zero;

        localVelocity = tr.InverseTransformDirection(velocity);
		localVelocity.y = 0f;

		speed = localVelocity.magnitude;
    	angle = HorizontalAngle(localVelocity);

        lastPosition = tr.position;
        lastTime = time;
    }

    public void Update()
    {
        if (!InUse || GameTime.IsPaused()) return;

        if (showDebug && Input.GetKeyDown(KeyCode.Y))
        {
            if (alive)
                Die();
            else
                Alive();
        }

        //Hide weapon
        if (weaponHideTimer > 0)
        {
            weaponHideTimer -= Time.deltaTime;
        }
        else
        {
            SetWeaponVisibility(true);
        }

        //Hide Effect
        if (weaponEffectTimer > 0)
        {
            weaponEffectTimer -= Time.deltaTime;
        }
        else
        {
            SetWeaponEffectVisibility(false);
        }

        UpdateAnimation();
    }

    private void UpdateAnimation()
    {
        // Maps speed between MinWalkSpeed and MaxIdleSpeed onto 0..1 and eases idleWeight toward
        // it at ten times the frame time.
        idleWeight = Mathf.Lerp(idleWeight, Mathf.InverseLerp(prefab.MinWalkSpeed, prefab.MaxIdleSpeed, speed), Time.deltaTime * 10);

        if (alive)
        {
            animation[prefab.Idle.name].enabled = true;
            animation.Play(prefab.Idle.name);
            animation[prefab.Idle.name].weight = idleWeight;
        }
        

        if (speed > 0)
        {
            float score = float.PositiveInfinity;
            foreach (MoveAnimation moveAnim in moveAnimations)
            {
                // The score is the heading difference in degrees plus the speed difference, and
                // the lowest score wins.
                var deltaAngle = Mathf.Abs(Mathf.DeltaAngle(angle, moveAnim.angle));
                var deltaSpeed = Mathf.Abs(speed - moveAnim.speed);

                var moveScore = deltaAngle + deltaSpeed;

                // A 10% discount for the current clip makes a rival beat it clearly; a score of 20
                // counts as 18.
                if (moveAnim == bestAnimation)
                    moveScore *= 0.9f;

                if (moveScore < score)
                {
                    bestAnimation = moveAnim;
                    score = moveScore;
                }
            }
            animation.CrossFade(bestAnimation.clip.name);
        }
        else
        {
            // With no movement, all locomotion clips stop and the next move picks a clip afresh.
            bestAnimation = null;
            foreach (MoveAnimation moveAnim in moveAnimations)
                animation.Stop(moveAnim.clip.name);

        }

        // The turn clip plays while the lower body lags its target and the character is mostly
        // idle.
        if (lowerBodyForward != lowerBodyForwardTarget && idleWeight >= 0.9f && alive)
        {
            animation[prefab.Turn.name].weight = 1;
            animation.CrossFade(prefab.Turn.name, 0.05f);
        }
        else
        {
            if (animation.IsPlaying(prefab.Turn.name))
                animation[prefab.Turn.name].weight = 0;
        }
    }

    /// <summary>
    /// Runs after animation is sampled, so bone rotations set here apply on top of the animated
    /// pose.
    /// </summary>
    public void LateUpdate()
    {
        if (!InUse || GameTime.IsPaused()) return;

        if (alive)
        {
            idleWeight = Mathf.InverseLerp(prefab.MinWalkSpeed, prefab.MaxIdleSpeed, speed);

            //Turn lower body while moving
            if (idleWeight < 1)
            {
                Vector3 resultAnimation = Vector3.zero;

                foreach (MoveAnimation moveAnim in moveAnimations)
                {
                    if (animation[moveAnim.clip.name].weight == 0) continue;
                    // Sums blend-weighted velocities of active clips that point along the
                    // movement.
                    if (Vector3.Dot(moveAnim.velocity, localVelocity) <= 0) continue;

                    resultAnimation += moveAnim.velocity * animation[moveAnim.clip.name].weight;
                }

                // The angle between where the blended clips move and the real movement becomes the
                // root yaw, eased at ten times the frame time.
                float deltaToVelocity = Mathf.DeltaAngle(HorizontalAngle(tr.rotation * resultAnimation.normalized), HorizontalAngle(velocity.normalized));

                lowerBodyDeltaAngle = Mathf.LerpAngle(lowerBodyDeltaAngle, deltaToVelocity, Time.deltaTime * 10);

                lowerBodyForwardTarget = tr.forward;
                lowerBodyForward = Quaternion.Euler(0, lowerBodyDeltaAngle, 0) * lowerBodyForwardTarget;
            }
            else
            {
                // Standing still, the lower body turns toward its target at up to 520 degrees per
                // second.
                lowerBodyForward = Vector3.RotateTowards(lowerBodyForward, lowerBodyForwardTarget, Time.deltaTime * 520 * Mathf.Deg2Rad, 1);
                lowerBodyDeltaAngle = Mathf.DeltaAngle(HorizontalAngle(tr.forward.normalized), HorizontalAngle(lowerBodyForward.normalized));
                // Past MaxTurnAngle the target snaps to the facing, which starts the turn clip in
                // UpdateAnimation.
                if (Mathf.Abs(lowerBodyDeltaAngle) > MaxTurnAngle)
                    lowerBodyForwardTarget = tr.forward.normalized;
            }


            Quaternion yawRotation = Quaternion.Euler(0, lowerBodyDeltaAngle, 0);

            // The root takes the yaw and the hip its inverse, so the upper body keeps facing
            // forward before pitch is added.
            rootBone.rotation = yawRotation * rootBone.rotation;

            if (hipTransform)
            {
                hipTransform.rotation = Quaternion.Inverse(yawRotation) * hipTransform.rotation;

                float hipAngle = pitchDirr;
                hipTransform.Rotate(tr.right, hipAngle, Space.World);
            }

            prefab.transform.localRotation = Quaternion.identity;
        }
        else
        {
            tr.rotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Heading in degrees from +z toward +x: (0,0,1) gives 0, (1,0,0) gives 90 and (0,0,-1) gives
    /// 180.
    /// </summary>
    private static float HorizontalAngle(Vector3 direction)
    {
        return Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
    }
}
