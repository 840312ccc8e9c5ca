/*
 * Drives one loot box: its click goes to the controller given in init, and while closed it jitters
 * its z rotation in bursts separated by pauses. setClosedView starts the first burst a second
 * later. Each burst in lootItemShake shakes for shakeTime seconds, restores the rotation and sets
 * shaked, after which Update counts shakePause seconds and starts the next burst. setOpenedView
 * stops the shaking, restores the rotation and shows the opened sprite and effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LootBoxItem : MonoBehaviour
{
    
    public float shakeIntensity;
    public float shakeTime;
    public float shakeRange;
    public float shakePause;
    float shakePauseTimer;

    public GameObject openParticle;
    float elapsed;
    Quaternion originalRotation;
    public GameObject openedFogFX;
    public GameObject packClosedFX;

    bool shaked;
    LootBoxController controller;
    public bool isOpened;

    public LootBoxTypes.RewardType rewardType;

    public void setAnimation(RuntimeAnimatorController anim)
    {
        GetComponent<Animator>().runtimeAnimatorController = anim;
    }

    public void init(LootBoxController controller)
    {
        this.controller = controller;
        GetComponent<Button>().onClick.AddListener(onClicked);
    }

    void onClicked()
    {
        controller.lootBoxPressed(this);
    }

    public void setClosedView(Sprite sprite)
    {
        packClosedFX.SetActive(true);
        openedFogFX.SetActive(false);
        GetComponent<Image>().sprite = sprite;        
        Invoke("startShake", 1);

        openParticle.SetActive(false);
    }

    public void setOpenedView(Sprite sprite)
    {
        packClosedFX.SetActive(false);
        openedFogFX.SetActive(true);
        openParticle.SetActive(true);

        // Stopping by name works because every shake coroutine is started by the same string name.
        StopCoroutine("lootItemShake");

        // originalRotation is the rotation captured when the current burst began.
        transform.rotation = originalRotation;
        GetComponent<Image>().sprite = sprite;
    }

    void startShake()
    {
        StartCoroutine("lootItemShake");
    }

    IEnumerator lootItemShake()
    {
        // A single burst per start, since shaked is set at its end and isOpened stops it from
        // starting.
        while (!shaked && !isOpened)
        {
           
            elapsed = 0f;
            originalRotation = transform.rotation;
            while (elapsed < shakeTime)
            {
                elapsed += Time.deltaTime;          
                
                // Offset lies between -shakeRange/2 and +shakeRange/2; a range of 20 gives -10 to
                // 10 degrees around the starting angle.
                float z = (UnityEngine.Random.value * shakeRange) - shakeRange / 2;
                
                transform.eulerAngles = new Vector3(originalRotation.eulerAngles.x, originalRotation.eulerAngles.y, originalRotation.eulerAngles.z + z);
                yield return null;

            }

            transform.rotation = originalRotation;
            shaked = true;
            shakePauseTimer = 0;
        }
    }

    void Update()
    {
        if (shaked && !isOpened)
        {

            // Counts the pause only after a burst has ended and while the box is still closed.
            shakePauseTimer += Time.deltaTime;
            if (shakePauseTimer >= shakePause)
            {
                shaked = false;
                StartCoroutine("lootItemShake");
            }
        }
    }
}
