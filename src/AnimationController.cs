/*
 * Drives a character's upper-body animation and spine aiming. Action calls load a clip named by
 * action and weapon through ResourceManager, swap it into the Animator through a fresh
 * AnimatorOverrideController, set a per-weapon spine offset from the Rotations table, and play a
 * state on layer 1. Each LateUpdate, after the Animator has posed the skeleton, the spine bone is
 * re-rotated by a smoothed horizontal aim angle and a smoothed copy of that offset, then
 * OnLateUpdate subscribers run. State behaviours call ChangeActiveState to ease the offset back to
 * the weapon's idle value. Start must run first, since it caches the components and builds the
 * table the other methods read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationController : MonoBehaviour
{
    protected Animator characterAnimator;
    protected bool downMaskBusyFlag;
    protected bool upMaskBusyFlag;
    /// <summary>
    /// Bone re-rotated every LateUpdate; found by name in Start.
    /// </summary>
    protected Transform rootSpineBone;
    protected Quaternion rootSpineInitialRotation;
    protected CharacterMain characterMain;
    /// <summary>
    /// Target spine offset in Euler degrees for the current action; set from the Rotations table or
    /// eased by coroutines, and chased by lerpedRotAngles each LateUpdate.
    /// </summary>
    Vector3 rotAngles;
    /// <summary>
    /// Smoothed offset actually applied to the spine bone.
    /// </summary>
    Vector3 lerpedRotAngles;
    /// <summary>
    /// Smoothed horizontal aim angle, held in X; zeroed whenever bone rotation is switched off.
    /// </summary>
    Vector3 lerpedYTune;
    /// <summary>
    /// Public so the latest aim target can be watched; LerpYTuneRotation overwrites it each frame
    /// that bone rotation runs.
    /// </summary>
    public Vector3 DebugHorizontTune;
    public bool tuneFlag;
    [NonSerialized]
    public bool needToBoneRotate = true;

    /// <summary>
    /// Runs at the end of every LateUpdate while the animator is enabled, after the spine rotation;
    /// starts as an empty lambda so it can be invoked without a null check.
    /// </summary>
    public Action OnLateUpdate = () => { };

    /// <summary>
    /// Clip paths are prefix + action + weapon, e.g. "animations/" + "shoot" + "gun" gives
    /// "animations/shootgun".
    /// </summary>
    const string RESOURCE_PREFIX = "animations/";

    /// <summary>
    /// Handle of the running ChangeRotAnglesToIdle coroutine, kept so ChangeActiveState and
    /// ShootAnimation can stop it before it overwrites rotAngles.
    /// </summary>
    Coroutine stateChanger;

    // rots
    public Rotations rotations;
    /// <summary>
    /// Last state passed to ChangeActiveState; starts as none.
    /// </summary>
    ActiveStates lastChangedState = ActiveStates.none;
    string savedIdleClipName = string.Empty;

    void Start()
    {
        characterMain = GetComponent<CharacterMain>();
        characterAnimator = GetComponent<Animator>();

        // The bone is found by its exact rig name, so the skeleton must contain
        // "mixamorig:Spine2".
        rootSpineBone = transform.SearchHierarchyForChild("mixamorig:Spine2");
        rootSpineInitialRotation = Quaternion.FromToRotation(rootSpineBone.forward, transform.forward);

        // Builds the offset table that GetAdditionRotation reads; it must exist before any action
        // call.
        InitializeRotations();
    }

    void InitializeRotations()
    {
        // One entry per weapon and state (idle, shoot, reload, pullout) in Euler degrees;
        // weaponName must match the weapon's weaponName ignoring case, or lookups log an error and
        // return zero.
        rotations = new Rotations();
        rotations.stateRotations = new List<Rotations.StateRotation>();

        #region gunRotations
        // The gun, silencer, tes9 and uzi groups carry the same values: (2,48,0) for every state
        // except shoot, which turns less at (2,16,0).
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "idle",
                weaponName = "gun",
                rotAngles = new Vector3(2, 48, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "shoot",
                weaponName = "gun",
                rotAngles = new Vector3(2, 16, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "reload",
                weaponName = "gun",
                rotAngles = new Vector3(2, 48, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "pullout",
                weaponName = "gun",
                rotAngles = new Vector3(2, 48, 0),
            });
        #endregion

        #region silencerRotations
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "idle",
                weaponName = "silencer",
                rotAngles = new Vector3(2, 48, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "shoot",
                weaponName = "silencer",
                rotAngles = new Vector3(2, 16, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "reload",
                weaponName = "silencer",
                rotAngles = new Vector3(2, 48, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "pullout",
                weaponName = "silencer",
                rotAngles = new Vector3(2, 48, 0),
            });
        #endregion

        #region tes9Rotations
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "idle",
                weaponName = "tes9",
                rotAngles = new Vector3(2, 48, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "shoot",
                weaponName = "tes9",
                rotAngles = new Vector3(2, 16, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "reload",
                weaponName = "tes9",
                rotAngles = new Vector3(2, 48, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "pullout",
                weaponName = "tes9",
                rotAngles = new Vector3(2, 48, 0),
            });
        #endregion

        #region uziRotations
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "idle",
                weaponName = "uzi",
                rotAngles = new Vector3(2, 48, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "shoot",
                weaponName = "uzi",
                rotAngles = new Vector3(2, 16, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "reload",
                weaponName = "uzi",
                rotAngles = new Vector3(2, 48, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "pullout",
                weaponName = "uzi",
                rotAngles = new Vector3(2, 48, 0),
            });
        #endregion

        #region rifleRotations
        // rifle, m16, ak47 and shotgun share (-3,54,0) for idle and (7,48,0) for shoot, reload and
        // pullout.
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "idle",
                weaponName = "rifle",
                rotAngles = new Vector3(-3, 54, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "shoot",
                weaponName = "rifle",
                rotAngles = new Vector3(7, 48, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "reload",
                weaponName = "rifle",
                rotAngles = new Vector3(7, 48, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "pullout",
                weaponName = "rifle",
                rotAngles = new Vector3(7, 48, 0),
            });
        #endregion

        #region m16Rotations
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "idle",
                weaponName = "m16",
                rotAngles = new Vector3(-3, 54, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "shoot",
                weaponName = "m16",
                rotAngles = new Vector3(7, 48, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "reload",
                weaponName = "m16",
                rotAngles = new Vector3(7, 48, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "pullout",
                weaponName = "m16",
                rotAngles = new Vector3(7, 48, 0),
            });
        #endregion

        #region ak47Rotations
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "idle",
                weaponName = "ak47",
                rotAngles = new Vector3(-3, 54, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "shoot",
                weaponName = "ak47",
                rotAngles = new Vector3(7, 48, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "reload",
                weaponName = "ak47",
                rotAngles = new Vector3(7, 48, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "pullout",
                weaponName = "ak47",
                rotAngles = new Vector3(7, 48, 0),
            });
        #endregion

        #region shotgunRotations
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "idle",
                weaponName = "shotgun",
                rotAngles = new Vector3(-3, 54, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "shoot",
                weaponName = "shotgun",
                rotAngles = new Vector3(7, 48, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "reload",
                weaponName = "shotgun",
                rotAngles = new Vector3(7, 48, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "pullout",
                weaponName = "shotgun",
                rotAngles = new Vector3(7, 48, 0),
            });
        #endregion

        #region throwweaponRotations
        // throwweapon uses negative Y offsets, turning the spine the other way from the firearms,
        // furthest (-35) for shoot.
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "idle",
                weaponName = "throwweapon",
                rotAngles = new Vector3(-3, -5, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "shoot",
                weaponName = "throwweapon",
                rotAngles = new Vector3(7, -35, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "reload",
                weaponName = "throwweapon",
                rotAngles = new Vector3(7, -5, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "pullout",
                weaponName = "throwweapon",
                rotAngles = new Vector3(7, -5, 0),
            });
        #endregion

        #region rocketlauncherRotations
        // rocketlauncher has one offset, (0,14,0), for all four states, so changing action leaves
        // the offset unchanged.
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "idle",
                weaponName = "rocketlauncher",
                rotAngles = new Vector3(0, 14, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "shoot",
                weaponName = "rocketlauncher",
                rotAngles = new Vector3(0, 14, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "reload",
                weaponName = "rocketlauncher",
                rotAngles = new Vector3(0, 14, 0),
            });
        rotations.stateRotations.Add
            (new Rotations.StateRotation()
            {
                stateName = "pullout",
                weaponName = "rocketlauncher",
                rotAngles = new Vector3(0, 14, 0),
            });
        #endregion
    }

    void Update()
    {
    }

    /// <summary>
    /// Before Start has cached the Animator, the toggle is deferred by 0.1 s of game time through
    /// WaitTime; the deferred lambda relies on Start having run by then.
    /// </summary>
    public void SetAnimationController(bool _state)
    {
        if (characterAnimator == null)
            StartCoroutine(this.WaitTime(0.1f, () =>
            {
                characterAnimator.enabled = _state;
            }, TimeType.GameTime));
        else
            characterAnimator.enabled = _state;
    }

    /// <summary>
    /// Runs after the Animator has written this frame's pose, so the spine rewrite below sits on
    /// top of the animation instead of being overwritten by it.
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (!characterAnimator.enabled)
            return;

        // Resetting lerpedYTune means the aim tune grows back from zero once bone rotation
        // resumes; lerpedRotAngles keeps its last value.
        if (!needToBoneRotate)
        {
            lerpedYTune = Vector3.zero;
            OnLateUpdate();
            return;
        }

        LerpYTuneRotation();
        // Eases the applied offset toward rotAngles by fixedDeltaTime * 40 per frame; with a
        // fixedDeltaTime of 0.02 that is 0.8, so each frame closes 80% of the gap, e.g. 0 toward
        // 48 gives 38.4, then 46.08.
        lerpedRotAngles = Vector3.Lerp(lerpedRotAngles, rotAngles, Time.fixedDeltaTime * 40f);

        // World rotation is rebuilt from the character root, not the bone's parent: the aim angle
        // is applied in the root's frame, then the animated local rotation, then the weapon offset
        // in the bone's own axes.
        rootSpineBone.rotation = transform.rotation * Quaternion.Euler(lerpedYTune) * rootSpineBone.localRotation * Quaternion.Euler(lerpedRotAngles);

        OnLateUpdate();
    }

    /// <summary>
    /// Eases lerpedYTune's X toward the character controller's horizontal aim angle by deltaTime *
    /// 20 per frame, about a third of the gap at 60 fps; any exception in the lookup is swallowed
    /// and leaves lerpedYTune unchanged.
    /// </summary>
    private void LerpYTuneRotation()
    {
        try
        {
            float horizontAngle = characterMain.cachedCharacterController.GetHorizontAimAngle();
            DebugHorizontTune = new Vector3(horizontAngle, 0, 0);
            lerpedYTune = Vector3.Lerp(lerpedYTune, DebugHorizontTune, Time.deltaTime * 20f);
        }
        catch { }
    }

    /// <summary>
    /// Feeds the movement vector to the blend parameters: x goes to "X" and y to "Z", so a forward
    /// input of (0,1) sets Z to 1.
    /// </summary>
    public void MoveAnimation(Vector2 _moveDirection)
    {
        characterAnimator.SetFloat("X", _moveDirection.x);
        characterAnimator.SetFloat("Z", _moveDirection.y);
    }

    /// <summary>
    /// Loads "animations/shoot" + weapon name, swaps it into the emptyAction slot and restarts
    /// ActionUpLayer.Action on layer 1 from time 0 at normal speed.
    /// </summary>
    public void ShootAnimation()
    {
        string weaponName = characterMain.currentWeapon.weaponName;
        string animationName = RESOURCE_PREFIX + "shoot" + weaponName;

        var clipResponse = ResourceManager.instance.GetResource(animationName, OnError);
        AnimationClip clip = clipResponse.data.GetObject() as AnimationClip;
 
        // Stops any running ease to idle first, otherwise it would keep overwriting the shoot
        // offset set next.
        if (stateChanger != null) StopCoroutine(stateChanger);
        rotAngles = GetAdditionRotation("shoot", weaponName);

        characterAnimator.SetFloat("SpeedMultiplier", 1f);
        ChangeActionClip(clip, weaponName);
        characterAnimator.StopPlayback();
        characterAnimator.Play(Animator.StringToHash("ActionUpLayer.Action"), 1, 0);
    }

    /// <summary>
    /// Snaps the character to the highest ground under the hips, then plays a get-up clip on the
    /// Kinematic layer for a fixed 1 s and returns that duration so the caller can wait it out.
    /// </summary>
    public float GetUp()
    {
        Transform spine = transform.SearchHierarchyForChild("mixamorig:Spine");
        int layerIndex = characterAnimator.GetLayerIndex("Kinematic");

        string animName;
        Vector3 pos = transform.SearchHierarchyForChild("mixamorig:Hips").position;

        // The ray starts 10 units above the hips and runs 15 down, so it finds surfaces from 10
        // above to 5 below the hips; colliders under the character's own root are skipped.
        RaycastHit[] hits = Physics.RaycastAll(new Ray(pos + Vector3.up * 10, Vector3.down), 15);
        float hitHeigth = -1;
        foreach (var el in hits)
        {
            if (el.collider.transform.root == transform.root)
            {
                Debug.Log("passed " + el.collider.name);
                continue;
            }
            Debug.Log("found " + el.collider.name);
            if (hitHeigth < el.point.y)
            {
                hitHeigth = el.point.y;
            }
        }
        // With no hit the height stays -1 and the hips' own height is used; a highest hit below y
        // = 0 falls back the same way.
        if (hitHeigth < 0)
            hitHeigth = pos.y;
        Vector3 newPos = new Vector3(pos.x, hitHeigth, pos.z);
        // The root is moved first, carrying the hips along; the hips are then set to the same
        // point so they sit on the ground rather than at their old offset from the root.
        transform.position = newPos;
        transform.SearchHierarchyForChild("mixamorig:Hips").position = newPos;

        // A spine forward pointing upward means the body lies on its back, so "Back" is played;
        // otherwise "Front".
        if (Vector3.Dot(spine.forward, Vector3.up) > 0)
            animName = "Back";
        else
            animName = "Front";
        characterAnimator.SetLayerWeight(layerIndex, 1);
        characterAnimator.Play(animName, layerIndex);

        const float animTime = 1f;

        // After the clip time the Kinematic layer weight goes back to 0, returning control to the
        // other layers.
        StartCoroutine(this.WaitTime(animTime, () =>
        {
            characterAnimator.SetLayerWeight(layerIndex, 0);
            Debug.Log(characterAnimator.GetLayerWeight(layerIndex).ToString());
        }, TimeType.GameTime));

        return animTime;
    }

    /// <summary>
    /// Follows ShootAnimation's steps with the reload clip and offset, restarting the action state
    /// from time 0 at normal speed.
    /// </summary>
    public void ReloadAnimation()
    {
        string weaponName = characterMain.currentWeapon.weaponName;
        string animationName = RESOURCE_PREFIX + "reload" + weaponName;

        var clipResponse = ResourceManager.instance.GetResource(animationName, OnError);
        AnimationClip clip = clipResponse.data.GetObject() as AnimationClip;

        rotAngles = GetAdditionRotation("reload", weaponName);
        characterAnimator.SetFloat("SpeedMultiplier", 1f);
        ChangeActionClip(clip, weaponName);
        characterAnimator.Play(Animator.StringToHash("ActionUpLayer.Action"), 1, 0);
    }

    /// <summary>
    /// Plays the pullout clip backwards: SpeedMultiplier -2 runs it in reverse at double speed, and
    /// Play starts it at normalized time 1, its end; ActionAnimation then reports Idle once the
    /// time drops below 0.
    /// </summary>
    public void HideWeaponAnimation()
    {
        string weaponName = characterMain.currentWeapon.weaponName;
        string animationName = RESOURCE_PREFIX + "pullout" + weaponName;

        var clipResponse = ResourceManager.instance.GetResource(animationName, OnError);
        AnimationClip clip = clipResponse.data.GetObject() as AnimationClip;

        rotAngles = GetAdditionRotation("pullout", weaponName);
        characterAnimator.SetFloat("SpeedMultiplier", -2f);
        ChangeActionClip(clip, weaponName);
        characterAnimator.Play(Animator.StringToHash("ActionUpLayer.Action"), 1, 1);
    }

    /// <summary>
    /// The same pullout clip and offset, played forward at double speed from its start.
    /// </summary>
    public void ShowWeaponAnimation()
    {
        string weaponName = characterMain.currentWeapon.weaponName;
        string animationName = RESOURCE_PREFIX + "pullout" + weaponName;

        var clipResponse = ResourceManager.instance.GetResource(animationName, OnError);
        AnimationClip clip = clipResponse.data.GetObject() as AnimationClip;

        rotAngles = GetAdditionRotation("pullout", weaponName);
        characterAnimator.SetFloat("SpeedMultiplier", 2f);
        ChangeActionClip(clip, weaponName);
        characterAnimator.Play(Animator.StringToHash("ActionUpLayer.Action"), 1, 0);
    }

    /// <summary>
    /// Loads the idle clip for the current weapon, e.g. "animations/idlerifle" for weaponName
    /// "rifle"; the result is null if the loaded object is not an AnimationClip.
    /// </summary>
    public AnimationClip GetIdleClip()
    {
        string weaponName = characterMain.currentWeapon.weaponName;
        string animationName = RESOURCE_PREFIX + "idle" + weaponName;

        var clipResponse = ResourceManager.instance.GetResource(animationName, OnError);
        return clipResponse.data.GetObject() as AnimationClip;
    }

    /// <summary>
    /// Swaps only the emptyIdle slot without playing anything; as with every single-slot swap,
    /// emptyAction falls back to the base controller's clip.
    /// </summary>
    public void SetIdleClip()
    {
        ChangeClip(GetIdleClip(), "emptyIdle");
    }

    /// <summary>
    /// Sets the idle offset, swaps the weapon's idle clip into emptyIdle and restarts
    /// ActionUpLayer.IdleTopBodyPart on layer 1 from time 0.
    /// </summary>
    public void IdleAnimation()
    {
        string weaponName = characterMain.currentWeapon.weaponName;

        AnimationClip clip = GetIdleClip();

        rotAngles = GetAdditionRotation("idle", weaponName);
        characterAnimator.SetFloat("SpeedMultiplier", 1f);
        ChangeClip(clip, "emptyIdle");
        characterAnimator.Play(Animator.StringToHash("ActionUpLayer.IdleTopBodyPart"), 1, 0);
    }

    /// <summary>
    /// Has no yield before its end, so its body runs entirely inside StartCoroutine. Hiding turns
    /// off spine rotation and the weapon collider; unhiding changes neither.
    /// </summary>
    IEnumerator HideAnimationSupport(bool _isHide)
    {
        if (_isHide)
        {
            needToBoneRotate = false;
            TurnWeaponCollider(false);
        }

        yield break;
    }

    /// <summary>
    /// Looks only at a direct child named "WeaponCollider" and does nothing if it or its
    /// CapsuleCollider is missing.
    /// </summary>
    public void TurnWeaponCollider(bool _state)
    {
        Transform colliderObject;
        colliderObject = transform.Find("WeaponCollider");
        if (colliderObject != null)
        {
            CapsuleCollider collider;
            collider = colliderObject.GetComponent<CapsuleCollider>();
            if (collider != null)
                collider.enabled = _state;
        }
    }

    /// <summary>
    /// Plays the hide or unhide state on BaseLayerBottom: Horizontal uses the Hor states, any other
    /// type the vertical ones, and VerticalRight also sets RightMirrorAnimation so the hide plays
    /// mirrored.
    /// </summary>
    public void HideAnimation(HidingPlaceType _hidingPlaceType, bool isHide)
    {
        bool mirror = false;
        if (_hidingPlaceType == HidingPlaceType.VerticalRight)
            mirror = true;
        if (isHide == false)
        {
            string hideState = _hidingPlaceType == HidingPlaceType.Horizontal ? "HorUnHide" : "UnHide";
            characterAnimator.Play(Animator.StringToHash("BaseLayerBottom." + hideState));
        }
        // Runs for both directions, but only hiding has an effect there.
        StartCoroutine(HideAnimationSupport(isHide));
        if (isHide == false)
            return;
        characterAnimator.SetBool("RightMirrorAnimation", mirror);
        string state = _hidingPlaceType == HidingPlaceType.Horizontal ? "HorHide" : "VerticalHide";
        characterAnimator.Play(Animator.StringToHash("BaseLayerBottom." + state));
    }

    /// <summary>
    /// Drives hiding through the ExitFromHide bool instead of direct plays: on hide it swaps the
    /// vertical or horizontal clip set into the three hide placeholders, then plays
    /// BaseLayerBottom.Hide; on unhide it only sets the bool.
    /// </summary>
    public void HideAnimationOld(HidingPlaceType _hidingPlaceType, bool isHide)
    {
        bool mirror = false;
        if (_hidingPlaceType == HidingPlaceType.VerticalRight)
            mirror = true;
        characterAnimator.SetBool("ExitFromHide", !isHide);
        if (isHide == false)
            return;

        List<AnimationChangePair> clipsForHide;
        if (_hidingPlaceType == HidingPlaceType.VerticalRight || _hidingPlaceType == HidingPlaceType.VerticalLeft)
            clipsForHide = new List<AnimationChangePair>()
            {
                new AnimationChangePair("emptyHide",GetAnimationClipFromResource("animations/basehide/hideVert")),
                new AnimationChangePair("emptyHideIdle",GetAnimationClipFromResource("animations/basehide/idleVert")),
                new AnimationChangePair("emptyUnHide",GetAnimationClipFromResource("animations/basehide/unhideVert"))
            };
        else
            clipsForHide = new List<AnimationChangePair>()
            {
                new AnimationChangePair("emptyHide",GetAnimationClipFromResource("animations/basehide/hideHor")),
                new AnimationChangePair("emptyHideIdle",GetAnimationClipFromResource("animations/basehide/idleHor")),
                new AnimationChangePair("emptyUnHide",GetAnimationClipFromResource("animations/basehide/unhideHor"))
            };
        // All three placeholders go in one swap, so the Animator is reset and its layers restored
        // once.
        ChangeClipPack(clipsForHide);

        characterAnimator.SetBool("RightMirrorAnimation", mirror);
        characterAnimator.Play(Animator.StringToHash("BaseLayerBottom.Hide"));
    }

    /// <summary>
    /// Loads a clip by full resource path, reporting load errors through OnError.
    /// </summary>
    AnimationClip GetAnimationClipFromResource(string _name)
    {
        return (ResourceManager.instance.GetResource(_name, OnError).data.GetObject()) as AnimationClip;
    }

    bool CompareClip(AnimationClip _clip, string _changingClipName)
    {
        if (_changingClipName != "emptyIdle")
            return false;

        if (_clip.name != savedIdleClipName)
        {
            savedIdleClipName = _clip.name;
            return false;
        }
        else
            return true;
    }

    /// <summary>
    /// Called by the ActionAnimation and IdleAnimation state behaviours. With a weapon held it
    /// restarts the ease of rotAngles to that weapon's idle offset, whichever state is passed; with
    /// no weapon only the state is recorded.
    /// </summary>
    public void ChangeActiveState(ActiveStates _state)
    {
        if (characterMain.currentWeapon != null)
        {
            lastChangedState = _state;

            string weaponName = characterMain.currentWeapon.weaponName;

            // Stopping the previous ease first keeps two coroutines from writing rotAngles at
            // once.
            if (stateChanger != null) StopCoroutine(stateChanger);
            stateChanger = StartCoroutine(ChangeRotAnglesToIdle(weaponName));
        }

        lastChangedState = _state;
    }

    /// <summary>
    /// Eases rotAngles to idle over 0.25 s in 0.02 s steps, ending on the idle offset.
    /// </summary>
    IEnumerator ChangeRotAnglesToIdle(string weaponName)
    {
        Vector3 startRotAngles = rotAngles;
        Vector3 endRotAngles = GetAdditionRotation("idle", weaponName);

        float startTime = Time.time;

        while (Time.time < startTime + 0.25f)
        {
            // t runs from 0 to 1 over the quarter second, e.g. 0.1 s in gives t = 0.4; these steps
            // only move the target, which LateUpdate smooths again.
            float t = (Time.time - startTime) / 0.25f;
            rotAngles = Vector3.Lerp(startRotAngles, endRotAngles, t);

            yield return new WaitForSeconds(0.02f);
        }
        // The loop can end with t short of 1, so the exact idle offset is set here.
        rotAngles = endRotAngles;
    }

    /// <summary>
    /// Eases rotAngles to the table offset for the given state and weapon over _duration seconds.
    /// </summary>
    public void LerpRotAnglesToMethod(string _weaponName, float _duration, string _state)
    {
        StartCoroutine(LerpRotAnglesTo(_weaponName, _duration, _state));
    }

    IEnumerator LerpRotAnglesTo(string _weaponName, float _duration, string _state = "idle")
    {
        Vector3 newRotAngles = GetAdditionRotation(_state, _weaponName);
        // The inner coroutine is started on its own and not kept in stateChanger, so
        // StopCoroutine(stateChanger) does not halt it.
        StartCoroutine(LerpRotAnglesTo(newRotAngles, _duration));
        yield return null;
    }

    /// <summary>
    /// Steps rotAngles toward _newAngles only every 0.3 s, so a 1 s duration updates at about 0,
    /// 0.3, 0.6 and 0.9 s before snapping to the end; a duration of 0 or less snaps at once.
    /// _action runs after the final value is set.
    /// </summary>
    IEnumerator LerpRotAnglesTo(Vector3 _newAngles, float _duration, Action _action = null)
    {
        Vector3 startRotAngles = rotAngles;
        Vector3 endRotAngles = _newAngles;

        float startTime = Time.time;

        while (Time.time < startTime + _duration)
        {
            float t = (Time.time - startTime) / _duration;
            rotAngles = Vector3.Lerp(startRotAngles, endRotAngles, t);

            yield return new WaitForSeconds(0.3f);
        }
        rotAngles = endRotAngles;

        if (_action != null) _action();
    }

    /// <summary>
    /// Plays Throw on layer 1 from 20% in, and hides the first weapon under "weapon_end" that is
    /// not the throw weapon for 1 s of game time.
    /// </summary>
    public void Throw()
    {

        characterAnimator.Play("Throw", 1, 0.2f);
        GameObject weaponObject = null;
        Transform weaponEnd = transform.SearchHierarchyForChild("weapon_end");
        for (int i = 0; i < weaponEnd.childCount; i++)
        {
            WeaponBase wb = weaponEnd.GetChild(i).GetComponent<WeaponBase>();
            if (wb != null)
            {
                // The name is compared ignoring case, and the throw weapon is skipped, so it is
                // never the one hidden.
                if (wb.weaponName.ToLower() == "throwweapon")
                    continue;
                weaponObject = wb.gameObject;
                break;
            }
        }
        if (weaponObject != null)
            weaponObject.SetActive(false);
        StartCoroutine(this.WaitTime(1f, () =>
        {
            if (weaponObject != null)
                weaponObject.SetActive(true);
        }, TimeType.GameTime));
    }

    #region animationManeges

    /// <summary>
    /// Pairs a placeholder clip name in the controller with the clip that replaces it.
    /// </summary>
    struct AnimationChangePair
    {
        public string clipChangedName;
        public AnimationClip clip;

        public AnimationChangePair(string _name, AnimationClip _clip)
        {
            clipChangedName = _name;
            clip = _clip;
        }
    }

    /// <summary>
    /// Fills both placeholders on a new override: emptyAction with the given clip and emptyIdle
    /// with the weapon's idle clip, so the idle slot stays matched to the weapon after the swap.
    /// </summary>
    private void ChangeActionClip(AnimationClip clip, string weaponName)
    {
        AnimatorOverrideController aoc = new AnimatorOverrideController();
        // Wrapping the unwrapped base controller keeps overrides from stacking on earlier override
        // controllers.
        aoc.runtimeAnimatorController = GetEffectiveController(characterAnimator);

        AnimatorStateInfo[] layerInfos = new AnimatorStateInfo[characterAnimator.layerCount];
        for (int i = 0; i < characterAnimator.layerCount; i++)
            layerInfos[i] = characterAnimator.GetCurrentAnimatorStateInfo(i);

        aoc["emptyAction"] = clip;
        aoc["emptyIdle"] = GetIdleClip();
        // Assigning a new controller resets the Animator's state, so each layer is put back to the
        // state and time it was playing; callers issue Play right after to pick the action state.
        characterAnimator.runtimeAnimatorController = aoc;
        for (int i = 0; i < characterAnimator.layerCount; i++)
            characterAnimator.Play(layerInfos[i].fullPathHash, i, layerInfos[i].normalizedTime);
    }

    /// <summary>
    /// Swaps only emptyAction, leaving emptyIdle at the base controller's clip.
    /// </summary>
    private void ChangeActionClip(AnimationClip clip)
    {
        ChangeClip(clip, "emptyAction");
    }

    private void ChangeClip(AnimationClip clip, string _changingClipName)
    {
        ChangeClipPack(new List<AnimationChangePair>() { new AnimationChangePair(_changingClipName, clip) });
    }

    /// <summary>
    /// Overrides exactly the names in the set on a fresh controller over the base; any placeholder
    /// overridden by an earlier swap but absent here goes back to its base clip.
    /// </summary>
    private void ChangeClipPack(List<AnimationChangePair> animationChangeSet)
    {
        AnimatorOverrideController aoc = new AnimatorOverrideController();
        aoc.runtimeAnimatorController = GetEffectiveController(characterAnimator);

        AnimatorStateInfo[] layerInfos = new AnimatorStateInfo[characterAnimator.layerCount];
        for (int i = 0; i < characterAnimator.layerCount; i++)
            layerInfos[i] = characterAnimator.GetCurrentAnimatorStateInfo(i);

        // A later pair with the same name replaces an earlier one.
        foreach (var el in animationChangeSet)
            aoc[el.clipChangedName] = el.clip;

        // The swap resets every layer, so each goes back to the state and time it was playing.
        characterAnimator.runtimeAnimatorController = aoc;
        for (int i = 0; i < characterAnimator.layerCount; i++)
            characterAnimator.Play(layerInfos[i].fullPathHash, i, layerInfos[i].normalizedTime);
    }

    #endregion

    #region rotations system
    /// <summary>
    /// Flat list of per-state, per-weapon spine offsets, searched linearly.
    /// </summary>
    public class Rotations
    {
        public List<StateRotation> stateRotations;

        /// <summary>
        /// Matches state and weapon ignoring case and returns the first matching entry, so
        /// duplicates after it are never read; no match logs an error and returns Vector3.zero,
        /// meaning no extra spine turn.
        /// </summary>
        public Vector3 GetRotation(string _stateName, string _weaponName)
        {
            foreach (var el in stateRotations)
            {
                if (el.stateName.ToLower() == _stateName.ToLower() && el.weaponName.ToLower() == _weaponName.ToLower())
                {
                    return el.rotAngles;
                }
            }
            Debug.LogError(_stateName + "/" + _weaponName + " additional rotation not found", false);
            return Vector3.zero;
        }

        public class StateRotation
        {
            public string stateName;
            public string weaponName;
            public Vector3 rotAngles;
        }
    }

    public enum ActiveStates
    {
        Idle,
        Action,
        none
    }

    /// <summary>
    /// Returns the table offset for a state and weapon; with tuneFlag set it returns rotAngles as
    /// is, so callers that assign the result to rotAngles change nothing.
    /// </summary>
    Vector3 GetAdditionRotation(string _type, string _weaponName)
    {
        if (!tuneFlag)
        {
            return rotations.GetRotation(_type, _weaponName);
        }
        return rotAngles;
    }
    #endregion

    /// <summary>
    /// Follows runtimeAnimatorController through any chain of override controllers down to the
    /// base; e.g. override A wrapping override B wrapping base C returns C, and a plain controller
    /// returns itself.
    /// </summary>
    public RuntimeAnimatorController GetEffectiveController(Animator animator)
    {
        RuntimeAnimatorController controller = animator.runtimeAnimatorController;
        AnimatorOverrideController overrideController = controller as AnimatorOverrideController;

        while (overrideController != null)
        {
            controller = overrideController.runtimeAnimatorController;
            overrideController = controller as AnimatorOverrideController;
        }

        return controller;
    }

    /// <summary>
    /// Callback passed to ResourceManager.GetResource that logs a load failure as an error.
    /// </summary>
    void OnError(string msg)
    {
        Debug.LogError(msg, true);
    }

}
