using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelectionScene : MonoBehaviour
{
    public void Level(string id){
        // Re-arms the story so a level picked from the menu always shows its opening scene.
        globalvar.story = true;
        SceneManager.LoadScene("Level_" + id);
    }

    // <public method used in callbacks>

    // Play the given sfx
    public void PlayButtonSFX(AudioClip clip)
    {
        SFXManager.Instance.PlaySFX(clip);
    }

    // </public method used in callbacks>
}
