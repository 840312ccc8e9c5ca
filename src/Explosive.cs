using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for grenades and rockets: subclasses set damageDistance and explosion_force in Start,
/// StartMotion supplies damage, fraction and launcher, and Boom applies area push and damage then
/// removes the object.
/// </summary>
public class Explosive : MonoBehaviour    {
    public enum ExplosiveType {NotDefined, Grenade, Rocket}
    protected AudioSource audioSource;
    protected float damage;
    protected float damageDistance;
    protected float explosion_force;
    protected Fraction fraction;
    private GameObject owner;
    public  WeaponBase launcher;
    
    [HideInInspector]
    public  int bodyCount=0;
    public  ExplosiveType explosiveType = ExplosiveType.NotDefined;
    
    protected virtual void Start () {}
    
    protected void SetUpAudioSource() {
        audioSource = GetComponent<AudioSource>();
        
        if(audioSource == null) {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
    }
    
    private void Update() {
        Fly();
    }
    
    public virtual void Fly() {}

    /// <summary>
    /// Must be called right after Instantiate; damage and launcher stay unset until it runs, and Boom
    /// reads them.
    /// </summary>
    public virtual void StartMotion(Ray direction, float _damage, Fraction _fraction,
                                    Vector3 carrierVelocity, GameObject _sender, WeaponBase _launcher)
    {
        fraction = _fraction;
        damage = _damage;
        launcher = _launcher;
    }

    public virtual void Boom() {
        
        
        // Every object in range is pushed and damaged regardless of fraction; the explosive is passed
        // along so the receiver can judge it.
        Dictionary <GameObject,I_ThisObjCanGetDamage> actualDamageObjects= GetDamagedObjects();
        foreach(var obj in actualDamageObjects.Keys) {
            //задать импульс объекту
            AddForceToObj((actualDamageObjects[obj]));
            
            //рассчитать урон по объекту
            AddDamageToObj((actualDamageObjects[obj]));
        }
        
        // Destroy only takes effect at the end of the frame, so transform.position is still valid
        // for the explosion effect spawned below.
        Destroy(gameObject);
        
        Instantiate(ResourceManager.instance.GetResource("prefabs/explosion1").data.GetObject(),transform.position, Quaternion.identity);
    }
 
    // получить все объекты, которые ДОЛЖНО повредить
    protected Dictionary<GameObject,I_ThisObjCanGetDamage> GetDamagedObjects() {
        
        Dictionary<GameObject,I_ThisObjCanGetDamage> returnCollection = new Dictionary<GameObject,I_ThisObjCanGetDamage>();
        Dictionary <GameObject,I_ThisObjCanGetDamage> allObjectsCanBeDamaged = 
                                      MainInGameLogic.GetInstance().mainvariables.destroyableObjects;
        
        foreach(var obj in allObjectsCanBeDamaged.Keys) {
            // Range test uses the object's transform position, not its center of mass, while the
            // push in AddForceToObj uses the center of mass.
            if((transform.position-obj.transform.position).magnitude>damageDistance) continue;
            
            returnCollection.Add(obj,allObjectsCanBeDamaged[obj]);
        }
        return returnCollection;
    }
    
    //передать объекту импульс взрыва
    protected void AddForceToObj(I_ThisObjCanGetDamage _obj) {
        Vector3 objectCenter=_obj.GetCenterOfMass();
        Rigidbody destroyingObj=_obj.GetActualRigidBody();
        
        Vector3 directionAddScalar = (objectCenter-transform.position).normalized;
        
        // Push scales with closeness: at range 7 and distance 3.5 the factor is 7/3.5*0.25 = 0.5,
        // at distance 1 it is 1.75; the clamp keeps it within 0.5 to 4, so a hit at zero distance
        // still gets 4.
        float addAcceleration = (damageDistance/((objectCenter-transform.position).magnitude))*0.25f;
        addAcceleration=Mathf.Clamp(addAcceleration,0.5f,4f);
        if(destroyingObj!=null) {
            // Velocity is overwritten, not added, so any motion the body had is replaced by the
            // blast push.
            destroyingObj.velocity=(directionAddScalar*explosion_force*addAcceleration);
        }
        
    }
    // The explosive itself is the sender, so the receiver credits its launcher and counts its
    // bodies.
    protected void AddDamageToObj(I_ThisObjCanGetDamage _obj) {
        _obj.GetDamage(damage,gameObject, false);
    }
    
}
