/*
 * A rocket that flies straight along its facing at a constant speed on every physics step. It
 * explodes when a short forward ray touches an obstacle or an object of another fraction. After
 * ten seconds it is removed without exploding. StartMotion only turns it toward the aim.
 * FixedUpdate moves it and tests ahead, and Boom stops the flight before running the shared blast.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rocket : Explosive
{ 
    protected const float ROCKET_DISTANCE_TO_DAMAGE=7f;
    protected const float ROCKET_FORCE=6f;
    protected const float ROCKET_SPEED=12f;
    private float LifeTime=10f;
    private bool amIFlying=true;
    
    protected override void Start()
    {
        base.Start();
        explosion_force=ROCKET_FORCE;
        damageDistance=ROCKET_DISTANCE_TO_DAMAGE;
        
        if(explosiveType==ExplosiveType.NotDefined) {
            explosiveType=ExplosiveType.Rocket;
        }
    }

    private void Update() 
    {
        // When the lifetime runs out the rocket is destroyed without Boom, so nothing nearby is
        // pushed or damaged.
        if(LifeTime<0) Destroy(gameObject);
        LifeTime-=Time.deltaTime;
        
    }
    
    private void FixedUpdate()
    {
        if(amIFlying==false) return;
        // Speed is 12 units per second; at a 0.02 s physics step that is 0.24 units per step.
        transform.position+=transform.forward*ROCKET_SPEED*Time.fixedDeltaTime;
        if(CheckForwardRay()) {
            Boom();
        }
        
        
    }
    
    private bool CheckForwardRay()
    {
        Ray ray=new Ray(transform.position,transform.forward);
        
        // A Ray keeps its direction unit-length, so this cast reaches one unit ahead of the
        // rocket.
        RaycastHit[] hits=Physics.RaycastAll(ray,ray.direction.magnitude);
        
        Dictionary <GameObject,I_ThisObjCanGetDamage> actualDamageObjects= MainInGameLogic.GetInstance().mainvariables.destroyableObjects;
        
        foreach(var hit in hits) 
        {
            // A hit with no I_ThisObjCanGetDamage component counts as an obstacle. A damageable
            // hit triggers the blast only if its fraction differs from the rocket's, so the rocket
            // flies through objects of its own fraction.
            var hittedObject=hit.collider.gameObject;
            //проверить должна ли быть обработка этого объекта
            if(hittedObject.GetComponent<I_ThisObjCanGetDamage>()==null) return true; //если не первоначальный компонент - врезался в преграду
            
            //фракция пули и фракция ожидаемого объекта
            if(fraction!=actualDamageObjects[hittedObject].GetMyFraction()) return true; //угодили в объект соответствующий
        }
        return false;
    }
    

    public override void StartMotion(Ray _direction, float _damage, Fraction _fraction, Vector3 carrierVelocity, GameObject _owner, WeaponBase _launcher)
    {
        base.StartMotion(_direction, _damage, _fraction, carrierVelocity, _owner, _launcher);
        // The facing set here fixes the whole flight path, because FixedUpdate moves along
        // transform.forward; the carrier velocity is not used.
        transform.rotation=Quaternion.LookRotation(_direction.direction);
    }
 
    
    public override void Boom()
    {
        amIFlying=false;
        base.Boom();
        
    }   
    
}
