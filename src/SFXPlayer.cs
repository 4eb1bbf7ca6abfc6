/*
 * Plays sounds by spawning a new GameObject with its own AudioSource and an AudioClipManager on
 * every call, so overlapping clips play independently of each other.
 */
using UnityEngine;

public class SFXPlayer : MonoBehaviour
{
    public void PlaySFX(AudioClip clip)
    {
        GameObject SoundGameObject = new GameObject("SFX");
        AudioSource audioSource = SoundGameObject.AddComponent<AudioSource>();
        audioSource.clip = clip;
        SoundGameObject.AddComponent<AudioClipManager>();
        audioSource.Play();
    }
    public void PlaySFX_RandomPitch(AudioClip clip)
    {
        GameObject SoundGameObject = new GameObject("SFX");
        AudioSource audioSource = SoundGameObject.AddComponent<AudioSource>();
        audioSource.clip = clip;
        // Float Random.Range includes both ends, so pitch lands in 0.9 to 1.1 and volume in 0.5 to
        // 0.6.
        audioSource.pitch = Random.Range(0.9f, 1.1f);
        audioSource.volume = Random.Range(0.5f, 0.6f);
        SoundGameObject.AddComponent<AudioClipManager>();
        audioSource.Play();
    }
}
