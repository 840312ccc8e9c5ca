/*
 * Shared weapon behaviour for characters. Initialize has to run first: it binds the weapon to its
 * owner's controller, character data, audio and ammo callback, and creates a copy of the fire
 * point that LateUpdate keeps on the real one. Shoot gates a shot by fire rate, state and loaded
 * rounds, then ShootProcess plays the sound, muzzle effect and animation. ShootRay casts a
 * scattered ray, skips objects of the owner's fraction, damages what it hits and stops at the
 * first collider that can't be pierced. Reload and RoundsChanged move rounds between clip and
 * reserve and push the counts to the UI and, for the avatar, to cached game data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponBase : MonoBehaviour {
    public enum WeaponClassType {
        none, Gun, Rifle, assaultRifle, RocketLauncher, Shotgun, Grenade
    }
   
    public    string weaponName; 
    [Tooltip("field of view koefficient")]
    public    float  fovK=1;
    public    Weapon.State  weaponState;
    protected Weapon.Abilities weaponAbilities;
    
    
    protected float lastFireTime;
    
    
    protected AudioSource audioSource;
    protected GameObject  owner;
    protected RootCharacterController ownerController;
    protected CharacterMain  ownerMain;
    
    
    protected float lastActionPauseDecrementTimer; //осталось до возможного след. выстрела 
    protected System.Action<int,int> onRoundsChange;
    protected GameObject cachedWeaponFirePoint; //optimize not to call  SearchForNameInHierarchy
    public CharacterType ownerType{get;protected set;}
   /// <summary>
   /// A separate copy of the fire point that LateUpdate moves onto the real one each frame. Muzzle
   /// effects are parented to it, and it is destroyed 0.5 s after the weapon.
   /// </summary>
   protected GameObject lerpedFirePoint;
    private void OnDisable() {
        
    }
    
    private void OnDestroy() {
        
        
        string sound="audio/weapons/deploy1";
        PlaySound(sound);
        
        if(lerpedFirePoint!=null) {
            Destroy(lerpedFirePoint,0.5f);
        }

        
        // For the avatar, the weapon icon on the Reload control is hidden when the weapon goes
        // away.
        if(MainController.instance!=null && ownerMain.myType==CharacterType.avatar)
            MainController.instance.GetControllerByName("Reload").transform.SearchHierarchyForChild("WeaponIcon").GetComponent<Image>().enabled=false;
   }
  
    //all possible names
    public WeaponClassType GetWeaponClassType() {
        return GetweaponAnimationClassTypeByInGameName(weaponName);
    }
    

    /// <summary>
    /// Names are matched case-insensitively; for example, "Uzi" gives Gun. An unknown name logs an
    /// error and returns none.
    /// </summary>
    public static WeaponClassType GetweaponAnimationClassTypeByInGameName(string _name) {
        WeaponClassType returnType= WeaponClassType.none;
        switch(_name.ToLower()) {
            case("silencer"):
            case("gun"):
            case("tes9"):
            case("uzi"):
                returnType = WeaponClassType.Gun; break;
            case("rifle"):
                returnType = WeaponClassType.Rifle; break;
            case("shotgun"):
                returnType = WeaponClassType.Shotgun; break;
            case ("ak47"):
            case ("m16"):
                returnType=WeaponClassType.assaultRifle; break;
            case ("throwweapon"):
                returnType=WeaponClassType.Grenade; break;
            case ("rocketlauncher"):
                returnType=WeaponClassType.RocketLauncher; break;
            default: Debug.LogError("Invalid weaponName "+_name, false);break;
        }
        
        return returnType;
    }
    
    
    /// <summary>
    /// Returns Normal whatever the weaponState field holds.
    /// </summary>
    public virtual Weapon.State GetWeaponState() {
        return Weapon.State.Normal;
    }
    
    public virtual GameObject GetOwner() {
        return owner;
    }
    
    
    /// <summary>
    /// The owner must carry RootCharacterController and CharacterMain. A given callback is called
    /// at once with the current loaded and reserve counts.
    /// </summary>
    public virtual void Initialize(GameObject _owner, Weapon.Abilities _abilities, System.Action<int,int> _onRoundsChange=null) {
        
        owner=_owner;
        ownerController=owner.GetComponent<RootCharacterController>();
        ownerMain=owner.GetComponent<CharacterMain>();
        ownerType=ownerMain.myType;
        weaponAbilities=_abilities;
        audioSource=_owner.GetComponent<AudioSource>();
        onRoundsChange=_onRoundsChange;
        if(_onRoundsChange!=null) {
            _onRoundsChange(owner.GetComponent<CharacterMain>().characterWeaponsSet.GetAmmo(weaponName).rounds,
                            owner.GetComponent<CharacterMain>().characterWeaponsSet.GetAmmo(weaponName).allHavingrounds);
        }
        
        
         // The throw weapon gets no fire point copy and no deploy sound. For other weapons, a
         // missing firepoint child is only logged and leaves the fire point fields unset.
         if(weaponName!="throwweapon") {
            try {
                cachedWeaponFirePoint=base.transform.SearchHierarchyForChild("firepoint").gameObject;
                lerpedFirePoint=Instantiate(cachedWeaponFirePoint,cachedWeaponFirePoint.transform.position,cachedWeaponFirePoint.transform.rotation);
                lerpedFirePoint.name="LFP_"+weaponName+"_"+owner.name;
            }catch { Debug.LogError("Can't find firepoint in weapon "+weaponName, false);}
           
          
            string sound="audio/weapons/deploy1";
            PlaySound(sound);
         }
        
    }

    private  void LateUpdate() {
       
        // With no fire point, for example on the throw weapon, there is nothing to follow.
        if(lerpedFirePoint==null || cachedWeaponFirePoint==null ) {
            return;
        }
        
             lerpedFirePoint.transform.position=cachedWeaponFirePoint.transform.position;
             lerpedFirePoint.transform.rotation=cachedWeaponFirePoint.transform.rotation;
    }
   
    /// <summary>
    /// Fires one round from the clip at the weapon's rate; an empty clip asks for a reload instead.
    /// </summary>
    public virtual void Shoot(RootCharacterController Shooter) {
        // Example: with shotSpeed 4 a shot is allowed only once more than 0.25 s has passed since
        // lastFireTime.
        if(!IsWeaponReadyToShot() || weaponState != Weapon.State.Normal) return;
        Weapon.WeaponResource res = GetWeaponResource();
        // An empty clip asks the shooter to reload and leaves lastFireTime unchanged, so the next
        // call is not delayed by the fire rate.
        if(res.rounds < 1) {
            Shooter.Reload();
            return;
        }
        // The round is removed and the display updated before ShootProcess, so overrides already
        // see the lower count; RocketLauncher and ShotGun set lastFireTime again inside
        // ShootProcess.
        res.rounds--;
        lastFireTime = Time.time;
        RoundsChanged(res);
        ShootProcess(Shooter);
    }
    
    protected void PlayShootSound() {
        string sound="audio/weapons/"+weaponName+"_shot";
        PlaySound(sound);
    }
    
    public void PlayReloadSound() {
         string sound="audio/weapons/"+weaponName+"_reload";
         PlaySound(sound);
    }
    
    protected void PlaySound(string resName,float pos = 0f) {
        
        // All weapon sounds go through the owner's controller, so they need Initialize to have
        // run.
        ownerController.PlaySound(resName,pos);
    }
    
    protected virtual void ShootProcess (RootCharacterController Shooter) {
        
        PlayShootSound();
        
        WeaponEffect();
        Shooter.GetAnimationController().ShootAnimation();
        Shooter.OnShoot();
    }
    
    protected void WeaponEffect() {
        
        string weapon_effect_resource_name="prefabs/weapon_effects/"+weaponName+"_effect";
        // The prefab is looked up now but spawned 0.05 s of game time later at the fire point
        // copy, parented to it and destroyed after 2 s. If the copy is gone by then, nothing is
        // spawned.
        GameObject prefab=ResourceManager.instance.GetResourceItemAsObject(weapon_effect_resource_name) as GameObject;
         StartCoroutine(this.WaitTime(0.05f,()=> {
                 if(lerpedFirePoint==null) return;
                 GameObject go= Instantiate(prefab,lerpedFirePoint.transform.position,lerpedFirePoint.transform.rotation);
                
                 go.transform.parent=lerpedFirePoint.transform;
                 Destroy(go,2);
             },TimeType.GameTime));
    }

    public bool IsWeaponReadyToShot() {
        // The comparison is strict, and shotSpeed 0 makes the interval infinite, so the weapon
        // never becomes ready.
        if(lastFireTime+1f/weaponAbilities.shotSpeed<Time.time) return true;
        else return false;
    }
    
    protected bool NeedIDrawBullitTrail(RaycastHit _hitInfo) {
        // No trail is drawn when the hit object's root carries CharacterMain.
        if(_hitInfo.collider.transform.root.GetComponent<CharacterMain>()!=null)return false;
        return true;
    }
    /// <summary>
    /// Damages only the nearest hit, preferring a head collider of the same root through
    /// GetNearestHitInfoRaycast. Hits on the shooter's own root are skipped, and a head hit triples
    /// damage.
    /// </summary>
    public void ShootRayOldCode(RootCharacterController Shooter) {
        RaycastHit rayHit;
        Ray ray=ReturnFireRayWithAccuracy(Shooter.GetFireRay(),GetAccuracy());
        
        rayHit=GetNearestHitInfoRaycast(ray, 200.0f);
        
        //debug
        UnityEngine.Debug.DrawRay(ray.origin, ray.direction*10, Color.magenta, 2);
        //------
        if(rayHit.collider==null)return;
        ShotResult rayHitResult=null;
        
        rayHitResult =new ShotResult() {
                 rootGameObject=rayHit.transform.root.gameObject,
                 hitBodyPart=rayHit.collider.name
                };
        
            var damageable = rayHitResult!=null ? rayHitResult.rootGameObject.GetComponent<I_ThisObjCanGetDamage>():null; 
            if(damageable!=null && Shooter.transform.root.gameObject!=rayHitResult.rootGameObject) { //если попали не в себя
                //оценка фракции заложена внутри
                float headShotMul=1f;
                
                if(rayHitResult.hitBodyPart.ToLower()=="head") {
                    headShotMul=3f;
                }
                
                damageable.GetDamage(weaponAbilities.damage*headShotMul,gameObject, headShotMul>1?true:false);
                
            }
    }
    
    /// <summary>
    /// A collider with no impact entry counts as not pierceable, so the ray stops there.
    /// </summary>
    private bool PierceThisCollider(ColliderImpact _impact) {
        if(_impact==null) return false;
        return _impact.canBePierced;
    }
    
    //Версия попадания пакетом лучей 
  
    public void ShootRay(RootCharacterController Shooter) {
       
        Ray ray=ReturnFireRayWithAccuracy(Shooter.GetFireRay(),GetAccuracy());
        
        
        // RaycastAll returns hits in no guaranteed order, so they are sorted with
        // Service.HitsSorter before the walk below; the ray reaches 200 units.
        RaycastHit[] rayHits=Physics.RaycastAll(ray, 200.0f);
        Service.HitsSorter comparer=new Service.HitsSorter();
        
        //сортировать лучи
        
        
        System.Array.Sort(rayHits,comparer);
        
        

        
         
        //debug 
        UnityEngine.Debug.DrawRay(ray.origin, ray.direction*10, Color.magenta, 2);
        //------
     
       
       //обработать взаимодействия по фракциям
       
       foreach(var rayHit in rayHits) 
       {
           // Trigger colliders are passed over without impact effects, damage or stopping the ray.
           if(rayHit.collider.isTrigger) continue;
           
           // Objects whose root has the owner's fraction are skipped entirely, so the ray passes
           // through allies and the shooter.
           if(IgnoreThisObject(rayHit.transform.root.gameObject)) continue;
           
           // Impact effects are played for every hit that reaches this point, including the one
           // the ray stops at.
           MainInGameLogic.impacts.Impact (rayHit);
           
            var damageable = rayHit.collider.transform.root.GetComponent<I_ThisObjCanGetDamage>();
            if(damageable!=null) {
                
                //проверить попал ли луч в голову
                bool _headShot=CheckHeadShot(rayHit.collider.transform.root,rayHits);
             
                // CheckHeadShot looks at every hit of this ray on the same root. A ray that passes
                // a body collider and the head of one character therefore deals triple damage here
                // even when this hit is the body.
                damageable.GetDamage(weaponAbilities.damage*(_headShot?3:1),gameObject, _headShot );
            }
            
            // The walk ends at the first collider that can't be pierced, after it has taken its
            // impact and damage.
            if(!PierceThisCollider(Impacts.CollidersCache.GetImpact(rayHit.collider))) break;
        }
       
        
       
        
       
     
       
    }
    
    //проверить попал ли луч пакетом по  объекту в голову 
    private bool CheckHeadShot(Transform rootMobObject, RaycastHit[] _hits) {
        foreach(var t in _hits) {
            if(t.collider.transform.root!=rootMobObject) continue;
            if(t.collider.name.ToLower()=="head") return true;
        }
        return false;
    }
    protected float GetAccuracy() {
        // Example: owner accuracy 0.8 with accuracyAimed 1 while aiming gives 0.8.
        float accKoef=ownerController.playerAiming?weaponAbilities.accuracyAimed:weaponAbilities.accuracyNorm;
        float acc=ownerMain.accuracy*accKoef;
        return acc;
    }
    
    protected Ray ReturnFireRayWithAccuracy(Ray _ray, float _accuracy) {
      
        // Example: accuracy 0.8 gives maxAngle 3, so each of the two angles is drawn from -3 to 3
        // degrees. Values above 1 clamp to no scatter, and values below 0 clamp to the full 15
        // degrees.
        _accuracy=Mathf.Clamp01(_accuracy);
        //acc 1 - ideal, acc 0 -undefined trajectory
        float maxAngle=15f*(1-_accuracy);
        
        Vector2 angleVec=new Vector2(Random.Range(-maxAngle,maxAngle),Random.Range(-maxAngle,maxAngle));//в градусах
        Vector3 direction = Extensions.RotateByAngles3D(_ray.direction,angleVec);
        Ray returnRay=new Ray(_ray.origin,direction.normalized);
        
        return returnRay;
    }
    
    public Weapon.WeaponResource GetWeaponResource() {
        return owner.GetComponent<CharacterMain>().characterWeaponsSet.GetAmmo(weaponName);
    }
    
    public virtual void AmmoShowCountRefresh() {
        
        Weapon.WeaponResource res= owner.GetComponent<CharacterMain>().characterWeaponsSet.GetAmmo(weaponName);
        if(onRoundsChange!=null)
            onRoundsChange(res.rounds,res.allHavingrounds);
    }
    
    //вернёт инфу с ближайшего попадания
    protected RaycastHit GetNearestHitInfoRaycast(Ray _ray,float _distance) {
      
        //попадания по пакетам лучей! ближайший идет наружу
        RaycastHit[] hits=Physics.RaycastAll(_ray,_distance);
        // If no hit passes the filter, this default hit with a null collider is returned, which
        // ShootRayOldCode checks for.
        RaycastHit nearestHit=new RaycastHit();
        
        Vector3 origin=_ray.origin;
        float actualMinDistance=Mathf.Infinity;
        
        foreach(var hit in hits) 
        {
            // Ignored objects get no impact effect and can't become the nearest hit.
            if(IgnoreThisObject(hit.transform.root.gameObject)) continue;
            
            // Impact effects play for every hit that passes the filter, not just the nearest.
            MainInGameLogic.impacts.Impact (hit);
            
            if((hit.point-origin).magnitude<actualMinDistance) {
                actualMinDistance=(hit.point-origin).magnitude;
                nearestHit=hit;
            }
        }
        
        
        
        //доработать попадания в головы
        foreach(var hit in hits) 
        {
             // A head collider on the nearest hit's root replaces the nearest hit even if it lies
             // further along the ray.
             if(hit.collider.name.ToLower()=="head" && nearestHit.collider!=null && hit.collider.transform.root==nearestHit.transform.root)
             {
                nearestHit=hit;
                return nearestHit; 
             }
        }
        
        return nearestHit;
    }
    
    
    /// <summary>
    /// игнорировать совпросы застревания в одном и том же союзном объекте и имитации  попадания в нем
    /// </summary>
    /// <param name="_go">Go.</param>
    private bool IgnoreThisObject(GameObject _go) {
        var _i_can_get_damage= _go.GetComponent<I_ThisObjCanGetDamage>();
        // Objects that can't take damage, such as ground, are never ignored.
        if(_i_can_get_damage==null) return false; //просто попали в землю
        
        
        var ownerDamageable=owner.GetComponent<I_ThisObjCanGetDamage>();
        if(ownerDamageable==null) { 
            Debug.LogError("Can't Find owner GetDamage component "+owner.name, true);
        }
        // Same fraction as the owner means the object is ignored; this also covers the owner's own
        // colliders.
        if(owner.GetComponent<I_ThisObjCanGetDamage>().GetMyFraction()==_i_can_get_damage.GetMyFraction()) {
                return true; //свой своего не побеждает
        }
        
        return false;
    }
    
    /// <summary>
    /// Fills the clip from the reserve.
    /// </summary>
    public virtual void Reload() {
        Weapon.WeaponResource res = GetWeaponResource();
        // Example: clipVol 30, 12 loaded and 10 in reserve give taken 10, so 22 loaded and 0 in
        // reserve. A full clip or an empty reserve gives taken of 0 or less, and nothing happens.
        int taken = Mathf.Min(weaponAbilities.clipVol - res.rounds, res.allHavingrounds);
        if(taken <= 0) return;
        res.rounds += taken;
        res.allHavingrounds -= taken;
        PlayReloadSound();
        ownerController.GetAnimationController().ReloadAnimation();
        RoundsChanged(res);
    }

    /// <summary>
    /// Shows the hero's rounds and keeps them for the save.
    /// </summary>
    protected void RoundsChanged(Weapon.WeaponResource res) {
        if(onRoundsChange != null)
            onRoundsChange(res.rounds, res.allHavingrounds);
        if(ownerType == CharacterType.avatar)
            MainInGameLogic.GetInstance().cachedGameData.SetNewRoundsValue(weaponName, res.rounds + res.allHavingrounds);
    }
    
    //convert to modern ngui weapon type by weapon ammo type
    public static Weapon.weaponnames GetTypeByMenuWeaponName(string menuWeaponName) {
         // Maps menu ammo names to weapon enum values; for example, "pistol" gives gun and
         // "grenade" gives throwweapon. An unknown name throws inside the try, falls back to none
         // and logs an error.
         var ammoDictionary=
        new Dictionary<string,Weapon.weaponnames>
            {
                {"pistol",Weapon.weaponnames.gun}, {"silencer",Weapon.weaponnames.silencer},
                {"tes9",Weapon.weaponnames.tes9}, {"uzi",Weapon.weaponnames.uzi},
                {"m16",Weapon.weaponnames.m16}, {"ak47",Weapon.weaponnames.ak47},
                {"rifle",Weapon.weaponnames.rifle}, {"shotgun",Weapon.weaponnames.shotGun},
                {"grenade",Weapon.weaponnames.throwweapon}, {"rocket",Weapon.weaponnames.rocketlauncher}
            };
        Weapon.weaponnames returnType=Weapon.weaponnames.none;
        
        try {
         returnType=ammoDictionary[menuWeaponName]; }
        catch{ returnType=Weapon.weaponnames.none;}
        
        if(returnType==Weapon.weaponnames.none) Debug.LogError("wrong weapon ammo type "+menuWeaponName, true);
        
        return returnType;
    }
    
    public static string GetNameByType(Weapon.weaponnames _type) {
        string returnName=string.Empty;
        // Example: shotGun gives "shotgun".
        returnName=_type.ToString().ToLower();
        return returnName.ToLower();
    }
    
    protected void Start() {
        // Start reads ownerMain, so Initialize must run before it. For the avatar it shows the
        // weapon icon and sets its style for this weapon.
        if(ownerMain.myType==CharacterType.avatar) {
        MainController.instance.GetControllerByName("Reload").transform.SearchHierarchyForChild("WeaponIcon").GetComponent<Image>().enabled=true;
        MainController.instance.GetControllerByName("Reload").ChangeIconStyle(weaponName);
        }
        
    }
    
    public Weapon.Abilities GetWeaponAbilities() {
        return weaponAbilities;
    }
}
