/*
 * Plays footstep sounds by watching a rig's two toe bones. When the player is close, each frame
 * probes a small sphere around each toe for floor-layer colliders and plays one clip when a foot
 * first touches down. Init waits for the resource manager, loads two clips, finds the bones and
 * builds the floor mask. Nothing runs until it sets isInitialized.
 */
using System.Collections;
using UnityEngine;

public class FootStep : MonoBehaviour
{
    private string[] footBonesNames = { "mixamorig:LeftToeBase", "mixamorig:RightToeBase" };
    private Transform[] footBones = new Transform[2];

    private const float SEARCHRADIUS = 0.05f;
    private const float UPDATE_DELAY = 0.1f;
    private const int MAX_FOUND_COLLIDERS_COUNT = 4;
    private const int LEFT_FOOT = 0;
    private const int RIGHT_FOOT = 1;

    private AudioClip[] footstep = new AudioClip[2];
    private AudioClip[] crouchstep = new AudioClip[2];

    private bool isInitialized = false;

    private Collider[] foundColliders = new Collider[MAX_FOUND_COLLIDERS_COUNT];

    private AudioSource audiosource;

    private bool leftFootIn = false;
    private bool rightFootIn = false;

    private int _lastStepIndex;

    private float timer;

    void Awake()
    {
        audiosource = GetComponent<AudioSource>();
    }

    public void Start()
    {
        StartCoroutine(Init());
    }

    void Update()
    {
        // 400 is a squared distance, so the feet are probed only within 20 units of the player.
        if ((MainController.instance.GetPlayer().transform.position - transform.position).sqrMagnitude < 400f)
        {
            UpdateFootColliders();
        }
    }

    const float MaxSoundsThreshold = 0.1f;
    private float lastTimer = 0;
    private int layer;

    void UpdateFootColliders()
    {
        if (isInitialized)
        {
            // The same buffer is reused for both feet, so it is cleared before each query: the
            // query fills only as many slots as it finds.
            System.Array.Clear(foundColliders, 0, MAX_FOUND_COLLIDERS_COUNT);
            Physics.OverlapSphereNonAlloc(footBones[LEFT_FOOT].position, SEARCHRADIUS, foundColliders, layer);
            // leftFootIn fires the sound once per contact: it stays true while the toe touches the
            // floor and resets when a probe finds no floor.
            if (CheckFloor(foundColliders))
            {
                if (!leftFootIn)
                {
                    leftFootIn = true;
                    OnFootStep();
                }
            }
            else
            {
                leftFootIn = false;
            }

            System.Array.Clear(foundColliders, 0, MAX_FOUND_COLLIDERS_COUNT);
            Physics.OverlapSphereNonAlloc(footBones[RIGHT_FOOT].position, SEARCHRADIUS, foundColliders, layer);
            if (CheckFloor(foundColliders))
            {
                if (!rightFootIn)
                {
                    rightFootIn = true;
                    OnFootStep();
                }
            }
            else
            {
                rightFootIn = false;
            }
        }
    }

    IEnumerator Init()
    {
        while (ResourceManager.instance == null || !ResourceManager.instance.Initialized)
        {
            yield return new WaitForEndOfFrame();
        }

        footstep[0] = ResourceManager.instance.GetResourceItemAsObject("Audio/footsteps/footstep1") as AudioClip;
        footstep[1] = ResourceManager.instance.GetResourceItemAsObject("Audio/footsteps/footstep2") as AudioClip;

        // The bones are looked up from the parent transform, not from this one.
        footBones[LEFT_FOOT] = transform.parent.SearchHierarchyForChild(footBonesNames[LEFT_FOOT], false);
        footBones[RIGHT_FOOT] = transform.parent.SearchHierarchyForChild(footBonesNames[RIGHT_FOOT], false);

        // A mask with the floor layer's one bit; CheckFloor compares each hit's layer bit with it.
        layer = 1 << LayerMask.NameToLayer("floor");
        isInitialized = true;
    }

    private int GetNextFootStep()
    {
        var attempts = 0;
        int nextStep;

        // The no-repeat loop needs more than two clips. With footstep's two slots, the else branch
        // picks 0 or 1 at random, so a clip can repeat. The loop stops after 10 draws that equal
        // the last index.
        if (footstep.Length > 2)
        {
            while (true)
            {
                nextStep = UnityEngine.Random.Range(0, footstep.Length);
                if (nextStep != _lastStepIndex)
                {
                    _lastStepIndex = nextStep;
                    break;
                }

                if (++attempts < 10)
                    continue;

                break;
            }
        }
        else
        {
            nextStep = UnityEngine.Random.Range(0, footstep.Length);
        }

        return nextStep;
    }

    public void OnFootStep()
    {
        if (!isInitialized)
            return;

        // Both feet share lastTimer, so two touchdowns within 0.1 s produce a single sound.
        if (Time.time - lastTimer > MaxSoundsThreshold)
        {
            lastTimer = Time.time;
            audiosource.PlayOneShot(footstep[GetNextFootStep()]);
        }
    }

    private bool CheckFloor(Collider[] _foundColliders)
    {
        for (int i = 0; i < MAX_FOUND_COLLIDERS_COUNT; ++i)
        {
            if (_foundColliders[i] == null)
                continue;

            // Returns on the first floor hit, and the null check skips slots that the query left
            // empty.
            if (1 << _foundColliders[i].gameObject.layer == layer)
                return true;
        }
        return false;
    }
}
