/*
 * Keeps one SFXManager in Instance and destroys any later duplicate. Each sound plays on a new SFX
 * GameObject with its own AudioSource and an AudioClipManager.
 */
using UnityEngine;


public class SFXManager : MonoBehaviour
{
    public static SFXManager Instance;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
        }
    }
    public void PlaySFX(AudioClip clip)
    {
        GameObject sfxObject = new GameObject("SFX");

        AudioSource aSource = sfxObject.AddComponent<AudioSource>();
        aSource.clip = clip;

        sfxObject.AddComponent<AudioClipManager>();

        aSource.Play();

    }
    public void PlaySFX(AudioClip clip, float volumeFactor)
    {
        GameObject sfxObject = new GameObject("SFX");

        AudioSource aSource = sfxObject.AddComponent<AudioSource>();
        aSource.clip = clip;

        sfxObject.AddComponent<AudioClipManager>();

        // Sets the volume directly from volumeFactor, which AudioSource holds in the 0 to 1 range.
        aSource.volume = volumeFactor;
        aSource.Play();

    }
    public void PlaySFX_Random(AudioClip[] clips)
    {
        GameObject sfxObject = new GameObject("SFX");

        AudioSource aSource = sfxObject.AddComponent<AudioSource>();
        // Needs at least one clip; integer Random.Range excludes its upper bound, so any index can
        // be picked.
        aSource.clip = clips[Random.Range(0, clips.Length)];

        sfxObject.AddComponent<AudioClipManager>();


        aSource.Play();

    }
}
