using UnityEngine;

/// <summary>
/// The sound of an impact: one of its clips, picked at random.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class ImpactSound : MonoBehaviour
{
    public AudioClip[] sounds = new AudioClip[0];

    public void PlayImpactSound()
    {
        if (sounds.Length > 0)
            GetComponent<AudioSource>().PlaySound(sounds[Random.Range(0, sounds.Length)]);
    }
}
