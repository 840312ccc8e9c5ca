/*
 * Fires rockets. After the shared shot effects it sets the fire-rate pause and scatters the aim
 * ray by accuracy. It then spawns the rocket prefab at the ray origin and hands it the weapon
 * damage, the owner's fraction and velocity, and itself as launcher.
 */
using UnityEngine;

public class RocketLauncher : WeaponBase
{
    protected override void ShootProcess (RootCharacterController Shooter) {
        
        base.ShootProcess(Shooter);
        
        // The pause is the inverse of the fire rate; for example, shotSpeed 2 gives 0.5 s.
        float pauseAfterActionTime=1f/weaponAbilities.shotSpeed;
        lastActionPauseDecrementTimer=pauseAfterActionTime;
        lastFireTime=Time.time;
        
        Ray ray=ReturnFireRayWithAccuracy(Shooter.GetFireRay(),GetAccuracy());
        UnityEngine.Debug.DrawRay(ray.origin, ray.direction.normalized*5, Color.white, 3);
       
        GameObject rocketGameObject = Instantiate((GameObject)ResourceManager.instance.GetResource("weaponprefabs/rocket").data.GetObject(), ray.origin, Quaternion.identity);
         
        Explosive rocket=rocketGameObject.GetComponent<Explosive>();
        
        
        // The blast credits this launcher's owner through the launcher passed.
        rocket.StartMotion(ray, weaponAbilities.damage,
        ownerMain.GetMyFraction(), ownerMain.GetComponent<RootCharacterController>().GetCalulatedVelocity(), owner, this);
    }
    
    private void Start() {
    }
    
}
