/*
 * Carries the outcome of one shot: whether to draw a bullet trace, the root object that was hit
 * and the name of the body part hit.
 */
using UnityEngine;

public class ShotResult
{
    public bool needToShowBullitTrace = false;
    public GameObject rootGameObject = null;
    public string hitBodyPart = string.Empty;
}
