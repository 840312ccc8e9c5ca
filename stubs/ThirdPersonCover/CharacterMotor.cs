// Stand-in for the cover-shooter package's CharacterMotor (the package is outside code, not here):
// the component on each character that keeps what the character is asked to do (look, fire, zoom)
// and turns it towards the look target each frame while aiming. Weapon change and shotgun reload
// come from the animator's state callbacks; life and death from Die/Revive.
using UnityEngine;

namespace ThirdPersonCover
{
    public class CharacterMotor : MonoBehaviour
    {
        /// <summary>Degrees per second.</summary>
        public float TurnSpeed = 360f;
        /// <summary>From a corner's end, how far in the character can still peek around it.</summary>
        public const float CornerReach = 0.6f;

        public WeaponDescription[] Weapons = new WeaponDescription[0];
        /// <summary>Aim down the sight (the zoom control is held).</summary>
        public bool _wantsToZoom;

        Gun gun;
        bool reloadingShotgun;

        public bool IsAlive { get; private set; } = true;
        /// <summary>The cover the character is in, or null.</summary>
        public Cover Cover { get; private set; }
        /// <summary>True from the animator's weapon-change state until it is back in its none state.</summary>
        public bool IsChangingWeapon { get; private set; }
        public bool HasLookTarget { get; private set; }
        public Vector3 LookTarget { get; private set; }
        public bool HasFireTarget { get; private set; }
        public Vector3 FireTarget { get; private set; }
        /// <summary>Where shots are aimed from (the view's position).</summary>
        public Vector3 FireOrigin { get; private set; }

        /// <summary>The held weapon: the Gun in the character's hierarchy, found again once it is gone.</summary>
        public Gun Gun
        {
            get
            {
                if (gun == null) gun = GetComponentInChildren<Gun>();
                return gun;
            }
        }

        public bool IsInCover { get { return IsAlive && Cover != null; } }
        public bool IsInTallCover { get { return IsInCover && Cover.IsTall; } }
        public bool IsStandingLeftInCover { get { return IsInCover && Cover.LateralOffset(transform.position) < 0f; } }
        public bool CanPeekLeftCorner { get { return IsInCover && Cover.LateralOffset(transform.position) <= -Cover.HalfWidth + CornerReach; } }
        public bool CanPeekRightCorner { get { return IsInCover && Cover.LateralOffset(transform.position) >= Cover.HalfWidth - CornerReach; } }
        /// <summary>Crouched behind a low cover until aiming over it.</summary>
        public bool IsCrouching { get { return IsInCover && !IsInTallCover && !IsIntendingToAim; } }
        /// <summary>Nothing here climbs.</summary>
        public bool IsClimbing { get { return false; } }

        public bool IsIntendingToAim { get { return IsAlive && _wantsToZoom; } }
        /// <summary>Aiming down the sight: wanted, and the hands are not busy changing or reloading.</summary>
        public bool IsZoomed { get { return IsIntendingToAim && !IsChangingWeapon && !reloadingShotgun; } }
        public bool IsCornerAiming { get { return IsZoomed && (CanPeekLeftCorner || CanPeekRightCorner); } }
        public bool IsAimingBackFromCover
        {
            get { return IsInCover && IsIntendingToAim && HasLookTarget && Vector3.Dot(Flat(LookTarget - transform.position), Cover.Forward) < 0f; }
        }

        public void SetLookTarget(Vector3 target) { LookTarget = target; HasLookTarget = true; }
        public void SetFireTarget(Vector3 target) { FireTarget = target; HasFireTarget = true; }
        public void FireFrom(Vector3 origin) { FireOrigin = origin; }

        public bool CheckCanToFire()
        {
            return IsAlive && Gun != null && !IsChangingWeapon && !reloadingShotgun;
        }

        public void OnBeginWeaponChangeState() { IsChangingWeapon = true; }
        public void OnNoneStateUpdate() { IsChangingWeapon = false; }
        public void SetShotGunReloadState(bool state) { reloadingShotgun = state; }

        public void Die()
        {
            IsAlive = false;
            Cover = null;
            _wantsToZoom = false;
        }

        public void Revive() { IsAlive = true; }

        /// <summary>The point the view turns around: the character's feet.</summary>
        public Vector3 GetPivotPosition() { return transform.position; }

        /// <summary>Facing the cover while in one, else the character's facing.</summary>
        public Quaternion GetPivotRotation()
        {
            return IsInCover ? Quaternion.LookRotation(Cover.Forward) : transform.rotation;
        }

        void Update()
        {
            if (!IsAlive || !IsIntendingToAim || !HasLookTarget) return;
            Vector3 face = Flat(LookTarget - transform.position);
            if (face.sqrMagnitude > 1e-6f) TurnTowards(face, TurnSpeed * Time.deltaTime);
        }

        void TurnTowards(Vector3 direction, float maxDegrees)
        {
            float yaw = transform.eulerAngles.y;
            float wanted = Quaternion.LookRotation(direction).eulerAngles.y;
            float delta = Mathf.Repeat(wanted - yaw + 180f, 360f) - 180f;
            transform.rotation = Quaternion.Euler(0f, yaw + Mathf.Clamp(delta, -maxDegrees, maxDegrees), 0f);
        }

        static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0f, v.z); }
    }
}
