/*
 * Registers this object in the game logic's destroyableObjects dictionary once the logic instance
 * exists, and removes it on disable or destroy. As a damage target it ignores all damage and
 * reports its own fraction, an Active state, a zero center of mass and no rigidbody.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DamageDoll : MonoBehaviour, I_ThisObjCanGetDamage
{
    public Fraction fraction;

    public Fraction GetMyFraction()
    {
        return fraction;
    }

    /// <summary>
    /// Damage and sender are discarded, so hits have no effect.
    /// </summary>
    public void GetDamage(float _damage, GameObject Sender, bool isHeadshot = false)
    {
    }

    public Vector3 GetCenterOfMass()
    {
        return Vector3.zero;
    }

    public Rigidbody GetActualRigidBody()
    {
        return null;
    }

    public MonoBehaviour GetScript()
    {
        return this;
    }

    public void OnEnable()
    {
        StartCoroutine(ImOn());
    }

    public void OnDisable()
    {
        ImOff();
    }

    public void OnDestroy()
    {
        ImOff();
    }

    /// <summary>
    /// Waits one frame at a time until the logic instance exists; the key check stops a re-enable
    /// from adding a duplicate key.
    /// </summary>
    IEnumerator ImOn()
    {
        while (MainInGameLogic.GetInstance() == null)
        {
            yield return new WaitForEndOfFrame();
        }
        Dictionary<GameObject, I_ThisObjCanGetDamage> objs = MainInGameLogic.GetInstance().mainvariables.destroyableObjects;
        if (!objs.ContainsKey(gameObject))
            objs.Add(gameObject, this);
    }

    void ImOff()
    {
        if (MainInGameLogic.GetInstance() != null)
        {
            Dictionary<GameObject, I_ThisObjCanGetDamage> objs = MainInGameLogic.GetInstance().mainvariables.destroyableObjects;
            if (objs.ContainsKey(gameObject))
                objs.Remove(gameObject);
        }
    }

    public CharacterStates GetCurrentCharacterState()
    {
        return CharacterStates.Active;
    }

    void Awake()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
