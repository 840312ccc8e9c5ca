/*
 * Spins about z at speed degrees per second, even while the game is paused.
 */
using UnityEngine;

public class UI_LoadingRing : MonoBehaviour
{
    public float speed;

    private void Update()
    {
        base.transform.Rotate(new Vector3(0f, 0f, this.speed * Time.unscaledDeltaTime));
    }
}
