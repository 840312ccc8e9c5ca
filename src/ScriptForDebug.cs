/*
 * Scales its object each frame to the search sphere's diameter (radius 4 gives 8) and, on F6, logs
 * up to four non-trigger colliders on any layer that overlap that sphere.
 */
using UnityEngine;
public class ScriptForDebug : MonoBehaviour
{
    Collider[] _colliders = new Collider[4];
    public float searchRadius = 4;

    void Awake()
    {

    }
    void Start()
    {

    }

    void Update()
    {
        transform.localScale = Vector3.one * searchRadius * 2;

        if (Input.GetKeyDown(KeyCode.F6))
        {
            CollidersCheck();
        }
    }

    void CollidersCheck()
    {
        long dt = 0;

        int n = Physics.OverlapSphereNonAlloc(transform.position, searchRadius, _colliders, -1, QueryTriggerInteraction.Ignore);
        Debug.Log("size " + n, false);
        for (int i = 0; i < n; i++)
        {
            Debug.Log(_colliders[i].transform.name, false);
        }
    }

}
