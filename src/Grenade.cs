/*
 * A grenade that is thrown with a fixed speed plus the carrier's velocity and a random spin, and
 * explodes when its fuse timer runs out. Start sets the blast radius and force that Explosive
 * reads, keeps the collider off for the first 0.1 s of game time, and Update counts the fuse down
 * to Boom.
 */
using UnityEngine;

public class Grenade : Explosive
{
    protected const float GRENADE_DISTANCE_TO_DAMAGE=7f;
    protected const float GRENADE_FORCE=6f;
    private const float TIMERTOBOOM=4;
    public  float timerToBoom=TIMERTOBOOM;
    private Collider myCollider;
    
    protected override void Start() {
        base.Start();
        if(explosiveType==ExplosiveType.NotDefined) {
            explosiveType=ExplosiveType.Grenade;
        }
        explosion_force=GRENADE_FORCE;
        damageDistance=GRENADE_DISTANCE_TO_DAMAGE;
        
        myCollider=GetComponent<Collider>();
        myCollider.enabled=false;
        StartCoroutine(this.WaitTime(0.1f,()=> { myCollider.enabled=true;}, TimeType.GameTime));
    }
    private void Update()
    {
        // The check runs before the decrement, so with the default fuse of 4 the blast comes on
        // the first frame after the timer drops below zero, a little over 4 seconds after
        // spawning.
        if(timerToBoom<0) Boom();
        timerToBoom-=Time.deltaTime;
    }

    public override void StartMotion(Ray _direction, float _damage, Fraction _fraction, Vector3 carrierVelocity, GameObject _owner, WeaponBase _launcher)
    {
        base.StartMotion(_direction, _damage, _fraction, carrierVelocity, _owner, _launcher);
        
        Rigidbody rigidbody=GetComponent<Rigidbody>(); 
        // The direction is normalized, so the throw speed is 15 units per second whatever the ray
        // length.
        rigidbody.velocity=_direction.direction.normalized*15f;
        rigidbody.velocity += carrierVelocity;
        
        rigidbody.angularVelocity=new Vector3(Random.Range(-30,280),Random.Range(-30,280),Random.Range(-30,280));
    }

    public override void Boom()
    {
        // Infinity keeps the countdown in Update from going below zero again.
        timerToBoom =float.PositiveInfinity;
        base.Boom();
        
    }
    

}
