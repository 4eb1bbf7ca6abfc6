/*
 * Runs one player-side pawn through its states: Idle, Alert and Threat watch or chase a loose
 * ball; BallController either dribbles to a point or picks a kick target; Charge counts down and
 * fires the animator's Shoot trigger. A ball is captured in OnTriggerStay2D, which hands it to
 * this pawn and switches to BallController. After the trigger, OnShootAnimStart may slow time and
 * zoom the camera, PassBall sends the ball and plays effects, and OnShootAnimEnd returns to Idle.
 * Every target search uses NearestFriendlyPawn with defaultSearchMode inside shoot_Range, so
 * aiming and kicking pick targets by the same rules. Body and sprite movement are eased separately
 * by curves and both drive the animator's speed factor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Com.LuisPedroFonseca.ProCamera2D;

public class Pawn_FriendlyBasic : Pawn
{

    // if this fighter gates the Ball, set this to true

    [SerializeField]
    public bool isPotentialBallController = false;

    // hold the potential source of the ball, for dribble use only.
    [SerializeField]
    public Pawn potentialSource = null;

    // hold the potential passee of the ball, for dribble use only.
    [SerializeField]
    public Pawn potentialPassee = null;

    // cache the previous source. Use only when UnttachObstacle is called.
    public Pawn lastPotentialSource;

    // cache the previous passee. Use only when UnttachObstacle is called.
    public Pawn lastPotentialPassee;

    public bool canSetDribblePos = false;

    /// <summary>
    /// When true and this pawn holds the ball, touching a hostile pawn whose canbeKnockdown is set
    /// calls its OnKnockDown, through both trigger and solid contacts.
    /// </summary>
    public bool canKnockdown = false;

    /// <summary>
    /// Checked at capture: it is cleared if potentialPassee is null. While it stays true,
    /// BallController dribbles to dribblePos instead of searching for a target.
    /// </summary>
    public bool canDribble = false;

    /// <summary>
    /// Taken from potentialPassee's position at the moment of capture, so later moves of that pawn
    /// do not change it. The dribble ends within 0.5 units of this point.
    /// </summary>
    public Vector2 dribblePos;

    public float dribbleRange;

    /// <summary>
    /// Adds deltaTime on each BallController frame while dribbling; nothing in this class reads it
    /// or resets it.
    /// </summary>
    [HideInInspector]
    public float dribbleTimer = 0f;

    /// <summary>
    /// Seconds spent in Charge before the kick. It is doubled when no pass target is found and the
    /// goal is shot instead.
    /// </summary>
    public float chargeDuration;
    
    [HideInInspector]
    public float chargeTimer = 0f;

    // Get the closest pawn

    public Pawn ClosestFriend
    {
        // Scans every object in StrategyController.Instance.pawns except this one. Because the
        // test is <=, a tie goes to the later pawn in the list. Pawns 100000 units away or more
        // are never chosen, and null comes back when there is no other pawn.
        get
        {
            float minDistance = 100000f;
            Pawn closestPawn = null;
            foreach (GameObject g in StrategyController.Instance.pawns)
            {
                Pawn_FriendlyBasic temp = g.GetComponent<Pawn_FriendlyBasic>();
                if (temp != this)
                {
                    float d = Vector2.Distance(temp.transform.position, transform.position);
                    if (d <= minDistance)
                    {
                        minDistance = d;
                        closestPawn = temp;
                    }
                }
            }
            return closestPawn;
        }
    }

    /// <summary>
    /// The mode used by every search in this class: target picking, the kick itself and the
    /// slow-motion check.
    /// </summary>
    [SerializeField]
    public PawnSearchMode defaultSearchMode;

    /// <summary>
    /// Radius of the target search. It is also how far the ball travels when shooting at the goal,
    /// 1.5x that distance for a gate pass, and the distance limit for slow motion and the strong
    /// camera shake.
    /// </summary>
    [SerializeField]
    public float shoot_Range;

    /// <summary>
    /// Sent as the animator's ShootStrength for non-gate targets; a gate target always gets 1.
    /// </summary>
    [SerializeField]
    [Range(0f, 1f)]
    public float shoot_Strength;

    [SerializeField]
    public float shoot_Speed;

    private Animator anim;

    [SerializeField]
    AudioClip onShootSFX;

    /// <summary>
    /// Starts at 0, so the first BallController frame searches at once; afterwards a search runs
    /// every 0.2 s at most.
    /// </summary>
    private float searchTimer = 0f;
    
    private GameObject spriteLayer;
    
    public GameObject disparea;

    private GameObject shadow;

    /// <summary>
    /// Speed factors from the last frame of body and sprite movement. They keep their last value
    /// once movement stops, and the larger of the two goes to the animator.
    /// </summary>
    private float animSpeedFactor;

    private float animSpeedFactor_SpriteMov;
    
    // started!
    protected override void Start()
    {
        // base.Start runs first, then components are cached. The "Sprite" and "Shadow" children
        // must exist, or the .gameObject access throws.
        base.Start();

        anim = GetComponentInChildren<Animator>();
        spriteLayer = transform.Find("Sprite").gameObject;
        shadow = transform.Find("Shadow").gameObject;

        // The Friendly flag is what NearestFriendlyPawn compares against to tell teammates from
        // enemy gates.
        flag = TeamFlag.Friendly;
        state = PawnState.Prepare;

    }

    // update
    protected override void Update()
    {
        base.Update();
        
        // Pushes this pawn's info to the UI every frame, whatever its state.
        UIController.Instance.UpdatePawnInfo(this);
    }

    protected override void MovementUpdater()
    {
        // While the animator's IsShooting bool is set, body movement, sprite movement and the
        // speed factor all freeze.
        if (!anim.GetBool("IsShooting"))
        {
            UpdateMovement();
            UpdateSpriteMovement();
            UpdateAnimMovementSpeedFactor();
        }
    }

    // Update for visualization
    public override void UpdateVisualization()
    {
    }

    /*********************

    Overridden Logic Methods

     *********************/

    protected override void Logic_Idle()
    // Event: When the ball has alerted this Pawn
    {
        base.Logic_Idle();

        // A zero alert_range turns alerting off. A pawn that has already acted stays Idle and
        // never alerts again.
        if (IsBallInAlertRange() && alert_range > 0 && !hasActed)
        {
            state = PawnState.Alert;
            return;
        }
        else
        {
            // If aiming moved the sprite away from the root and no sprite move is running, the
            // sprite is walked back to the root and faced toward it.
            if (spriteLayer.transform.localPosition != Vector3.zero && hasTarget_SpriteMov == false)
            {
                LookAt(transform.position);
                MoveSpriteTo(transform.position);
            }

        }
    }

    // Event: When the ball has threatened this Pawn
    protected override void Logic_Alert()
    {
        base.Logic_Alert();


        GameObject ball = GameObject.FindGameObjectWithTag("Ball");

        // The pawn turns only when the free ball is behind it: ball to the right while facing
        // left, or ball at or left of its x while facing right. A controlled ball is ignored.
        if (!(ball.GetComponent<Football>().isControlled))
        {
            if (this.isFacingLeft)
            {
                if (ball.transform.position.x > this.transform.position.x)
                {
                    LookAt(ball.transform.position);
                }
            }
            else
            {
                if (ball.transform.position.x <= this.transform.position.x)
                {
                    LookAt(ball.transform.position);
                }
            }
        }

        // As with Idle, a zero threat_range or hasActed keeps the pawn out of Threat.
        if (IsBallInThreatRange() && threat_range > 0 && !hasActed)
        {
            state = PawnState.Threat;
            return;
        }
    }

    protected override void Logic_Threat()
    {
        base.Logic_Threat();

        GameObject ball = GameObject.FindGameObjectWithTag("Ball");



        if (!(ball.GetComponent<Football>().isControlled))
        {
            if (this.isFacingLeft)
            {
                if (ball.transform.position.x > this.transform.position.x)
                {
                    LookAt(ball.transform.position);
                }
            }
            else
            {
                if (ball.transform.position.x <= this.transform.position.x)
                {
                    LookAt(ball.transform.position);
                }
            }
        }

        // Only a loose ball is chased. MoveTo is called every frame, so the destination keeps
        // following the ball.
        if (canChaseBall && !(ball.GetComponent<Football>().isControlled))
        {
            MoveTo(GameObject.FindGameObjectWithTag("Ball").transform.position);
        }

        // Threat gives up only past twice threat_range. For example, with threat_range 3 the pawn
        // stays in Threat until the ball is more than 6 units away.
        if (Vector2.Distance(transform.position, ball.transform.position) > threat_range * 2)
        {
            state = PawnState.Idle;

        }

    }

    protected override void Logic_BallController()
    {

        GameObject ball = GameObject.FindGameObjectWithTag("Ball");

        if (canDribble)
        {
            dribbleTimer += Time.deltaTime;

            if (isFacingLeft)
            {
                if (ball.transform.position.x > this.transform.position.x)
                {
                    LookAt(ball.transform.position);
                }
            }
            else
            {
                if (ball.transform.position.x <= this.transform.position.x)
                {
                    LookAt(ball.transform.position);
                }
            }

            // Each frame the pawn heads for dribblePos while the ball is marked dribbled and
            // protected.
            MoveTo(dribblePos);
            ball.GetComponent<Football>().OnDribbled();
            ball.GetComponent<Football>().isProtected = true;
            // Arrival is within 0.5 units. Releasing the ball and setting hasActed means searches
            // skip this pawn and it cannot capture again.
            if (Vector2.Distance(transform.position, dribblePos) < 0.5f)
            {
                canDribble = false;
                ball.GetComponent<Football>().isProtected = false;
                ball.GetComponent<Football>().OnReleaseControl();
                hasActed = true;
                state = PawnState.Idle;

                // go to the farway of dribble pos
                // Carry on past the dribble point along the line from it toward where the pawn now
                // stands, 1 to 2 units out.
                Vector2 direction = ((Vector2)transform.position - dribblePos).normalized;

                // Example: the pawn arrives at (0.3, 0) with dribblePos (0, 0), so direction is
                // (1, 0) and the new stop is somewhere from (1, 0) to (2, 0).
                Vector2 newStop = dribblePos + direction * UnityEngine.Random.Range(1f, 2f);

                LookAt(newStop);
                MoveTo(newStop);

                return;
            }




        }


        // Searching for pawn on the field.
        else
        {
            // This branch runs only when no dribble is active.
            searchTimer -= Time.deltaTime;

            if (searchTimer <= 0)
            {
                // Searches with defaultSearchMode, as PassBall and OnShootAnimStart do, so the
                // aimed target and the actual kick target agree.
                Pawn p = this.NearestFriendlyPawn(defaultSearchMode);


                if (p != null)
                {

                    // If the scanned result is pawn, prepare to send the ball to closest friendly pawn.

                    if (!p.hasActed)
                    {
                        // targetPawn is kept for later range checks in OnShootAnimStart and
                        // PassBall; the kick itself searches again.
                        targetPawn = p;
                        print(this.gameObject.name + " is going to pass the ball to " + targetPawn.name);

                        // Moves the sprite 0.5 units behind the ball, on the side away from the
                        // target. Example: ball (0, 0), target (4, 0) gives a sprite position of
                        // (-0.5, 0), and then the pawn faces that point.
                        MoveSpriteTo((Vector2)ball.transform.position - ((Vector2)(targetPawn.transform.position - ball.transform.position)).normalized * 0.5f);
                        LookAt(targetPos_SpriteMov);

                        if (targetPawn.isGate)
                        {
                            anim.SetFloat("ShootStrength", 1f);
                        }
                        else
                        {
                            anim.SetFloat("ShootStrength", shoot_Strength);
                        }

                        // Charge starts here. The Shoot trigger fires in Logic_Charge once
                        // chargeTimer runs out.
                        chargeTimer = chargeDuration;
                        this.state = PawnState.Charge;
                    }

                }

                else
                {

                    // Fallback when the search finds nothing: the "Goal" tagged object's Pawn
                    // becomes the target, and the charge lasts twice as long.
                    GameObject g = GameObject.FindGameObjectWithTag("Goal");
                    targetPawn = g.GetComponent<Pawn>();
                    Debug.Log(this.gameObject.name + " is going to shoot the goal because it finds no available pawn to pass.");

                    MoveSpriteTo((Vector2)ball.transform.position - ((Vector2)(g.transform.position - ball.transform.position)).normalized * 0.5f);
                    LookAt(targetPos_SpriteMov);
                    chargeTimer = chargeDuration * 2;
                    this.state = PawnState.Charge;

                }
                // After the state changes this reset has no effect, but it still limits searches
                // while the pawn remains the ball controller.
                searchTimer = 0.2f;
            }
        }
    }

    protected override void Logic_Charge()
    {
        base.Logic_Charge();

        // Because of timeScale, slow motion from OnShootAnimStart also stretches this countdown.
        chargeTimer -= Time.deltaTime;

        // hasActed makes the trigger fire only once. The state stays Charge until OnShootAnimEnd
        // sets Idle.
        if (chargeTimer <= 0 && !hasActed)
        {
            LookAt(GameObject.FindGameObjectWithTag("Ball").transform.position);
            anim.SetTrigger("Shoot");
            hasActed = true;
        }
    }
    /*********************

    Action Methods

    *********************/

    // Pass the ball directly to the nearest pawn
    public override void PassBall()
    {
        // The ball is looked up by tag on each call. The hit effect prefab is loaded before the
        // ownership check, even when the method returns early.
        GameObject ball = GameObject.FindGameObjectWithTag("Ball");
        GameObject hitEffectPrefab = Resources.Load<GameObject>("Particles/HitEffect");
        // Check that the Ball is still captured by this Pawn.
        if (ball.GetComponent<Football>().ballController != this)
        {
            // The Ball is not captured by this Pawn any more.
            return;
        }

        // Package the kinetic information of the Ball for passing.
        Vector2 direction;
        // The target is searched again at kick time rather than read from targetPawn, so it
        // follows the pawns' current positions.
        Pawn pawn = NearestFriendlyPawn(defaultSearchMode);
        float angle;

        // If the result of the search is a pawn, send the ball there directly.
        if (pawn != null)
        {
            Vector2 basePos = NearestFriendlyPawn(defaultSearchMode).transform.position;

            // If the shooting target is a gate.
            Football football = ball.GetComponent<Football>();
            if (pawn.isGate)
            {

                Vector3 diff = pawn.transform.position - ball.transform.position;
                // For a gate, the ball is aimed 1.5 × shoot_Range from the ball toward the gate,
                // which sends it past the gate. Example: shoot_Range 4 and a gate 3 units to the
                // right give a point 6 units to the right of the ball.
                basePos = shoot_Range * 1.5f * (diff.normalized) + ball.transform.position;
            }

            // The destination is set before control is released.
            football.MoveTo(basePos);
            football.OnReleaseControl();

            // Create kinetic information.
            direction = (basePos - (Vector2)this.transform.position).normalized;


            // Check the target type to decide what animation to run
            if (pawn.isGate)
            {
                // Plays the hit clip on animator layer 2 from its start.
                football.GetComponentInChildren<Animator>().Play("OnHit_L", 2, 0f);
                Instantiate(Resources.Load<GameObject>("Particles/BallBurstTrail"), ball.transform).GetComponent<ParticleSystem>().Play();

                SFXManager.Instance.PlaySFX(this.onShootSFX);
                SFXManager.Instance.PlaySFX(Resources.Load<AudioClip>("Audios/Arrow Flying Past 7"));
            }
            else
            {
                football.GetComponentInChildren<Animator>().Play("OnHit_S", 2, 0f);

                AudioClip[] audios ={ Resources.Load<AudioClip>("Audios/Punch 6"),
                    Resources.Load<AudioClip>("Audios/Punch 7"),
                    Resources.Load<AudioClip>("Audios/Punch 8"),
                    Resources.Load<AudioClip>("Audios/Punch 13"),
                    Resources.Load<AudioClip>("Audios/Punch 14"),
                    Resources.Load<AudioClip>("Audios/Punch 15"), };
                SFXManager.Instance.PlaySFX_Random(audios);
            }

            // Resolve remainign abilities.
            foreach (Ability ability in (GetComponents<Ability>()))
            {
                // Abilities get the unit direction from this pawn, not from the ball, to the
                // destination, plus shoot_Range.
                ability.Resolve((basePos - (Vector2)transform.position).normalized, shoot_Range);
            }
        }

        // If the result is a Goal, send the Ball there directly anyway.
        else
        {
            GameObject goal = GameObject.FindGameObjectWithTag("Goal");
            Vector3 diff = goal.transform.position - ball.transform.position;
            // With no target in range, the ball travels shoot_Range from its position toward the
            // goal.
            Vector2 dest = shoot_Range * (diff.normalized) + ball.transform.position;
            Football football = ball.GetComponent<Football>();


            football.MoveTo(dest);
            football.OnReleaseControl();

            // Create kinetic information.

            direction = (dest - (Vector2)this.transform.position).normalized;

            Instantiate<GameObject>(Resources.Load<GameObject>("Particles/BallBurstTrail"), ball.transform).GetComponent<ParticleSystem>().Play();

            // Resolve remainign abilities.
            foreach (Ability ability in (GetComponents<Ability>()))
            {
                ability.Resolve(direction, shoot_Range);
            }
        }

        // Angle in degrees about the Z axis, used to rotate the hit effect along the kick
        // direction.
        angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

        //trigger hit camera
        if (pawn != null && pawn.isGate && Vector2.Distance(targetPawn.transform.position, this.transform.position) <= shoot_Range)
        {
            // The stronger shake applies only to a gate target, with the distance measured to
            // targetPawn as chosen in Logic_BallController.
            Camera.main.gameObject.GetComponent<ProCamera2DShake>().Shake("ShakePlus");
        }
        else
        {
            Camera.main.gameObject.GetComponent<ProCamera2DShake>().Shake("PlayerHit");
        }
        Instantiate(hitEffectPrefab, ball.transform.position, Quaternion.AngleAxis(angle, Vector3.forward));
    }

    public void OnShootAnimStart() {

        // Uses the same search and range test as PassBall, so slow motion matches the strong
        // camera shake.
        Pawn p = this.NearestFriendlyPawn(defaultSearchMode);

        if (p != null)
        {
            if (p.isGate && Vector2.Distance(targetPawn.transform.position, this.transform.position) <= shoot_Range)
            {
                GameObject ball = GameObject.FindGameObjectWithTag("Ball");
                GameObject cam = GameObject.FindGameObjectWithTag("MainCamera");

                // Zooms in and adds the ball as a camera target, so the camera follows the gate
                // shot.
                cam.GetComponent<CameraController>().ZoomIn(0.1f);

                cam.GetComponent<ProCamera2D>().AddCameraTarget(ball.transform, 1f, 1f, 0f);
                
                // timeScale is global: at 0.1, every deltaTime-based timer and move in this class
                // runs ten times slower.
                Time.timeScale = 0.1f;                
            }
        }

    }

    public void OnShootAnimEnd()
    {
        // hasActed stays true, so an Idle pawn does not alert or capture again.
        this.state = PawnState.Idle;
    }

    // Turn the sprite to the designated direction.
    public override void LookAt(Vector2 pos)
    {
        // Compares against the sprite layer's world x, not the root's, because the sprite may be
        // offset while aiming. Flipping is done by negating the sprite's x scale, and an equal x
        // counts as facing left.
        if (pos.x > spriteLayer.transform.position.x)
        {
            spriteLayer.transform.localScale = new Vector3(1, 1, 1);
            this.isFacingLeft = false;
        }

        else
        {
            spriteLayer.transform.localScale = new Vector3(-1, 1, 1);
            this.isFacingLeft = true;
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
        anim.SetBool("IsMoving", false);
    }

    public override void StartSpriteMovement()
    {
        base.StartSpriteMovement();
        anim.SetBool("IsMoving", true);
    }

    public override void StopSpriteMovement()
    {
        base.StopSpriteMovement();
        anim.SetBool("IsMoving", false);

        // Once the aiming sprite move ends during Charge, the pawn faces the ball before kicking.
        if (state == PawnState.Charge)
        {
            LookAt(GameObject.FindGameObjectWithTag("Ball").transform.position);
        }
    }

    // Self function. Return a Pawn object that is closest to this fighter
    public override Pawn NearestFriendlyPawn(PawnSearchMode mode)
    {
        // Colliders are gathered in a circle of radius shoot_Range. A pawn with several colliders
        // can be added more than once, which does not change the min or max result.
        Collider2D[] overlapped = Physics2D.OverlapCircleAll(transform.position, shoot_Range);
        List<Collider2D> matches = new List<Collider2D>();

        foreach (Collider2D c in overlapped)
        {
            switch (mode)
            {
                // These three modes share one filter: an unacted friendly non-gate whose center
                // lies within shoot_Range, or an unacted enemy gate. A gate needs only a collider
                // touching the circle.
                case PawnSearchMode.NearestMixed:

                case PawnSearchMode.GateFirst:

                case PawnSearchMode.PawnFirst:
                    if (c.gameObject.GetComponent<Pawn>())
                    {
                        Pawn p = c.gameObject.GetComponent<Pawn>();
                        if (p != this &&
                       p.hasActed == false && (p.flag == this.flag && Vector2.Distance(transform.position, c.gameObject.transform.position) <= shoot_Range && p.isGate == false ||
                       p.isGate == true && p.flag != this.flag))
                            matches.Add(c);
                    }
                    break;

                // Only friendly non-gates within range are kept.
                case PawnSearchMode.PawnOnly:
                    if (c.gameObject.GetComponent<Pawn>())
                    {
                        Pawn p = c.gameObject.GetComponent<Pawn>();
                        if (p != this &&
                       p.hasActed == false && p.flag == this.flag && Vector2.Distance(transform.position, c.gameObject.transform.position) <= shoot_Range && p.isGate == false)
                            matches.Add(c);
                    }
                    break;

                // Only unacted enemy gates are kept.
                case PawnSearchMode.GateOnly:
                    if (c.gameObject.GetComponent<Pawn>())
                    {
                        Pawn p = c.gameObject.GetComponent<Pawn>();

                        if (p != this &&
                        p.hasActed == false && (p.isGate == true && p.flag != this.flag))
                            matches.Add(c);
                    }

                    break;
            }
        }

        // Exceptional cases or the search has failed
        if (matches.Count == 0)
        {
            return null;
        }
        // A single match is returned as is in every mode, so PawnFirst can return a gate here.
        if (matches.Count == 1)
        {
            return matches[0].gameObject.GetComponent<Pawn>();
        }


        // matches[0] seeds the search, and strict comparisons keep the earlier match on a tie.
        Collider2D target = matches[0];
        float currentShortest = Vector2.Distance(target.transform.position, this.transform.position);

        // Major search
        switch (mode)
        {
            // GateFirst returns the first enemy gate in overlap order before looking at distance.
            case PawnSearchMode.GateFirst:
                // If there is a enemy Gate present, select the transform of enemy gate
                foreach (Collider2D c in matches)
                {
                    Pawn p = c.gameObject.GetComponent<Pawn>();
                    if (p.isGate && p.flag != this.flag)
                    {
                        return p;
                    }
                }


                // Choose the closest matched Pawn
                for (int i = 0; i < matches.Count; i++)
                {
                    float dis = Vector2.Distance(this.transform.position, matches[i].transform.position);
                    if (dis < currentShortest)
                    {
                        target = matches[i];
                        currentShortest = dis;
                    }
                }

                return target.gameObject.GetComponent<Pawn>();

            // If matches[0] is a gate, it stays the seed, but any non-gate replaces it, so it is
            // returned only when no non-gate matches.
            case PawnSearchMode.PawnFirst:
                // If a gate is presented, skip it.
                for (int i = 0; i < matches.Count; i++)
                {



                    if (matches[i].gameObject.GetComponent<Pawn>().isGate == false)
                    {
                        float dis = Vector2.Distance(this.transform.position, matches[i].transform.position);
                        // Example: matches hold a gate at distance 1 and a pawn at distance 3. The
                        // pawn replaces the gate because the current target is a gate, even though
                        // the pawn is farther away.
                        if (dis < currentShortest || target.gameObject.GetComponent<Pawn>().isGate)
                        {
                            target = matches[i];
                            currentShortest = dis;
                        }
                    }
                }

                return target.gameObject.GetComponent<Pawn>();

            // Gates and pawns compete on distance alone.
            case PawnSearchMode.NearestMixed:
                for (int i = 0; i < matches.Count; i++)
                {

                    // Choose the closest matched Pawn
                    float dis = Vector2.Distance(this.transform.position, matches[i].transform.position);
                    if (dis < currentShortest)
                    {
                        target = matches[i];
                        currentShortest = dis;
                    }
                }
                return target.gameObject.GetComponent<Pawn>();


            // PawnOnly and GateOnly end up here; their filters already limit which kinds can
            // match.
            default:
                // Choose the closest matched Pawn
                for (int i = 0; i < matches.Count; i++)
                {
                    float dis = Vector2.Distance(this.transform.position, matches[i].transform.position);
                    if (dis < currentShortest)
                    {
                        target = matches[i];
                        currentShortest = dis;
                    }
                }

                return target.gameObject.GetComponent<Pawn>();
        }
    }

    public override Pawn FurtherestFriendlyPawn(PawnSearchMode mode)
    {
        // Uses the same filter as NearestFriendlyPawn, but keeps the largest distance instead of
        // the smallest.
        Collider2D[] overlapped = Physics2D.OverlapCircleAll(transform.position, shoot_Range);
        List<Collider2D> matches = new List<Collider2D>();

        foreach (Collider2D c in overlapped)
        {
            switch (mode)
            {
                case PawnSearchMode.NearestMixed:

                case PawnSearchMode.GateFirst:

                case PawnSearchMode.PawnFirst:
                    if (c.gameObject.GetComponent<Pawn>())
                    {
                        Pawn p = c.gameObject.GetComponent<Pawn>();
                        if (p != this &&
                       p.hasActed == false && (p.flag == this.flag && Vector2.Distance(transform.position, c.gameObject.transform.position) <= shoot_Range && p.isGate == false ||
                       p.isGate == true && p.flag != this.flag))
                            matches.Add(c);
                    }
                    break;

                case PawnSearchMode.PawnOnly:
                    if (c.gameObject.GetComponent<Pawn>())
                    {
                        Pawn p = c.gameObject.GetComponent<Pawn>();
                        if (p != this &&
                       p.hasActed == false && p.flag == this.flag && Vector2.Distance(transform.position, c.gameObject.transform.position) <= shoot_Range && p.isGate == false)
                            matches.Add(c);
                    }
                    break;

                case PawnSearchMode.GateOnly:
                    if (c.gameObject.GetComponent<Pawn>())
                    {
                        Pawn p = c.gameObject.GetComponent<Pawn>();

                        if (p != this &&
                        p.hasActed == false && (p.isGate == true && p.flag != this.flag))
                            matches.Add(c);
                    }

                    break;
            }
        }

        // Exceptional cases or the search has failed
        if (matches.Count == 0)
        {
            return null;
        }
        if (matches.Count == 1)
        {
            return matches[0].gameObject.GetComponent<Pawn>();
        }


        Collider2D target = matches[0];
        float currentFurthest = Vector2.Distance(target.transform.position, this.transform.position);

        // Major search
        switch (mode)
        {
            // Even when looking for the farthest match, an enemy gate found in the list is
            // returned first.
            case PawnSearchMode.GateFirst:
                // If there is a enemy Gate present, select the transform of enemy gate
                foreach (Collider2D c in matches)
                {
                    Pawn p = c.gameObject.GetComponent<Pawn>();
                    if (p.isGate && p.flag != this.flag)
                    {
                        return p;
                    }
                }


                // Choose the furthest matched Pawn
                for (int i = 0; i < matches.Count; i++)
                {
                    float dis = Vector2.Distance(this.transform.position, matches[i].transform.position);
                    if (dis > currentFurthest)
                    {
                        target = matches[i];
                        currentFurthest = dis;
                    }
                }

                return target.gameObject.GetComponent<Pawn>();

            case PawnSearchMode.PawnFirst:
                // If a gate is presented, skip it.
                for (int i = 0; i < matches.Count; i++)
                {



                    // As above, a gate at matches[0] wins as the seed only when no non-gate matches.
                    if (matches[i].gameObject.GetComponent<Pawn>().isGate == false)
                    {
                        float dis = Vector2.Distance(this.transform.position, matches[i].transform.position);
                        // A gate seed is replaced by the first non-gate, then by any farther
                        // non-gate.
                        if (dis > currentFurthest || target.gameObject.GetComponent<Pawn>().isGate)
                        {
                            target = matches[i];
                            currentFurthest = dis;
                        }
                    }
                }

                return target.gameObject.GetComponent<Pawn>();

            case PawnSearchMode.NearestMixed:
                for (int i = 0; i < matches.Count; i++)
                {

                    // Choose the furthest matched Pawn
                    float dis = Vector2.Distance(this.transform.position, matches[i].transform.position);
                    // Here NearestMixed chooses the farthest match of any kind.
                    if (dis > currentFurthest)
                    {
                        target = matches[i];
                        currentFurthest = dis;
                    }
                }

                return target.gameObject.GetComponent<Pawn>();


            default:
                // Choose the furthest matched Pawn
                for (int i = 0; i < matches.Count; i++)
                {
                    float dis = Vector2.Distance(this.transform.position, matches[i].transform.position);
                    if (dis > currentFurthest)
                    {
                        target = matches[i];
                        currentFurthest = dis;
                    }
                }

                return target.gameObject.GetComponent<Pawn>();
        }

    }

    protected override void UpdateMovement()
    {
        // A zero distanceToTarget skips movement, which also keeps the division below from
        // failing. Progress is (total − remaining) / total: for a total of 4 and 1 remaining, the
        // curve is evaluated at 0.75 and its value scales the speed.
        if (distanceToTarget > 0 && (hasTarget == true))
        {

            float dist = Vector2.Distance(transform.position, targetPos);

            float val = curves.curve_PawnMovement.Evaluate((distanceToTarget - dist) / distanceToTarget);
            
            // The animation factor depends only on the total trip length, clamped to the range 0.1
            // to 2.
            animSpeedFactor = curves.curve_PawnAnimSpeedFactor.Evaluate(Mathf.Clamp(distanceToTarget, 0.1f, 2f));

            transform.position = Vector2.MoveTowards(transform.position, targetPos, speed * Time.deltaTime * val);
            

            // Stop movement manually when very close to destination
            if (dist < 0.01f)
            {
                // Within 0.01 units the position snaps onto the target and movement stops, so
                // easing cannot leave a tiny remainder.
                transform.position = targetPos;
                
                StopMovement();


            }
        }

    }

    protected override void UpdateSpriteMovement()
    {
        if (distanceToTarget_SpriteMov > 0 && (hasTarget_SpriteMov == true))
        {
            // The sprite child is looked up by name each time instead of through the cached
            // spriteLayer.
            float dist = Vector2.Distance(transform.Find("Sprite").position, targetPos_SpriteMov);

            // Clamping keeps progress at zero or above when the sprite starts farther away than
            // the recorded distance.
            dist = Mathf.Clamp(dist, 0, distanceToTarget_SpriteMov);

            float val = curves.curve_PawnMovement.Evaluate((distanceToTarget_SpriteMov - dist) / distanceToTarget_SpriteMov);
            animSpeedFactor_SpriteMov = curves.curve_PawnAnimSpeedFactor.Evaluate(Mathf.Clamp(distanceToTarget_SpriteMov, 0.1f, 2f));

            transform.Find("Sprite").position = Vector2.MoveTowards(transform.Find("Sprite").position, targetPos_SpriteMov, speed * Time.deltaTime * val);
            // The shadow is placed at the sprite's position so it follows the sprite while it
            // moves.
            transform.Find("Shadow").position = transform.Find("Sprite").position;

            // Stop movement manually when very close to destination
            if (dist < 0.01f)
            {
                transform.Find("Sprite").position = targetPos_SpriteMov;
                StopSpriteMovement();
            }
        }
    }

    protected void UpdateAnimMovementSpeedFactor(){
        
        // The animator gets the larger of the body and sprite factors, so either kind of move
        // drives the walk speed.
        float val = animSpeedFactor;

        if (animSpeedFactor_SpriteMov > animSpeedFactor)
        {
            val = animSpeedFactor_SpriteMov;            
        }
        
        anim.SetFloat("SpeedFactor", val);

    }

    /*********************

    Collision Event Methods

    *********************/
    private void OnTriggerStay2D(Collider2D collision)
    {
        // A capture can happen only in Idle, Alert or Threat. Prepare and Charge do nothing here.
        switch (state)
        {
            case PawnState.Idle:
            case PawnState.Alert:
            case PawnState.Threat:

                // When a Fighter Pawn collides with Ball, it becomes a potential controller.
                if (hasActed == false && collision.gameObject.tag == "Ball")
                {

                    Football bc = collision.gameObject.GetComponent<Football>();

                    // A phantom ball is never captured.
                    if (bc.isPhantom)
                    {
                        return;
                    }
                    // Only a ball with no controller is taken. It is stopped first, then
                    // OnCaptured registers this pawn before the state changes.
                    if (bc.ballController == null)
                    {
                        collision.gameObject.GetComponent<Football>().StopMovement();

                        bc.OnCaptured(this);
                        this.state = PawnState.BallController;

                        Instantiate(Resources.Load<GameObject>("Particles/OnCaptureEffect"), bc.transform.position, Quaternion.identity);

                        AudioClip[] audios ={
                                Resources.Load<AudioClip>("Audios/Simple Punch 18"),
                                Resources.Load<AudioClip>("Audios/Simple Punch 19"),
                                Resources.Load<AudioClip>("Audios/Simple Punch 20")
                            };

                        SFXManager.Instance.PlaySFX_Random(audios);

                        // The dribble choice is made at capture time. Without a passee the dribble
                        // is cancelled, and the break leaves the switch with the pawn already in
                        // BallController, so a search runs next.
                        if (canDribble)
                        {
                            // if cannot figure a good dribble pos, don't dribble
                            if (potentialPassee == null)
                            {
                                canDribble = false;
                                break;
                            }

                            dribblePos = potentialPassee.transform.position;
                        }
                    }
                }

                break;

            // Knockdown needs this pawn to hold the ball, canKnockdown to be set, and the hostile
            // pawn's canbeKnockdown to be true.
            case PawnState.BallController:
                // When a Fighter Pawn is ball controller, it knock back opponent to obtain position.
                if (canKnockdown)
                    if (collision.gameObject.GetComponent<Pawn_HostileBasic>())
                        if (collision.gameObject.GetComponent<Pawn_HostileBasic>().canbeKnockdown == true)
                            collision.gameObject.GetComponent<Pawn_HostileBasic>().OnKnockDown();
                break;

            case PawnState.Activated:
                break;
        }
    }

    /// <summary>
    /// Applies the same knockdown rule to solid contacts as the trigger version, and only in
    /// BallController.
    /// </summary>
    private void OnCollisionStay2D(Collision2D collision)
    {
        print("!!!!heererasd");

        switch (state)
        {
            case PawnState.BallController:
                // When a Fighter Pawn is ball controller, it knock back opponent to obtain position.
                if (canKnockdown)
                    if (collision.gameObject.GetComponent<Pawn_HostileBasic>())
                        if (collision.gameObject.GetComponent<Pawn_HostileBasic>().canbeKnockdown == true)
                        {
                            collision.gameObject.GetComponent<Pawn_HostileBasic>().OnKnockDown();
                        }
                break;
        }
    }

    // Debugging method to show visual feedback of current range field
    public override void ShowRange()
    {

        // Draws shoot_Range, and draws threat_range on the child named "AlertRange".
        visualRange.Find("ShootRange").GetComponent<CircleVisualRange>().DrawRange(this.shoot_Range);

        visualRange.Find("AlertRange").GetComponent<CircleVisualRange>().DrawRange(this.threat_range);
    }
    public override void HideRange()
    {

        // Clears both circles drawn by ShowRange.
        visualRange.Find("ShootRange").GetComponent<CircleVisualRange>().ClearRange();
        visualRange.Find("AlertRange").GetComponent<CircleVisualRange>().ClearRange();
    }
}
