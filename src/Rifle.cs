/*
 * A single-ray weapon: after the shared shot effects, each shot casts one ShootRay.
 */
using UnityEngine;

public class Rifle : WeaponBase
{
 
    protected override void ShootProcess (RootCharacterController Shooter) {
        
        base.ShootProcess(Shooter);
        ShootRay(Shooter);
        
        
        
    }

}
