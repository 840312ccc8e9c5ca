using UnityEngine;

public class ShotGun : WeaponBase
{
    [SerializeField]
    private Animation leftHandReloadAnimation;
    public void Start()
    {
        base.Start();
        if (leftHandReloadAnimation == null)
        {
            Debug.LogError("No Required Animation on " + this.name, false);
        }
    }

    protected override void ShootProcess(RootCharacterController Shooter)
    {

        base.ShootProcess(Shooter);

        float pauseAfterActionTime = 1f / weaponAbilities.shotSpeed;
        lastActionPauseDecrementTimer = pauseAfterActionTime;
        lastFireTime = Time.time;


        //звук выстрела
        var audio = ResourceManager.instance.GetResource("audio/weapons/shotgun_shot");
        if (audio.responseType != ResourceManager.ItemResponse.ResponseType.Ok)
        {
            Debug.LogError(audio.errMsg, true);
        }
        audioSource.PlaySound(audio.data.GetObject() as AudioClip);
        // Seven pellets, each with its own random spread and its own damage and head-shot check.
        for (int i = 0; i < 7; i++)
        {
            ShootRay(Shooter);
        }
    }
      public void StartReloadAnimation()
    {
       leftHandReloadAnimation.Play();
    }
    public void EndReloadAnimation()
    {
        leftHandReloadAnimation.Stop();
    }
}
