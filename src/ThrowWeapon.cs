/*
 * Throws grenades in two stages. Shoot checks readiness, state and ammo, and only starts the throw
 * animation. LateUpdate does the actual throw once onApogee is set from outside: it spawns the
 * grenade, spends one grenade and resets the weapon state. Reload moves a single grenade from the
 * reserve into the one-slot clip.
 */
using UnityEngine;

public class ThrowWeapon : WeaponBase {
    private RootCharacterController Shooter;
    private GameObject throwObject;
    public  bool onApogee=false;
    
    private void Awake() { }
    
    private void Start () {
    }
    
    public override void Shoot (RootCharacterController Shooter) {
        if(!IsWeaponReadyToShot()) return; //перезарядка
        if(weaponState != Weapon.State.Normal) return;
        
        Weapon.WeaponResource r=Shooter.gameObject.GetComponent<CharacterMain>().characterWeaponsSet.GetAmmo(weaponName);
        // Loaded and reserve grenades are counted together, so a throw is allowed even with an
        // empty clip. Unlike the base Shoot, nothing is spent here; AmmoDecrement spends one after
        // the throw.
        if(r.rounds+r.allHavingrounds<1) return; //патронов нет
        
        ShootProcess(Shooter);
     
    }
    
    protected override void ShootProcess(RootCharacterController _shooter) {
        // The shooter is kept because the throw itself happens in a later LateUpdate, not in this
        // call.
        Shooter=_shooter;
        _shooter.GetAnimationController().Throw();
    }
    
    private void LateUpdate() {
        if(onApogee) {
            onApogee=false;
            PlayShootSound();
            Throw(Shooter);
            weaponState=Weapon.State.Normal;
        }
    }
    
    protected void Throw(RootCharacterController Shooter) {
       
        float pauseAfterActionTime=1f/weaponAbilities.shotSpeed;
        lastActionPauseDecrementTimer=pauseAfterActionTime;
        lastFireTime=Time.time;
        
        Ray shootRay=ReturnFireRayWithAccuracy(Shooter.GetFireRay(),GetAccuracy());
        // The throw starts at the weapon's own position, not the fire ray's origin. Its direction
        // is the scattered aim turned by (-30, 0) through RotateByAngles3D.
        Ray ray=new Ray(gameObject.transform.position,Extensions.RotateByAngles3D(shootRay.direction,new Vector2(-30f,0)));
        
        
        UnityEngine.Debug.DrawRay(gameObject.transform.position, ray.direction.normalized*5, Color.white, 3);
        
        GameObject grenadeGameObject = Instantiate((GameObject)ResourceManager.instance.GetResource("weaponprefabs/grenade").data.GetObject(), ray.origin,  Quaternion.identity);
         
        
        Explosive grenade=grenadeGameObject.GetComponent<Explosive>();
        
        
        grenade.StartMotion(ray, weaponAbilities.damage,
        ownerMain.GetMyFraction(), ownerMain.GetComponent<RootCharacterController>().GetCalulatedVelocity(), gameObject, this);
       
        AmmoDecrement();
    }
    
    private void AmmoDecrement() {
         Weapon.WeaponResource res= ownerMain.characterWeaponsSet.GetAmmo(weaponName);
         // One grenade is spent: the loaded one if Reload put one there, else a spare.
         if(res.rounds>0) res.rounds=0;
         else res.allHavingrounds--;
         
         //если мы играем аватаром то отображаем патроны
        if(ownerType == CharacterType.avatar) {
            // The display gets 0 as loaded and the whole stock as reserve; for example, 0 loaded
            // and 2 spare after a throw show (0, 2), and 2 is saved.
            int newVal= res.rounds+res.allHavingrounds;
            IngameMoneyWeaponsData gamedata=MainInGameLogic.GetInstance().cachedGameData;
            gamedata.SetNewRoundsValue(weaponName,newVal);
            onRoundsChange(0, newVal);
        }
        
    }
    
    public override void Reload() {
        Weapon.WeaponResource res= ownerMain.characterWeaponsSet.GetAmmo(weaponName);
        // With an empty reserve nothing changes. Otherwise one grenade goes into the clip; for
        // example, reserve 3 becomes rounds 1 and reserve 2.
        if(res.allHavingrounds<=0) return;
        res.rounds=1;
        res.allHavingrounds-=1;
    }
}
