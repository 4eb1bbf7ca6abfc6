/*
 * Opposing pawn that watches for the ball and escalates from Idle to Alert to Threat as the ball
 * comes inside its alert and threat ranges. It can patrol waypoints while idle and chase its
 * target while threatened. Contact with a ball it can take ends the game, unless the ball is
 * protected or a phantom. Movement is split between the body and the Sprite child, each eased
 * along a curve, and the larger of their two speed factors drives the animator. OnKnockDown puts
 * the pawn into Prepare.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Pawn_HostileBasic : Pawn
{

    [SerializeField] public bool canbeKnockdown;
    float searchTimer;
    protected Animator anim;
    GameObject spriteLayer;
    float animSpeedFactor;
    float animSpeedFactor_SpriteMov;



    public bool isStaticObject;
    public Football target;

    [SerializeField] bool canPetrol;
    [SerializeField] GameObject waypointGroup;
    IEnumerator iPetrol;
    /// <summary>
    /// Serialized copy of the patrol's current waypoint index, written by IPetrol.
    /// </summary>
    [SerializeField] int currentIndex;
    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
        anim = GetComponentInChildren<Animator>();
        spriteLayer = transform.Find("Sprite").gameObject;
        flag = TeamFlag.Hostile;
        // Starts in Prepare, a state in which OnTriggerEnter2D ignores the ball.
        state = PawnState.Prepare;
        ShowRange();

        target = null;
        
    }
    
    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }


    protected override void MovementUpdater()
    {
        // Body and sprite movement pause while the shooting animation flag is set.
        if (!anim.GetBool("IsShooting"))
        {
            UpdateMovement();
            UpdateSpriteMovement();
            UpdateAnimMovementSpeedFactor();
        }
    }

    

    protected override void Logic_Idle()
    {
        base.Logic_Idle();
        if (IsBallInAlertRange())
        {
            // A zero alert range, or a pawn that has already acted, stays Idle.
            if (alert_range > 0f && !hasActed)
            {
                // Stops patrolling on alert and clears iPetrol, so patrolling starts again on a
                // later return to Idle.
                if (iPetrol != null)
				{
                    StopCoroutine(iPetrol);
                    iPetrol = null;
				}
                state = PawnState.Alert;
                return;
            }
        }
        // Starts a patrol only when none is running and the waypoint group has children.
        if (canPetrol)
		{
			if (iPetrol == null)
			{
                if (waypointGroup.transform.childCount > 0)
                {
                    iPetrol = IPetrol();
                    StartCoroutine(iPetrol);
                }
			}
		}
    }

	protected override void Logic_Alert()
    {
        base.Logic_Alert();
        if (IsBallInThreatRange())
        {
            // Enters Threat and locks onto the closest ball; the target then stays set until
            // Logic_Threat drops it.
            if (threat_range > 0f && !hasActed)
            {
                state = PawnState.Threat;
                target = ClosestBall().GetComponent<Football>();
            }
        }



        if (target==null)
        {
            return;
        }
		// Turns only toward a target on the side it is not facing, so LookAt is not called every
		// frame.
		if (isFacingLeft)
		{
            if (target.transform.position.x > transform.position.x)
			{
                LookAt(target.transform.position);
            }
        }
        else
		{
            if (target.transform.position.x <= transform.position.x)
			{
                LookAt(target.transform.position);
            }
        }


    }

	protected override void Logic_Threat()
	{
		base.Logic_Threat();
		// Gives up and returns to Idle when the target is gone or farther than three times the
		// threat range, for example beyond 6 units for a threat range of 2.
		if (target==null || Vector2.Distance(transform.position,target.transform.position) > threat_range*3)
        {
            target = null;
            state = PawnState.Idle;
            return;
        }
        
        if (isFacingLeft)
        {
            if (target.transform.position.x > transform.position.x)
            {
                LookAt(target.transform.position);
            }
        }
        else
        {
            if (target.transform.position.x <= transform.position.x)
            {
                LookAt(target.transform.position);
            }
        }

        // Chases only if canChaseBall is set and speed is positive.
        if (canChaseBall)
		{
            if (speed > 0f)
            {
                MoveTo(target.transform.position);
            }
        }
        
    }

	protected override void Logic_BallController()
	{
        base.Logic_BallController();
        
	}

	protected override void Logic_Charge()
	{
		base.Logic_Charge();


	}

	protected virtual void OnTriggerEnter2D(Collider2D collision)
	{
        Football ball = collision.gameObject.GetComponent<Football>();
        // A ball held by another hostile pawn is ignored.
        if (collision.gameObject.tag == "Ball")
        {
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
                        // Protected balls pass through without effect.
                        if (collision.gameObject.GetComponent<Football>().isProtected)
                        {
                            return;
                        }
                        // A phantom ball is captured, then explodes, and the pawn goes back to
                        // Idle without ending the game.
                        if (collision.gameObject.GetComponent<Football>().isPhantom)
                        {
                            StopMovement();
                            ball.StopMovement();
                            ball.OnCaptured(this);
                            state = PawnState.Idle;

                            ball.PhantomExplode();

                            return;
						}

                        StopMovement();
                        ball.StopMovement();
                        ball.OnCaptured(this);

                        // Any other free ball is captured and held, which ends the game.
                        state = PawnState.BallController;
                        Instantiate(Resources.Load<GameObject>("Particles/OnCaptureEffect"), ball.transform.position, Quaternion.identity);

                        AudioClip[] clips = { Resources.Load<AudioClip>("Audios/Simple Punch 18"),
                            Resources.Load<AudioClip>("Audios/Simple Punch 19"),
                            Resources.Load<AudioClip>("Audios/Simple Punch 20"),
                        };
                        SFXManager.Instance.PlaySFX_Random(clips);

                        GameController.Instance.GameOver();
                    }

                }
                break;
        }
    }

	public override void StartMovement()
	{
        base.StartMovement();
        anim.SetBool("IsMoving", true);
    }

	public override void StopMovement()
	{
        base.StopMovement();
        anim.SetBool("IsMoving",false);
    }

    public override void LookAt(Vector2 pos)
    {
        // Faces by flipping the Sprite child's x scale, 1 for right and -1 for left; an equal x
        // counts as left.
        if (pos.x> spriteLayer.transform.position.x)
        {
            spriteLayer.transform.localScale = new Vector3(1, 1, 1);
            isFacingLeft = false;
        }
        else
        {
            spriteLayer.transform.localScale = new Vector3(-1, 1, 1);
            isFacingLeft = true;
        }
    }

    protected override void UpdateMovement()
    {
        if (distanceToTarget > 0f)
        {
            if (hasTarget)
            {
                float distanceLeft = Vector2.Distance(transform.position, targetPos);
                // Eases by progress: with a distanceToTarget of 4 and 1 left, the curve is read at
                // 0.75 and scales this frame's speed.
                float t = curves.curve_PawnMovement.Evaluate((distanceToTarget - distanceLeft) / distanceToTarget);

                // The animation speed factor is read from the curve at the remaining distance,
                // clamped to 0.3 through 2.
                animSpeedFactor = curves.curve_PawnAnimSpeedFactor.Evaluate(Mathf.Clamp(distanceLeft,0.3f,2));

                transform.position = Vector2.MoveTowards(transform.position, targetPos, speed * Time.deltaTime * t);
                
                // Snaps to targetPos and stops once within 0.01 units.
                if (distanceLeft < 0.01f)
                {
                    transform.position = targetPos;
                    StopMovement();
                }
            }
        }
    }
    protected override void UpdateSpriteMovement()
    {
        if (distanceToTarget_SpriteMov > 0f)
        {
            if (hasTarget_SpriteMov)
            {
                float distanceLeft = Vector2.Distance(transform.Find("Sprite").position, targetPos_SpriteMov);
                // Clamped so the progress fraction below never drops under 0.
                distanceLeft = Mathf.Clamp(distanceLeft, 0f, distanceToTarget_SpriteMov);
                float t = curves.curve_PawnMovement.Evaluate((distanceToTarget_SpriteMov - distanceLeft) / distanceToTarget_SpriteMov);

                animSpeedFactor_SpriteMov = curves.curve_PawnAnimSpeedFactor.Evaluate(Mathf.Clamp(distanceLeft, 0.3f, 2));

                transform.Find("Sprite").position = Vector2.MoveTowards(transform.Find("Sprite").position, targetPos_SpriteMov, speed * Time.deltaTime * t);
                // The Shadow child follows the sprite on every step.
                transform.Find("Shadow").position = transform.Find("Sprite").position;

                if (distanceLeft < 0.01f)
                {
                    transform.Find("Sprite").position = targetPos_SpriteMov;
                    StopSpriteMovement();
                }
            }
        }
    }

    protected void UpdateAnimMovementSpeedFactor()
	{
        float s = animSpeedFactor;
		// Drives the animator with whichever of the two movements is currently faster.
		if (animSpeedFactor_SpriteMov>animSpeedFactor)
		{
            s = animSpeedFactor_SpriteMov;
        }
        anim.SetFloat("SpeedFactor", s);
	}
    public virtual void OnKnockDown()
    {
        print("I was fucking knocked down!!!!!");
        // Plays the fall animation, turns off further knockdowns through canbeKnockdown, parks the
        // pawn in Prepare and stops it, then plays one of four fall sounds.
        anim.Play("OnFell");



        state = PawnState.Prepare;
        canbeKnockdown = false;
        StopMovement();

        AudioClip[] clips = {
        Resources.Load<AudioClip>("Audios/Body Fall 1"),
        Resources.Load<AudioClip>("Audios/Body Fall 2"),
        Resources.Load<AudioClip>("Audios/Body Fall 3"),
        Resources.Load<AudioClip>("Audios/Body Fall 9"),
        };
        SFXManager.Instance.PlaySFX_Random(clips);
    }

	public override void ShowRange()
	{
        if (visualRange != null)
        {
            // Draws the threat range, not the alert range, on the AlertRange child; nothing
            // happens without visualRange.
            visualRange.Find("AlertRange").GetComponent<CircleVisualRange>().DrawRange(threat_range);
        }
    }

    public override void HideRange()
    {
        if (visualRange != null)
        {
            visualRange.Find("AlertRange").GetComponent<CircleVisualRange>().ClearRange();
        }
    }

    IEnumerator IPetrol()
    {
        // Walks the waypoints back and forth: with three children the order is 0, 1, 2, 1, 0, 1
        // and so on.
        int index = 0;
        int increasement = 1;
        currentIndex = index;
        while (true)
        {
            LookAt(waypointGroup.transform.GetChild(index).transform.position);
            MoveTo(waypointGroup.transform.GetChild(index).transform.position);

            // Polls once per frame until within 0.1 units of the waypoint, then pauses 1 s before
            // heading to the next.
            while (Vector2.Distance(transform.position, waypointGroup.transform.GetChild(index).transform.position) > 0.1f)
            {
                yield return Time.deltaTime;
            }
            // Reverses direction when the next step would leave the valid index range.
            if (index + increasement >= waypointGroup.transform.childCount || index + increasement < 0)
            {
                increasement *= -1;
            }
            // Clamped so a single waypoint keeps index 0.
            index = Mathf.Clamp(index + increasement, 0, waypointGroup.transform.childCount - 1);
            currentIndex = index;
            yield return new WaitForSeconds(1f);
        }
    }
}
