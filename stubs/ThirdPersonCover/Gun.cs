// Stand-in for the cover-shooter package's Gun (the package is outside code, not here): the
// component on a weapon object. Its direction is where the holder's arms point it: at the fire
// target of the CharacterMotor that holds it, else along the weapon's own forward.
using UnityEngine;

namespace ThirdPersonCover
{
    public class Gun : MonoBehaviour
    {
        public Vector3 Direction
        {
            get
            {
                CharacterMotor motor = GetComponentInParent<CharacterMotor>();
                if (motor == null || !motor.HasFireTarget) return transform.forward;
                Vector3 toTarget = motor.FireTarget - transform.position;
                return toTarget.sqrMagnitude > 0f ? toTarget.normalized : transform.forward;
            }
        }
    }
}
