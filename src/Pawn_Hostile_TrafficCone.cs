/*
 * Stationary obstacle variant of the hostile pawn. It picks a random cone sprite and never moves.
 * Instead of capturing the ball, it pulls the ball's destination toward itself and then drops into
 * Prepare, where further contacts are ignored.
 */
using UnityEngine;

public class Pawn_Hostile_TrafficCone : Pawn_HostileBasic
{
    protected override void Start()
    {
        base.Start();
        var randomSprite = Resources.LoadAll<Sprite>("Images/TrafficCone");
        // Random.Range with ints excludes the upper bound, so every loaded sprite can be chosen.
        transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite = randomSprite[Random.Range(0, randomSprite.Length)];
    }
    protected override void MovementUpdater()
    {
        
    }

    protected override void UpdateSpriteMovement()
    {
        
    }
    protected override void UpdateMovement()
    {
        
    }

    public override void OnKnockDown()
    {
        // Knockdown plays a hit reaction instead of the fall animation and skips StopMovement.
        OnHit();
        state = PawnState.Prepare;


        canbeKnockdown = false;
        AudioClip[] clips = {
        Resources.Load<AudioClip>("Audios/Body Fall 1"),
        Resources.Load<AudioClip>("Audios/Body Fall 2"),
        Resources.Load<AudioClip>("Audios/Body Fall 3"),
        Resources.Load<AudioClip>("Audios/Body Fall 9"),
        };
        SFXManager.Instance.PlaySFX_Random(clips);
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        if (state == PawnState.Prepare)
        {
            return;
        }
        Football ball = collision.gameObject.GetComponent<Football>();
        if (collision.gameObject.tag == "Ball")
        {
            // The hit reaction plays on any ball contact, including a ball held by a hostile pawn.
            OnHit();
            if (ball.ballController != null)
            {
                if (ball.ballController.flag == TeamFlag.Hostile)
                {
                    return;
                }
            }
        }

        switch (state)
        {
            case PawnState.Idle:
            case PawnState.Alert:
            case PawnState.Threat:
                if (!hasActed)
                {
                    if (collision.gameObject.tag == "Ball")
                    {
                        // Pulls the ball's target 70% of the way toward the cone, so a target at
                        // (10, 0) with the cone at (0, 0) becomes (3, 0).
                        ball.targetPos = Vector2.Lerp(ball.targetPos,transform.position,0.7f);
                        ball.GetComponentInChildren<Animator>().Play("OnSlowed", 1, 0);
                        state = PawnState.Prepare;

                        if (ball.isPhantom)
                        {
                            ball.PhantomExplode();
                        }
                        
                    }
                    
                }
                break;
        }
    }
    void OnHit()
    {
        anim.SetFloat("RandFactor", Random.Range(0f, 1f));
        Instantiate(Resources.Load<GameObject>("Particles/OnCaptureEffect"), transform.position, Quaternion.identity);
        // Integers 51 to 99, 49 of the 100 values, pick the right-side reaction; 0 to 50 pick the
        // left.
        if (Random.Range(0,100) > 50)
        {
            anim.Play("OnHit_Right");
        }
        else
        {
            anim.Play("OnHit_Left");
        }

    }
}
