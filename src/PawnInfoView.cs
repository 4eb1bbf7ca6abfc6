/*
 * Overlay for one placed pawn that shows its state icons and charge bar and lets the player
 * reposition it before play starts. Each frame, Update reads the friendly pawn's state to scale
 * the Focus, Alert and Control icons between one and zero and to fill the charge slider. The drag
 * handlers cooperate through the strategy controller's placing phase: OnBeginDrag moves Idle to
 * SettingPositon, OnMouseDrag moves the pawn, and OnEndDrag either keeps it in the place area or
 * removes it and returns its pawn option to the panel. DrawRange outlines the pawn's ranges as
 * gizmo circles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PawnInfoView : MonoBehaviour
{
    public Pawn pawn;

    public Transform chargeSlider;
    public Transform targetLine;
    public Transform chargeLine;
    public Transform stateIcon;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
        // With no pawn assigned there is nothing to show; non-friendly pawns also skip every
        // update below.
        if (pawn == null)
        {
            return;
        }

        if (pawn.flag == Pawn.TeamFlag.Friendly)
        {
            // Focus shows only when this pawn is the strategy controller's focal pawn and is still
            // in Prepare.
            if (pawn.GetComponent<Pawn_FriendlyBasic>().state == Pawn.PawnState.Prepare && StrategyController.Instance.focalPawn==pawn)
            {
                // Icons are toggled through scale rather than SetActive, so the child objects stay
                // active.
                stateIcon.Find("Focus").localScale = Vector3.one;
            }
            else
            {
                stateIcon.Find("Focus").localScale = Vector3.zero;
            }

            if (pawn.GetComponent<Pawn_FriendlyBasic>().state == Pawn.PawnState.Alert)
            {
                stateIcon.Find("Alert").localScale = Vector3.one;
            }
            else
            {
                stateIcon.Find("Alert").localScale = Vector3.zero;
            }

            // Control covers both holding the ball and moving.
            if (pawn.GetComponent<Pawn_FriendlyBasic>().state == Pawn.PawnState.BallController || pawn.GetComponent<Pawn_FriendlyBasic>().state == Pawn.PawnState.Move)
            {
                stateIcon.Find("Control").localScale = Vector3.one;
            }
            else
            {
                stateIcon.Find("Control").localScale = Vector3.zero;
            }

            if (pawn.GetComponent<Pawn_FriendlyBasic>().chargeTimer > 0 && !pawn.hasActed)
            {
                chargeSlider.gameObject.SetActive(true);
                // The slider fills as the timer runs down, so a chargeTimer of 0.25 gives a value
                // of 0.75; the bar is hidden once the timer reaches zero or the pawn has acted.
                chargeSlider.GetComponent<Slider>().value = 1 - pawn.GetComponent<Pawn_FriendlyBasic>().chargeTimer;
            }
            else
            {
                chargeSlider.gameObject.SetActive(false);
            }
            
        }
    }


    public void OnDrawGizmos()
    {
        
    }

    /// <summary>
    /// Draws in the overlay's local space by setting Gizmos.matrix to its localToWorldMatrix, with
    /// each radius scaled by 50.
    /// </summary>
    public void DrawRange()
    {
        Matrix4x4 oldMatrix = Gizmos.matrix;
        Gizmos.matrix = transform.localToWorldMatrix;

        Vector3 startingPos = new Vector3(0, 0, 0);
        Vector3 firstPos = new Vector3(0, 0, 0);



        if (pawn.flag == Pawn.TeamFlag.Friendly)
        {
            //shoot range

            Pawn_FriendlyBasic f = pawn.GetComponent<Pawn_FriendlyBasic>();
            Gizmos.color = new Color(0, 1, 0, 0.5f);
            // Steps 0.01 radians, about 629 points per circle, joining each point to the previous
            // one. The first point is only recorded, and the line after the loop closes the gap
            // between the last point and the first.
            for (float ang = 0; ang < 2 * Mathf.PI; ang += 0.01f)
            {
                float x = f.shoot_Range * Mathf.Cos(ang) * 50;
                float y = f.shoot_Range * Mathf.Sin(ang) * 50;
                Vector3 pos = new Vector3(x, y, 0);
                if (ang == 0)
                {
                    firstPos = pos;
                }
                else
                {
                    Gizmos.DrawLine(startingPos, pos);
                }
                startingPos = pos;
                
            }
            Gizmos.DrawLine(firstPos, startingPos);

            //alert range

        }

        // Alert range (red) and threat range (blue) are drawn for every team; the shoot range
        // above is drawn only for friendly pawns.
        Gizmos.color = new Color(1, 0, 0, 0.5f);
        startingPos = new Vector3(0, 0, 0);
        firstPos = new Vector3(0, 0, 0);
        for (float ang = 0; ang < 2 * Mathf.PI; ang += 0.01f)
        {
            float x = pawn.alert_range * Mathf.Cos(ang) * 50;
            float y = pawn.alert_range * Mathf.Sin(ang) * 50;
            Vector3 pos = new Vector3(x, y, 0);
            if (ang == 0)
            {
                firstPos = pos;
            }
            else
            {
                Gizmos.DrawLine(startingPos, pos);
            }
            startingPos = pos;

        }
        Gizmos.DrawLine(firstPos, startingPos);



        //controlable range

        Gizmos.color = new Color(0, 0, 1, 0.5f);
        startingPos = new Vector3(0, 0, 0);
        firstPos = new Vector3(0, 0, 0);
        for (float ang = 0; ang < 2 * Mathf.PI; ang += 0.01f)
        {
            float x = pawn.threat_range * Mathf.Cos(ang) * 50;
            float y = pawn.threat_range * Mathf.Sin(ang) * 50;
            Vector3 pos = new Vector3(x, y, 0);
            if (ang == 0)
            {
                firstPos = pos;
            }
            else
            {
                Gizmos.DrawLine(startingPos, pos);
            }
            startingPos = pos;

        }
        Gizmos.DrawLine(firstPos, startingPos);

    }

    public void OnBeginDrag()
    {
        // Repositioning is allowed only before the match has started.
        if (StrategyController.Instance.started)
        {
            return;
        }

        // The pawn stored first in pawns cannot be dragged or moved by these handlers.
        if (StrategyController.Instance.pawns[0] == pawn.gameObject)
        {
            return;
        }
        switch (StrategyController.Instance.placingPhase)
        {
            case StrategyController.PlacingPhase.Idle:
                StrategyController.Instance.placingPhase = StrategyController.PlacingPhase.SettingPositon;
                Debug.Log("Begin resetting position");

                // Hides disparea and shows the range for the duration of the drag, mirroring what
                // OnEndDrag undoes.
                pawn.GetComponent<Pawn_FriendlyBasic>().disparea.SetActive(false);
                pawn.GetComponent<Pawn_FriendlyBasic>().ShowRange();
                UIController.Instance.PlaceArea.SetActive(true);
                UIController.Instance.inPlaceArea = false;

                UIController.Instance.dragingPawn = true;
                UIController.Instance.HidePawnInfo();
                break;
            case StrategyController.PlacingPhase.SettingDestination:
                Debug.Log("Begin setting destination");
                break;
        }
    }

    public void OnMouseDrag()
    {
        if (StrategyController.Instance.started)
        {
            return;
        }
        if (StrategyController.Instance.pawns[0] == pawn.gameObject)
        {
            return;
        }
        switch (StrategyController.Instance.placingPhase)
        {
            case StrategyController.PlacingPhase.SettingPositon:
                Debug.Log("Resetting position...");
                // Only the SettingPositon phase moves the pawn; the cast to Vector2 places it at z
                // 0.
                pawn.transform.position = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
                UIController.Instance.HidePawnInfo();
                UIController.Instance.dragingPawn = true;
                if (UIController.Instance.inPlaceArea)
                {
                    StrategyController.Instance.UpdatePawnRelationship();
                }
                break;
            case StrategyController.PlacingPhase.SettingDestination:
                Debug.Log("Setting destination...");
                break;
        }
    }

    public void OnEndDrag()
    {
        if (StrategyController.Instance.started)
        {
            return;
        }
        if (StrategyController.Instance.pawns[0] == pawn.gameObject)
        {
            return;
        }
        switch (StrategyController.Instance.placingPhase)
        {
            case StrategyController.PlacingPhase.SettingPositon:
                Debug.Log("New position has been set.");
                StrategyController.Instance.placingPhase = StrategyController.PlacingPhase.Idle;
                UIController.Instance.ShowAvailablePawnPanel();
                Debug.Log("End Drag");
                pawn.GetComponent<Pawn_FriendlyBasic>().HideRange();
                // A pawn released outside the place area is removed, which also destroys this
                // overlay and offers its type again.
                if (UIController.Instance.inPlaceArea)
                {
                    StrategyController.Instance.UpdatePawnRelationship();
                    StrategyController.Instance.FocusPawn(pawn, true);
                    pawn.GetComponent<Pawn_FriendlyBasic>().disparea.SetActive(true);
                }
                else
                {
                    RemovePawn();
                    UIController.Instance.ShowPlayButtonEffect(false);
                }

                UIController.Instance.PlaceArea.SetActive(false);
                UIController.Instance.HidePawnInfo();
                UIController.Instance.dragingPawn = false;


                break;
            case StrategyController.PlacingPhase.SettingDestination:
                Debug.Log("Destination has been set.");

                StrategyController.Instance.placingPhase = StrategyController.PlacingPhase.Idle;
                UIController.Instance.ShowAvailablePawnPanel();


                // The release point in world space becomes the pawn's dribblePos.
                pawn.GetComponent<Pawn_FriendlyBasic>().dribblePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                break;
        }
    }

    public void OnClick()
    {
        if (StrategyController.Instance.started)
        {
            return;
        }
        Debug.Log("On Click");
        // Clicking focuses the pawn with false as the second argument, where a completed placement
        // passes true.
        StrategyController.Instance.FocusPawn(pawn,false);

    }

    public void RemovePawn()
    {
        StrategyController.Instance.pawns.Remove(pawn.gameObject);
        // Destroy takes effect at the end of the frame, so pawn.name is still readable in the next
        // call.
        Destroy(pawn.gameObject);
        Destroy(this.gameObject);

        // Looks up the PawnData asset by the instance name up to the first '(', so an instance
        // named Striker(Clone) loads PawnData/Striker.
        StrategyController.Instance.AddNewPawnOption(Resources.Load<PawnData>("PawnData/" + pawn.name.Split('(')[0]));
        
    }

}
