/*
 * A shotgun whose shot fires seven independently scattered rays. Its reload loads shells one at a
 * time in a coroutine; each shell takes half a second and refreshes the rounds display. The
 * reloading flag stops a second Reload call from starting a parallel coroutine while one is
 * running.
 */
using System.Collections;
using UnityEngine;

public class ShotGun : WeaponBase
{
    /// <summary>Seconds to load one shell.</summary>
    const float SHELL_RELOAD_TIME = 0.5f;

    [SerializeField]
    private Animation leftHandReloadAnimation;
    private bool reloading;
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
            // If the shot sound can't be loaded, only an error is logged; the rays below are still
            // fired.
            Debug.LogError(audio.errMsg, true);
        }
        else
            audioSource.PlaySound(audio.data.GetObject() as AudioClip);
        // Each ray gets its own random deviation from ReturnFireRayWithAccuracy and deals full
        // weapon damage, so one target can be hit by up to seven rays.
        for (int i = 0; i < 7; i++)
        {
            ShootRay(Shooter);
        }
    }
    /// <summary>
    /// Loads the shells one by one from the reserve until the clip is full.
    /// </summary>
    public override void Reload()
    {
        if (!reloading)
            StartCoroutine(ReloadShells());
    }

    IEnumerator ReloadShells()
    {
        reloading = true;
        StartReloadAnimation();
        Weapon.WeaponResource res = GetWeaponResource();
        // Example: clipVol 6, rounds 2 and reserve 3 give three half-second cycles, ending with 5
        // rounds and an empty reserve. A full clip or an empty reserve skips the loop and only
        // stops the animation.
        while (res.rounds < weaponAbilities.clipVol && res.allHavingrounds > 0)
        {
            PlayReloadSound();
            ownerController.GetAnimationController().ReloadAnimation();
            yield return new WaitForSeconds(SHELL_RELOAD_TIME);
            // The shell is counted only after the wait, so each shell appears once its half second
            // has passed.
            res.rounds++;
            res.allHavingrounds--;
            RoundsChanged(res);
        }
        EndReloadAnimation();
        reloading = false;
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
