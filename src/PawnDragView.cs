/*
 * Drives a pawn card in the selection panel that the player drags onto the field. A drag only
 * starts while the strategy controller's placing phase is Idle. It then switches to
 * SettingPositon, spawns a temporary pawn at the cursor and hides the panel. The temporary pawn
 * follows the cursor; on release it stays if it is inside the place area, which also consumes and
 * destroys the card, and otherwise it is removed. A coroutine bobs an arrow and pulses a mask over
 * the card.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PawnDragView : MonoBehaviour
{
    public PawnData data;

    public Transform avatar;
    public Transform frame;
    public Transform arrow;
    public Transform mask;

    public GameObject tempPawn;

    Coroutine focusEffect;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Copies the avatar sprite from data every frame, so assigning a different PawnData
        // updates the card on the next frame.
        avatar.GetComponent<Image>().sprite = data.pavatar;
    }
    public void OnClick()
    {
        if (StrategyController.Instance.placingPhase != StrategyController.PlacingPhase.Idle)
        {
            return;
        }
        UIController.Instance.ShowPawnInfo(data);
    }
    public void OnBeginDrag()
    {
        if (StrategyController.Instance.placingPhase != StrategyController.PlacingPhase.Idle)
        {
            return;
        }

        StrategyController.Instance.placingPhase = StrategyController.PlacingPhase.SettingPositon;
        UIController.Instance.HideAvailablePawnPanel();
        FocusDrag(false);

        // The screen point is converted to world space with the main camera, so the pawn appears
        // under the cursor.
        tempPawn = StrategyController.Instance.AddNewPawn(Camera.main.ScreenToWorldPoint(Input.mousePosition), data.pprefab);

        UIController.Instance.PlaceArea.SetActive(true);
        UIController.Instance.inPlaceArea = false;

        // The range is shown and disparea hidden while dragging; OnEndDrag reverses both when the
        // pawn is kept.
        tempPawn.GetComponent<Pawn_FriendlyBasic>().ShowRange();
        tempPawn.GetComponent<Pawn_FriendlyBasic>().disparea.SetActive(false);
        UIController.Instance.HidePawnInfo();
        UIController.Instance.dragingPawn = true;

        StrategyController.Instance.FocusPawn(tempPawn.GetComponent<Pawn_FriendlyBasic>(),false);
        
    }
    public void OnMouseDrag()
    {
        // No temporary pawn means OnBeginDrag ignored this drag, so the rest of it is ignored too.
        if (tempPawn == null)
        {
            return;
        }
        // The cast to Vector2 drops the camera's z, leaving the pawn at z 0 rather than on the
        // camera plane.
        tempPawn.transform.position = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
        UIController.Instance.HidePawnInfo();
        UIController.Instance.dragingPawn = true;
        if (UIController.Instance.inPlaceArea)
        {
            StrategyController.Instance.UpdatePawnRelationship();
        }
    }
    public void OnEndDrag()
    {
        if (tempPawn == null)
        {
            return;
        }
        StrategyController.Instance.placingPhase = StrategyController.PlacingPhase.Idle;
        UIController.Instance.ShowAvailablePawnPanel();

        tempPawn.GetComponent<Pawn_FriendlyBasic>().HideRange();
        if (UIController.Instance.inPlaceArea)
        {
            StrategyController.Instance.UpdatePawnRelationship();
            
            UIController.Instance.pawndrags.Remove(this.gameObject);
            // Destroy runs at the end of the frame, so the remaining lines of this method still
            // execute with tempPawn intact.
            Destroy(this.gameObject);

            
            StrategyController.Instance.FocusPawn(tempPawn.GetComponent<Pawn_FriendlyBasic>(),true);
            
            tempPawn.GetComponent<Pawn_FriendlyBasic>().disparea.SetActive(true);

            AudioClip clip = Resources.Load<AudioClip>("Audios/Stone 06");
            SFXManager.Instance.PlaySFX(clip);
        }
        else
        {
            StrategyController.Instance.RemovePawn(tempPawn);
            tempPawn = null;
        }
        UIController.Instance.PlaceArea.SetActive(false);
        UIController.Instance.HidePawnInfo();
        UIController.Instance.dragingPawn = false;


        // When the last card has been placed the play button effect is turned on; otherwise it is
        // turned off.
        if (UIController.Instance.pawndrags.Count==0)
        {
            UIController.Instance.ShowPlayButtonEffect(true);
        }
        else
        {
            UIController.Instance.ShowPlayButtonEffect(false);
        }
        
    }
    /// <summary>
    /// Raises the arrow 16 units above the card's top edge in 0.1 s before showing it. It then
    /// loops a 1 s cycle that lowers the arrow to the edge while fading the mask to 0.2 alpha, and
    /// lifts it back while fading the mask to 0.
    /// </summary>
    public IEnumerator FocusEffect()
    {

        arrow.DOLocalMoveY(GetComponent<RectTransform>().rect.height / 2 + 16, 0.1f);
        yield return new WaitForSeconds(0.1f);

        arrow.gameObject.SetActive(true);
        while (true)
        {
            arrow.DOLocalMoveY(GetComponent<RectTransform>().rect.height / 2, 0.5f);
            mask.GetComponent<Image>().DOColor(new Color(1f,1f,1f,0.2f),0.5f);
            yield return new WaitForSeconds(0.5f);
            arrow.DOLocalMoveY(GetComponent<RectTransform>().rect.height / 2 + 16, 0.5f);
            mask.GetComponent<Image>().DOColor(new Color(1f, 1f, 1f, 0f), 0.5f);
            yield return new WaitForSeconds(0.5f);
        }
    }
    /// <summary>
    /// True starts the effect loop and keeps its handle; false stops it through that handle and
    /// hides the arrow even when no effect is running.
    /// </summary>
    public void FocusDrag(bool f)
    {
        if (f)
        {
            focusEffect = StartCoroutine(FocusEffect());
        }
        else
        {
            if (focusEffect != null)
            {
                StopCoroutine(focusEffect);
                focusEffect = null;
            }
            arrow.gameObject.SetActive(false);
        }
        
    }
    public void PlayButtonSFX(AudioClip clip)
	{
        SFXManager.Instance.PlaySFX(clip);

    }
    
}
