using UnityEngine;

public class AudioClipManager : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Removes the object once its AudioSource stops, so an AudioSource must sit on the same
        // object.
        if (!GetComponent<AudioSource>().isPlaying)
        {
            Destroy(this.gameObject);
        }
    }
}
