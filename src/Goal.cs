/*
 * Ends the level as a win when an object tagged Ball enters this hostile pawn's trigger, and
 * briefly slows time.
 */
using UnityEngine;

public class Goal : Pawn
{
    float searchTimer = 0;
    private GameObject congratulationParticleL, congratulationParticleR;

    protected override void Start()
    {
        flag = TeamFlag.Hostile;

        // Initial setting
        congratulationParticleL = Resources.Load<GameObject>("Particles/CongratulationParticleL");
        congratulationParticleR = Resources.Load<GameObject>("Particles/CongratulationParticleR");
    }

    protected override void Logic_Idle()
    {
        base.Logic_Idle();
    }

    protected override void Logic_Alert()
    {
        base.Logic_Alert();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Ball")
        {
            GameController.Instance.GameWin();
            // Runs at one-fifth speed; Invoke counts scaled time, so RecoverTime runs after
            // roughly 1.5 real seconds.
            Time.timeScale = 0.2f;
            Invoke("RecoverTime", 0.3f);
        }
    }

    public void RecoverTime()
    {
        Time.timeScale = 1f;
    }
}
