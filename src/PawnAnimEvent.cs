/*
 * Forwards animation events to the parent friendly pawn for passing, ending a shot and finishing a
 * goal shot.
 */
using UnityEngine;

public class PawnAnimEvent : MonoBehaviour
{
    Pawn_FriendlyBasic pawn;


    // Start is called before the first frame update
    void Start()
    {
        pawn = GetComponentInParent<Pawn_FriendlyBasic>();
    }

    public void OnShoot()
    {
        pawn.PassBall();
    }
    public void OnShootEnd()
    {
        pawn.OnShootAnimEnd();
    }
    public void OnShootGoal()
    {
        if (pawn.targetPawn.isGate)
        {
            if (Vector2.Distance(pawn.targetPawn.transform.position,transform.position) <= pawn.shoot_Range)
            {
                GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraController>().ZoomOut(3);
            }
		}
            // Reached on every goal-shot event, zoom or not, so game time returns to normal speed.
            Time.timeScale = 1f;
    }
}
