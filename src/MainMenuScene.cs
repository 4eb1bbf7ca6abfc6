using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuScene : MonoBehaviour
{
    [SerializeField]
    private GameObject creditPanel;
    /// <summary>
    /// Tracks whether the credit panel is out, since ToggleCredit flips between the two positions.
    /// </summary>
    private bool isCreditShown = false;

    private float enableTimer;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Input to LevelSelectionScene is ignored for the first 1.5 seconds after the menu loads.
        if (enableTimer < 1.5f)
        {
            enableTimer += Time.deltaTime;
        }
    }

    public void LevelSelectionScene()
    {
        if (enableTimer >= 1.5f)
        {
            SceneManager.LoadScene("LevelSelection");
        }
    }

    public void ShowCredit()
    {
        // Slides to local x 620 over 1 second; CloseCredit moves it back to 1450, off to the side.
        creditPanel.GetComponent<RectTransform>().DOLocalMoveX(620, 1);
    }

    public void CloseCredit()
    {
        creditPanel.GetComponent<RectTransform>().DOLocalMoveX(1450, 1);
    }

    public void ToggleCredit()
    {
        if (isCreditShown == false)
        {
            ShowCredit();
            isCreditShown = true;
        }
        else
        {
            CloseCredit();
            isCreditShown = false;
        }
    }

    // <public method used in callbacks>

    // Play the given sfx
    public void PlayButtonSFX(AudioClip clip)
    {
        SFXManager.Instance.PlaySFX(clip);
    }

    // </public method used in callbacks>
}
