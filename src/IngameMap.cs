using UnityEngine;

/// <summary>
/// Where the level's map places the fight.
/// </summary>
public enum MapLocationType
{
    Defencelocation
}

/// <summary>
/// The level's map: its camera stays above the hero, turned as the hero's camera is; the big map
/// shows on demand.
/// </summary>
public class IngameMap : MonoBehaviour
{
    public static MapLocationType mapstate = MapLocationType.Defencelocation;
    static Transform player;
    static Transform playerCamera;

    public Transform mapCamera;
    public GameObject bigMap;
    public float height = 30f;

    public static void SetPlayer(Transform hero, Transform heroCamera)
    {
        player = hero;
        playerCamera = heroCamera;
    }

    public void ShowBigMap(bool show)
    {
        bigMap.SetActive(show);
    }

    void LateUpdate()
    {
        if (player == null || playerCamera == null)
            return;
        mapCamera.position = player.position + Vector3.up * height;
        mapCamera.rotation = Quaternion.Euler(90f, playerCamera.eulerAngles.y, 0f);
    }
}
