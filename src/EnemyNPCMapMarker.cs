/*
 * Moves a map marker with one NPC. Normally it sits 0.3 units below the NPC, with the NPC's
 * rotation tipped 90° about X. In a defence location, an NPC farther than maxDistance from the
 * player is shown on the circle of that radius around the player, facing the NPC. SetupMe binds
 * the NPC, and the NPC's death destroys the marker.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EnemyNPCMapMarker : MonoBehaviour
{
    GameObject MyNPC;
    GameObject MainHero;
    Transform child;
    public float maxDistance = 14;
    // Use this for initialization
    void Start()
    {

    }

    public void SetupMe(GameObject npc)
    {
        MyNPC = npc;
        npc.GetComponent<RootCharacterController>().OnDie += OnPersDie;
    }

    // Update is called once per frame
    void Update()
    {
        // Until the player is found, each frame only retries the lookup and swallows exceptions.
        if (MainHero == null)
        {
            try
            {
                MainHero = MainProcessLogic.GetPlayer(false);
            }
            catch { }
            return;
        }

        try
        {
            float distanceFromHero = (MainHero.transform.position - MyNPC.transform.position).magnitude;
            if (distanceFromHero > maxDistance && IngameMap.mapstate == MapLocationType.Defencelocation)
            {
                //far away
                Vector3 new_pos_dir = (MyNPC.transform.position - MainHero.transform.position).normalized;
                // For example, with the player at the origin, the NPC at (20,0,0) and maxDistance
                // 14, the marker goes to (14,-0.3,0).
                transform.position = MainHero.transform.position + new_pos_dir * maxDistance + Vector3.down * 0.3f;
                transform.rotation = Quaternion.LookRotation(new_pos_dir) * Quaternion.Euler(90, 0, 0);
            }
            else
            {
                //near and near
                transform.position = MyNPC.transform.position + Vector3.down * 0.3f;
                transform.rotation = MyNPC.transform.rotation * Quaternion.Euler(90, 0, 0);
            }
        }
        catch { }

    }

    void OnPersDie()
    {
        MyNPC.GetComponent<RootCharacterController>().OnDie -= OnPersDie;
        Destroy(this.gameObject);
    }
}
