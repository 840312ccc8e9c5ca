using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Extensions
{
    /// <summary>
    /// Depth-first search of all descendants (not the root itself) for the first one with the name;
    /// null when there is none.
    /// </summary>
    public static Transform SearchHierarchyForChild(this Transform root, string name, bool includeInactive = true)
    {
        foreach (Transform child in root)
        {
            if (!includeInactive && !child.gameObject.activeSelf)
                continue;
            if (child.name == name)
                return child;
            Transform found = child.SearchHierarchyForChild(name, includeInactive);
            if (found != null)
                return found;
        }
        return null;
    }

    public static Vector2 Vector3to2(this Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }

    /// <summary>
    /// Turns a plane vector (x, z as x, y) by a yaw in degrees, as Quaternion.Euler(0, degrees, 0)
    /// turns (x, 0, z).
    /// </summary>
    public static Vector2 RotateByAngles(this Vector2 v, float degrees)
    {
        Vector3 turned = Quaternion.Euler(0f, degrees, 0f) * new Vector3(v.x, 0f, v.y);
        return new Vector2(turned.x, turned.z);
    }

    /// <summary>
    /// Tilts a direction by degrees.x about its own right axis (negative is up) and turns it by
    /// degrees.y about its own up axis.
    /// </summary>
    public static Vector3 RotateByAngles3D(Vector3 direction, Vector2 degrees)
    {
        return Quaternion.LookRotation(direction) * Quaternion.Euler(degrees.x, degrees.y, 0f) * Vector3.forward * direction.magnitude;
    }

    /// <summary>
    /// Places the pivot at the point given in the parent's space, measured from the parent's centre.
    /// </summary>
    public static void SetPositionOfPivot(this RectTransform rectTransform, Vector2 position)
    {
        rectTransform.localPosition = new Vector3(position.x, position.y, rectTransform.localPosition.z);
    }

    public static float Distance(this GameObject from, GameObject to)
    {
        return Vector3.Distance(from.transform.position, to.transform.position);
    }

    public static IEnumerator WaitTime(this MonoBehaviour owner, float time, Action action, TimeType timeType = TimeType.GameTime)
    {
        if (timeType == TimeType.RealTime)
            yield return new WaitForSecondsRealtime(time);
        else
            yield return new WaitForSeconds(time);
        action();
    }

    public static void PlaySound(this AudioSource source, AudioClip clip, float position = 0)
    {
        source.clip = clip;
        source.time = position;
        source.Play();
    }

    /// <summary>
    /// The loaded level's number in play order ("1" for the first level), or the scene name
    /// outside the levels.
    /// </summary>
    public static string GetLevelName()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        string levelKey = DataTransferGateway.GetGameDataLevelNameByLoadedSceneName(sceneName);
        return levelKey != null ? levelKey.Substring("level".Length) : sceneName;
    }
}
