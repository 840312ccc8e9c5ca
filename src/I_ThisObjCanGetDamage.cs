/*
 * Contract for a damage target: it takes damage, with an optional headshot flag, and reports its
 * fraction, state, rigidbody and center of mass.
 */
using UnityEngine;

public interface I_ThisObjCanGetDamage
{
    Vector3 GetCenterOfMass();
    Rigidbody GetActualRigidBody();
    void GetDamage(float _damage, GameObject Sender, bool isHeadshot = false);
    Fraction GetMyFraction();
    MonoBehaviour GetScript();
    void OnEnable();
    void OnDisable();
    void OnDestroy();
    CharacterStates GetCurrentCharacterState();
}
