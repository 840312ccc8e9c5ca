/*
 * A single scene-wide camera service that tests whether objects lie in the camera frustum and
 * removes queued objects once they are out of view. AddTransformToRemove appends to a queue that
 * DeleteProc polls every 0.1 s. The static helpers reach the camera through the instance set in
 * Awake. The queue and the camera are only set in Start, so calls must come after it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraFoVService : MonoBehaviour
{
    private static CameraFoVService instance;
    private Camera myCamera;
    private List<Transform> deleteQueue;
    private const float TIMEQUANT = 0.1f;

    private void Awake()
    {

        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // The second instance keeps running, but the static members keep using the first one.
            Debug.LogError("Two Cameras in scene", true);
        }
    }

    private void Start()
    {

        deleteQueue = new List<Transform>();
        myCamera = GetComponent<Camera>();
        StartCoroutine(DeleteProc());
    }

    private System.Collections.IEnumerator DeleteProc()
    {
        while (true)
        {
            // Only the head is checked, so at most one object leaves per tick, and an object still
            // in view holds back every object behind it.
            if (deleteQueue.Count > 0)
            {
                Transform tr = deleteQueue[0];
                // An object destroyed elsewhere only leaves the queue.
                if (tr == null)
                    deleteQueue.RemoveAt(0);
                else if (!IsTransformInFov(tr))
                {
                    deleteQueue.RemoveAt(0);
                    Destroy(tr.gameObject, 0.3f);
                }
            }

            yield return new WaitForSeconds(TIMEQUANT);
        }
    }

    public bool IsTransformInFov(Transform _object)
    {
        // A disabled camera sees nothing, so every queued object counts as out of view.
        if (!myCamera.enabled)
        {
            return false;
        }
        // Each collider's bounding box in the hierarchy is tested. An object with no colliders
        // counts as out of view.
        Collider[] cols = _object.GetComponentsInChildren<Collider>();
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(myCamera);
        foreach (Collider col in cols)
        {

            if (GeometryUtility.TestPlanesAABB(planes, col.bounds))
            {
                return true;
            }

        }
        return false;
    }

    public static bool IsColliderInFov(Collider _collider)
    {
        if (!instance.myCamera.enabled)
        {
            return false;
        }
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(instance.myCamera);
        if (GeometryUtility.TestPlanesAABB(planes, _collider.bounds))
        {
            return true;
        }
        return false;
    }

    public static float GetCameraAngle(Vector3 _position)
    {
        Vector3 dir = _position - instance.myCamera.transform.position;
        // The angle is in degrees, from 0 for a point straight ahead to 180 for one directly
        // behind.
        return Vector3.Angle(instance.myCamera.transform.forward, dir);
    }

    public static void AddTransformToRemove(Transform _tr)
    {
        instance.deleteQueue.Add(_tr);
    }

    private void OnDisable()
    {


    }

    private void OnDestroy()
    {
        myCamera = null;
    }
}
