/*
 * Drives the screen UI through a static Instance. It handles info views pinned over pawns, the
 * pawn selection list, the stats panel, the play, pause and remove buttons, the cinematic bars and
 * a sliding dialog box. Update checks every frame whether the mouse is over the Displaceable layer
 * and tints the placement area to match. Movement and colour changes run as DOTween tweens. The
 * play button's pulse is a coroutine that ShowPlayButtonEffect starts and stops.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    // about singleton
    protected static UIController _instance;
    public Transform canvas;
    public Transform testPanel;
    public Dropdown pawnList;
    public List<GameObject> pawndrags;
    public GameObject goalNotice;
    public GameObject failNotice;
    public Transform cinematicMask;
    public Transform floatingDialog;
    public Transform pawnDragList;
    public Transform tempMenu;
    public GameObject PlaceArea;

    public GameObject playButton;
    public GameObject pauseButton;
    public GameObject removeButton;

    public Transform pawnInfo;
    
    public bool dragingPawn = false;
    public bool inPlaceArea = false;

    private Vector3 floatingDialog_originPos;

    public void Awake()
    {
        // Captured before anything moves the dialog, so ShowFloatingDialog can reset to this spot
        // before each slide-in.
        floatingDialog_originPos = floatingDialog.transform.position;

        _instance = this;
    }

    public static UIController Instance => _instance;


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        int attachableLayer = LayerMask.GetMask("Displaceable");
        // A hit on the Displaceable layer means the mouse is not over free placement space, so
        // inPlaceArea is the inverse of the hit.
        if (Physics2D.Raycast(ray.origin, ray.direction, Mathf.Infinity, attachableLayer))
        {
            inPlaceArea = false;
        }
        else
        {
            inPlaceArea = true;
        }
        
        if(PlaceArea.activeSelf)
        {
            if(inPlaceArea)
            {
                // White at 0.4 alpha marks a valid spot and reddish at the same alpha an invalid
                // one; the tint only changes while PlaceArea is shown.
                PlaceArea.transform.Find("VisualRange").GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
            }
            else
            {
                PlaceArea.transform.Find("VisualRange").GetComponent<Image>().color = new Color(1, 0.3f, 0.3f, 0.4f);
            }
        }
    }

    /// <summary>
    /// Each pawn gets its own info view under the canvas child Info, and the pawn and view are
    /// linked both ways.
    /// </summary>
    public void InitPawnInfo(Pawn pawn)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/PawnInfo"), canvas.Find("Info"));
        pawn.infoView = go.transform;
        go.GetComponent<PawnInfoView>().pawn = pawn;
        UpdatePawnInfo(pawn);
    }
    public void UpdatePawnInfo(Pawn pawn)
    {
        Vector2 pos;
        // Converts the pawn's world position to screen space and then to canvas-local space, so
        // the view sits over the pawn. The view is placed only when this runs, so a moving pawn
        // needs repeated calls.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas as RectTransform, Camera.main.WorldToScreenPoint(pawn.transform.position), Camera.main, out pos);
        (pawn.infoView as RectTransform).anchoredPosition = pos;
    }

    public void HidePanel()
    {
        testPanel.gameObject.SetActive(false);
    }

    public void CinematicMode(bool flag)
    {
        if (flag)
        {
            // Tweening both bars' Y scale to 1 over 0.2 seconds slides them in, and tweening to 0
            // hides them.
            cinematicMask.Find("Top").DOScaleY(1, 0.2f);
            cinematicMask.Find("Bottom").DOScaleY(1, 0.2f);
        }
        else
        {
            cinematicMask.Find("Top").DOScaleY(0, 0.2f);
            cinematicMask.Find("Bottom").DOScaleY(0, 0.2f);
        }
    }

    public void ShowFloatingDialog(Sprite avatar, string content)
    {
        floatingDialog.transform.position = floatingDialog_originPos;
        floatingDialog.Find("Avatar").GetComponent<Image>().sprite = avatar;
        floatingDialog.Find("Content").GetComponent<TextMeshProUGUI>().text = content;

        GameObject go = canvas.Find("Anchor_FloatingDialog").gameObject;


        // Target X is half the canvas width plus the anchor's rect.x, its left edge measured from
        // its pivot. A 1920-wide canvas and an anchor with rect.x of -150 give 810.
        floatingDialog.DOLocalMoveX(0 + canvas.GetComponent<RectTransform>().rect.width / 2 + go.GetComponent<RectTransform>().rect.x, 0.5f);
    }

    public void HideFloatingDialog()
    {
        // Moves the dialog to a local X that is 900 units beyond the canvas width, over 0.5
        // seconds.
        floatingDialog.DOLocalMoveX(900 + canvas.GetComponent<RectTransform>().rect.width, 0.5f);
    }

    public void CreatePawnDragView(PawnData data)
    {
        GameObject pawnDragView = Instantiate(Resources.Load<GameObject>("Prefabs/PawnDragView"), pawnDragList);
        pawnDragView.GetComponent<PawnDragView>().data = data;
        pawndrags.Add(pawnDragView);
    }

    public void OnPlaceAreaEnter()
    {
        
    }

    public void OnPlaceAreaExit()
    {
        
    }

    public void ShowPawnInfo(PawnData data)
    {
        pawnInfo.gameObject.SetActive(true);
        pawnInfo.Find("Avatar").GetComponent<Image>().sprite = data.pavatar;
        pawnInfo.Find("Stats").Find("Name").Find("Text").GetComponent<TextMeshProUGUI>().text = data.pname;
        // Fills the panel from PawnData; Shoot and Charge show the raw numbers after a label.
        pawnInfo.Find("Stats").Find("Shoot").Find("Text").GetComponent<TextMeshProUGUI>().text = "Shoot: " + data.pshootrange.ToString();
        pawnInfo.Find("Stats").Find("Charge").Find("Text").GetComponent<TextMeshProUGUI>().text = "Charge: " + data.pchargetime.ToString();
        pawnInfo.Find("Stats").Find("Desc").Find("Text").GetComponent<TextMeshProUGUI>().text = data.pdesc;
    }

    public void HidePawnInfo()
    {
        pawnInfo.gameObject.SetActive(false);
    }

    public IEnumerator PlayButtonEffect()
    {
        // Loops forever, fading to a warm tint and back each second. WaitForSeconds uses scaled
        // time, so the loop stalls while the game is paused.
        while(true)
        {
            playButton.GetComponent<Image>().DOColor(new Color(1, 0.9f, 0.6f, 1), 0.5f);
            yield return new WaitForSeconds(0.5f);
            playButton.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.5f);
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void ShowPlayButtonEffect(bool f)
    {
        if(f)
        {
            playButton.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            // Each true call starts another loop, so repeated calls run several pulses side by
            // side.
            StartCoroutine(PlayButtonEffect());
        }
        else
        {
            // StopAllCoroutines ends every coroutine on this component, not only the pulse, and
            // the button then fades back to white.
            StopAllCoroutines();
            playButton.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.1f);
        }
    }

    public void HideAvailablePawnPanel()
    {
        Debug.Log("Hide available pawn panel.");
        // Hides the list by disabling Image and Mask components while leaving the GameObjects
        // active; ShowAvailablePawnPanel re-enables the same kinds.
        var images = pawnDragList.GetComponentsInChildren<Image>();
        foreach (var image in images)
        {
            image.enabled = false;
        }
        var masks = pawnDragList.GetComponentsInChildren<Mask>();
        foreach (var mask in masks)
        {
            mask.enabled = false;
        }
    }

    public void ShowAvailablePawnPanel()
    {
        Debug.Log("Show available pawn panel.");

        var images = pawnDragList.GetComponentsInChildren<Image>();
        foreach (var image in images)
        {
            image.enabled = true;
        }
        var masks = pawnDragList.GetComponentsInChildren<Mask>();
        foreach (var mask in masks)
        {
            mask.enabled = true;
        }
    }
}
