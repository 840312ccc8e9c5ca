/*
 * Fires the player's weapon automatically while an enemy is under the camera's center line. Each
 * frame, Update lets GetEnemyOnSight pick the nearest qualifying hit. CheckAndUpDate keeps that
 * target and restarts the aim timer when it changes, and DrawProgress fills the "AimInfo" image
 * and raises the fire flag. LateUpdate then sends ShootWeapon through MainController while the
 * flag is set. Nothing runs until MainInGameLogic reports it is initialized.
 */
using UnityEngine;
using UnityEngine.UI;
using ThirdPersonCover;
using EntityId = System.String;




public class AutoFire : MonoBehaviour
{
    float frequencyCapTimer;
    float timerSinceObjectInAim;
    GameObject currentEnemyToAim;
    public float normalFireDistance = 3f;
    public float aimedFireDistance = 14f;
    public float threshold = 0.4f;
    public float maxUpdateFrequency = 10f;
    CharacterMotor characterMotor;
    PlayerCharacterController controller;
    Transform cameraTransform;
    CharacterMain characterMain;
    Image imageComponent;
    RaycastHit[] cachedHits = new RaycastHit[8];
    bool _needTofire;
    float checkTimer;


    /// <summary>
    /// Range of the sight ray: aimedFireDistance while the motor wants to zoom, otherwise
    /// normalFireDistance, so 14 or 3 with the defaults.
    /// </summary>
    public float currentAutofireDistance
    {
        get
        {
            return characterMotor._wantsToZoom ? aimedFireDistance : normalFireDistance;
        }
    }

    float maxDeltatime
    {
        get
        {
            return 1.0f / maxUpdateFrequency;
        }
    }

    // Use this for initialization
    void Start() {
        InitComponents();
    }

    // Update is called once per frame
    void Update()
    {
        if (MainInGameLogic.GetInstance() == null || !MainInGameLogic.GetInstance().Initialized)
            return;
        CheckAndUpDate();
        DrawProgress();
    }

    void DrawProgress()
    {
        _needTofire = false;
        if (currentEnemyToAim != null)
        {

            _needTofire = true;

            // The fill grows from 0 to 1 over threshold seconds since the target was first seen;
            // with threshold 0.4 and a target seen 0.2 s ago it reads 0.5.
            imageComponent.fillAmount = Mathf.Clamp01((Time.time - timerSinceObjectInAim) / threshold);
        }
        else
        {
            imageComponent.fillAmount = 0;
            // With no target the timer keeps moving to now, so the next target starts its fill
            // from zero.
            timerSinceObjectInAim = Time.time;
        }
    }

    void CheckAndUpDate()
    {
        var hit = GetEnemyOnSight();
        // Only a different target restarts the timer; the same target seen again keeps it, so the
        // fill keeps growing.
        if (hit != null && hit != currentEnemyToAim)
        {
            currentEnemyToAim = hit;
            timerSinceObjectInAim = Time.time;
        }

        if (hit == null)
            currentEnemyToAim = null;
    }

    void LateUpdate(){
        if (_needTofire)
        {

            MainController.instance.ControllerValueChange(
                MainController.ControllerType.ShootWeapon, null);
        }
    }

    void InitComponents()
    {
        controller = GetComponent<PlayerCharacterController>();
        characterMotor = GetComponent<CharacterMotor>();
        cameraTransform = MainController.instance.GetPlayerCameraObject().transform;
        imageComponent = MainProcessLogic.GetMainInGameCanvas().SearchHierarchyForChild("AimInfo").GetComponent<Image>();
    }


    GameObject GetEnemyOnSight()
    {
        GameObject hit = null;

        Ray ray = new Ray(cameraTransform.position, cameraTransform.forward * currentAutofireDistance);

        // The mask drops layer 2, Unity's Ignore Raycast layer, and triggers are included; only
        // the first 8 hits fit in the buffer and they come unordered, hence the nearest search
        // below.
        int numHits = Physics.RaycastNonAlloc(ray, cachedHits, currentAutofireDistance, ~(1 << 2), QueryTriggerInteraction.Collide);


        float distance = Mathf.Infinity;




        for (int i = 0; i < numHits; i++)
        {
            if (cachedHits[i].collider == null) continue;
            // Hits on the player's own hierarchy are skipped.
            if (this.transform.root == cachedHits[i].transform.root)
                continue;

            float d = (cameraTransform.position - cachedHits[i].point).magnitude;

            // Only a hit nearer than the best so far can replace it, so the loop ends with the
            // closest hit that is a registered destroyable or a solid collider; a nearer wall wins
            // over an enemy behind it.
            if (distance > d)
            {
                var hitRoot = cachedHits[i].transform.root.gameObject;
                if (MainInGameLogic.GetInstance().mainvariables.destroyableObjects.ContainsKey(hitRoot))//если попали в персонажа, то не важно, триггер это, или нет, так как это реальный перс.
                {
                    distance = d;
                    hit = hitRoot;
                    continue;
                }

                if (!cachedHits[i].collider.isTrigger)//если всетаки попали в объект, то проверяем, что это не триггер.
                {
                    distance = d;
                    hit = hitRoot;
                    continue;
                }

            }


        }
        // The closest hit is kept only if it is a registered destroyable of the Foe fraction in
        // the Alive state; anything else, including a wall in front, yields null.
        if (hit != null)
        {
            if (MainInGameLogic.GetInstance().mainvariables.destroyableObjects.ContainsKey(hit))
            {
                var damageable = MainInGameLogic.GetInstance().mainvariables.destroyableObjects[hit];
                if (damageable.GetMyFraction() != Fraction.Foe)
                    hit = null;
                if (damageable.GetCurrentCharacterState() != CharacterStates.Alive)
                    return null;
            }
            else
                hit = null;
        }


        return hit;
    }

    public void SetNewWeaponAbilities(Weapon.Abilities _abilities)
    {
        // A negative normal distance from the weapon leaves all three auto-fire settings
        // unchanged.
        if (_abilities.GetNormalAutoFireDistance() < 0) return;
        normalFireDistance = _abilities.GetNormalAutoFireDistance();
        aimedFireDistance = _abilities.GetAimedAutoFireDistance();
        threshold = _abilities.GetAutoFireTimeThreshHold();
    }
}
