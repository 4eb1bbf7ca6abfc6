/*
 * Base behaviour for the pieces on the pitch. Each frame, Update runs the Logic_ hook matching
 * state, then advances two independent eased movements: the whole transform toward targetPos and
 * the child Sprite toward targetPos_SpriteMov. It then calls UpdateVisualization, and subclasses
 * fill in the empty virtual hooks. Both movements scale their speed by a curve from the Curves
 * component found in Start. Range checks and the two pawn searches use Physics2D circle overlaps
 * around the pawn, filtering candidates by team, gate and hasActed before ranking them by
 * distance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/* Basic Pawn Class, serves as base class to other pawn class.
*/
public class Pawn : MonoBehaviour
{
    // alliance
    public enum TeamFlag
    {
        Friendly,
        Hostile
    }
    public enum PawnState
    {
        Idle,
        Activated,   // it means the pawn is act before, will enter idle state on next stop
        BallController,
        Alert,
        Threat,
        Charge,
        Move,
        /// <summary>
        /// Update has no case for Prepare, so a pawn in this state runs no logic hook but still
        /// moves and updates its visuals.
        /// </summary>
        Prepare
    }

    public Pawn.TeamFlag flag;
    public Pawn.PawnState state;
    /// <summary>
    /// Set by LoseControl; pawns with hasActed true are never returned by NearestFriendlyPawn or
    /// FurtherestFriendlyPawn.
    /// </summary>
    public bool hasActed;
    /// <summary>
    /// A gate is a search candidate only when its flag differs from the searching pawn's, and only
    /// in the GateOnly, GateFirst, PawnFirst and NearestMixed modes.
    /// </summary>
    public bool isGate;
    public bool isFacingLeft;
    public bool canChaseBall;

    protected Vector2 originPos;
    /// <summary>
    /// World units per second for UpdateMovement before the curve multiplier is applied.
    /// </summary>
    public float speed;
    public float height; // Used in pawn to pawn action, pass & shoot
    public Vector2 direction;   // Current faced direction of a pawn

    /*
     Variable to control if AI found ball within range.
     */
    public float alert_range;
    /// <summary>
    /// Also the radius of both friendly-pawn searches, not only the ball check.
    /// </summary>
    public float threat_range;

    [HideInInspector] public bool hasTarget;
    [HideInInspector] public Vector2 targetPos;
    /// <summary>
    /// Distance from the pawn to targetPos at the moment MoveTo was called; it is the denominator
    /// of the progress fraction fed to the easing curve.
    /// </summary>
    protected float distanceToTarget;
    protected Curves curves;


    // sprite movemnetation, used by MoveSpriteTo()
    [HideInInspector] public bool hasTarget_SpriteMov;
    [HideInInspector] public Vector2 targetPos_SpriteMov;
    /// <summary>
    /// Starting distance of the Sprite child for MoveSpriteTo, used the same way as
    /// distanceToTarget.
    /// </summary>
    protected float distanceToTarget_SpriteMov;

    protected virtual void Start()
    {
        // Requires an object named Game Manager with a Curves component in its children; both
        // movement updates evaluate its curve_PawnMovement.
        curves = GameObject.Find("Game Manager").GetComponentInChildren<Curves>();
        originPos = transform.position;
    }

    [HideInInspector] public Transform infoView;
    [HideInInspector] public Pawn targetPawn;
    public Transform visualRange;

    /// <summary>
    /// Per-frame order is logic, then movement, then visualization, so a hook that calls MoveTo
    /// sees the pawn start moving in the same frame.
    /// </summary>
    protected virtual void Update()
    {
        // Logic update
        switch (state)
        {
            case PawnState.Idle:
                Logic_Idle();
                break;
            case PawnState.Activated:
                Logic_ActivatedPawn();
                break;
            case PawnState.BallController:
                Logic_BallController();
                break;
            case PawnState.Alert:
                Logic_Alert();
                break;
            case PawnState.Threat:
                Logic_Threat();
                break;
            case PawnState.Charge:
                Logic_Charge();
                break;
            case PawnState.Move:
                Logic_Move();
                break;
        }

        // Movement update
        MovementUpdater();

        // Visualization update
        UpdateVisualization();
    }

    // Combine normal movement update with sprite movement update
    protected virtual void MovementUpdater()
    {
        // Both movements run every frame, so the pawn can travel while its sprite moves separately
        // toward its own target.
        UpdateMovement();
        UpdateSpriteMovement();
    }

    public virtual void UpdateVisualization()
    {

    }

    /// <summary>
    /// Only raises the flag; without MoveTo setting distanceToTarget, UpdateMovement does nothing.
    /// </summary>
    public virtual void StartMovement()
    {
        hasTarget = true;
    }

    protected virtual void UpdateMovement()
    {
        // Requiring distanceToTarget > 0 also keeps the progress division below from dividing by
        // zero.
        if (distanceToTarget > 0f && hasTarget)
        {
            float RemainingDist = Vector2.Distance(transform.position, targetPos);
            // Progress runs from 0 at the start to 1 on arrival and picks the speed multiplier;
            // for example, a 4-unit move with 1 unit left gives (4 - 1) / 4 = 0.75.
            float movementFactor = curves.curve_PawnMovement.Evaluate((distanceToTarget - RemainingDist) / distanceToTarget);

            transform.position = Vector2.MoveTowards(transform.position, targetPos, speed * Time.deltaTime * movementFactor);

            // Within 0.01 units, the pawn snaps exactly onto targetPos and the virtual
            // StopMovement runs, so subclasses can react to arrival there.
            if (RemainingDist < 0.01f)
            {
                transform.position = targetPos;
                StopMovement();
            }
        }
    }

    /// <summary>
    /// Clears the flag and logs the stop; the position is left where it is, so a call mid-move
    /// halts the pawn in place.
    /// </summary>
    public virtual void StopMovement()
    {
        hasTarget = false;
        print(gameObject.name + "'s movement is stopped.");
    }

    /// <summary>
    /// Records the starting distance the easing needs; a request to the current position leaves
    /// hasTarget unchanged.
    /// </summary>
    public virtual void MoveTo(Vector2 pos)
    {
        targetPos = pos;
        distanceToTarget = Vector2.Distance(transform.position, targetPos);
        if (distanceToTarget > 0f)
        {
            StartMovement();
        }
    }

    /// <summary>
    /// Like StartMovement, this only raises the flag; MoveSpriteTo must set the starting distance
    /// first.
    /// </summary>
    public virtual void StartSpriteMovement()
    {
        hasTarget_SpriteMov = true;
    }

    protected virtual void UpdateSpriteMovement()
    {
        if (distanceToTarget_SpriteMov > 0f && hasTarget_SpriteMov)
        {
            // Children named Sprite and Shadow are looked up by name on each call, so the pawn
            // prefab must contain both.
            float RemainingDist = Vector2.Distance(transform.Find("Sprite").position, targetPos_SpriteMov);
            // Clamped so that a sprite farther away than its starting distance still gives a
            // progress fraction of at least 0 rather than a negative value.
            RemainingDist = Mathf.Clamp(RemainingDist, 0, distanceToTarget_SpriteMov);

            float movementFactor = curves.curve_PawnMovement.Evaluate((distanceToTarget_SpriteMov - RemainingDist) / distanceToTarget_SpriteMov);

            // The base speed is a fixed 1 unit per second times the curve, independent of the
            // speed field.
            transform.Find("Sprite").position = Vector2.MoveTowards(transform.Find("Sprite").position, targetPos_SpriteMov, 1f * Time.deltaTime * movementFactor);
            transform.Find("Shadow").position = transform.Find("Sprite").position;

            if (RemainingDist < 0.01f)
            {
                transform.Find("Sprite").position = targetPos_SpriteMov;
                StopSpriteMovement();
            }
        }
    }

    public virtual void StopSpriteMovement()
    {
        hasTarget_SpriteMov = false;
    }

    /// <summary>
    /// Moves only the Sprite child, with Shadow following it, and leaves the pawn's own transform
    /// and targetPos untouched.
    /// </summary>
    public virtual void MoveSpriteTo(Vector2 pos)
    {
        targetPos_SpriteMov = pos;
        distanceToTarget_SpriteMov = Vector2.Distance(transform.Find("Sprite").position, targetPos_SpriteMov);
        if (distanceToTarget_SpriteMov > 0f)
        {
            StartSpriteMovement();
        }
    }

    protected virtual void Logic_Idle()
    {

    }

    protected virtual void Logic_ActivatedPawn()
    {

    }

    protected virtual void Logic_BallController()
    {

    }

    protected virtual void Logic_Alert()
    {

    }

    protected virtual void Logic_Threat()
    {

    }

    protected virtual void Logic_Charge()
    {

    }

    protected virtual void Logic_Move()
    {

    }

    public virtual void PassBall()
    {

    }

    public virtual void LookAt(Vector2 pos)
    {

    }

    /// <summary>
    /// Marks the pawn as having acted and returns it to Idle, which excludes it from later
    /// friendly-pawn searches.
    /// </summary>
    public virtual void LoseControl()
    {
        hasActed = true;
        state = PawnState.Idle;
    }

    /// <summary>
    /// True when any collider within radius r is on an object with a Football component;
    /// IsBallInAlertRange and IsBallInThreatRange repeat this check with alert_range and
    /// threat_range.
    /// </summary>
    protected bool IsBallInRange(float r)
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, r);

        foreach (Collider2D item in colliders)
        {
            if (item.gameObject.GetComponent<Football>() && Vector2.Distance(this.transform.position, item.gameObject.transform.position) <= r)
            {
                return true;
            }
        }
        return false;
    }

    protected bool IsBallInAlertRange()
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, alert_range);

        foreach (Collider2D item in colliders)
        {
            if (item.gameObject.GetComponent<Football>() && Vector2.Distance(this.transform.position, item.gameObject.transform.position) <= alert_range)
            {
                return true;
            }
        }
        return false;
    }

    protected bool IsBallInThreatRange()
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, threat_range);

        foreach (Collider2D item in colliders)
        {
            if (item.gameObject.GetComponent<Football>() && Vector2.Distance(this.transform.position, item.gameObject.transform.position) <= threat_range)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Starts from one object tagged Ball and replaces it with any ball at equal or smaller
    /// distance, so on a tie the later ball in the returned array wins.
    /// </summary>
    protected GameObject ClosestBall()
    {
        GameObject target = GameObject.FindGameObjectWithTag("Ball");

        foreach (GameObject ball in GameObject.FindGameObjectsWithTag("Ball"))
        {
            if (Vector2.Distance(ball.transform.position, transform.position) <= Vector2.Distance(target.transform.position, transform.position))
            {
                target = ball;
            }
        }
        return target;
    }

    // Find nearest friendly pawn with a specific condition
    public enum PawnSearchMode
    {
        /// <summary>
        /// NearestMixed ranks every candidate by distance; PawnOnly keeps same-team non-gates;
        /// GateOnly keeps opposing gates; GateFirst prefers an opposing gate; PawnFirst prefers
        /// non-gates.
        /// </summary>
        NearestMixed,
        PawnOnly,
        GateOnly,
        GateFirst,
        PawnFirst
    }
    /// <summary>
    /// Collects candidates inside threat_range according to mode, returns null when there are none
    /// and the only one when there is a single candidate, and otherwise ranks them by closeness.
    /// PawnOnly and GateOnly use the nearest-distance ranking.
    /// </summary>
    public virtual Pawn NearestFriendlyPawn(PawnSearchMode mode)
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, threat_range);
        List<Collider2D> listOfFriendlyPawn = new List<Collider2D>();

        foreach (Collider2D item in colliders)
        {
            switch (mode)
            {
                case PawnSearchMode.NearestMixed:
                case PawnSearchMode.GateFirst:
                case PawnSearchMode.PawnFirst:
                    if (item.gameObject.GetComponent<Pawn>())
                    {
                        Pawn p1 = item.gameObject.GetComponent<Pawn>();

                        // A candidate is another pawn that has not acted and is either a same-team
                        // non-gate or an opposing-team gate.
                        if (p1 != this && p1.hasActed == false && ((p1.flag == this.flag && Vector2.Distance(this.transform.position, item.gameObject.transform.position) <= threat_range && !p1.isGate)
                        || (p1.isGate && p1.flag != this.flag)))
                        {
                            listOfFriendlyPawn.Add(item);
                        }
                    } break;
                case PawnSearchMode.PawnOnly:
                    if (item.gameObject.GetComponent<Pawn>())
                    {
                        Pawn p1 = item.gameObject.GetComponent<Pawn>();

                        if ((p1 != this && p1.hasActed == false && p1.flag == this.flag && Vector2.Distance(this.transform.position, item.gameObject.transform.position) <= threat_range && !p1.isGate))
                        {
                            listOfFriendlyPawn.Add(item);
                        }
                    } break;
                case PawnSearchMode.GateOnly:
                    {
                        if (item.gameObject.GetComponent<Pawn>())
                        {
                            Pawn p1 = item.gameObject.GetComponent<Pawn>();

                            if (p1 != this && p1.hasActed == false && p1.isGate == true && p1.flag != this.flag)
                            {
                                listOfFriendlyPawn.Add(item);
                            }
                        }
                        break;
                    }
            }
        }

        // Callers must handle null, which is returned when no pawn passes the mode's filter.
        if (listOfFriendlyPawn.Count == 0)
        {
            return null;
        }

        // With exactly one candidate, the mode's ranking is skipped entirely.
        if (listOfFriendlyPawn.Count == 1)
        {
            return listOfFriendlyPawn[0].gameObject.GetComponent<Pawn>();
        }
        else
        {
            Collider2D target = listOfFriendlyPawn[0];
            float d1 = Vector2.Distance(target.transform.position, this.transform.position);

            // PawnOnly and GateOnly have no case here and fall to the default ranking by nearest
            // distance.
            switch (mode)
            {
                case PawnSearchMode.GateFirst:
                    {
                        // Returns the first opposing gate in overlap order, not the nearest one;
                        // the distance loop below only runs when no such gate exists.
                        foreach (Collider2D item in listOfFriendlyPawn)
                        {
                            Pawn p1 = item.gameObject.GetComponent<Pawn>();
                            if (p1.isGate && p1.flag != this.flag)
                            {
                                return p1;
                            }
                        }
                        for (int i = 0; i < listOfFriendlyPawn.Count; i++)
                        {
                            float d2 = Vector2.Distance(this.transform.position, listOfFriendlyPawn[i].transform.position);
                            if (d2 < d1)
                            {
                                target = listOfFriendlyPawn[i];
                                d1 = d2;
                            }
                        }
                        return target.gameObject.GetComponent<Pawn>();
                    }
                // Starts from the first candidate even if it is a gate; any non-gate replaces a
                // gate, so a gate stays chosen only when no non-gate exists.
                case PawnSearchMode.PawnFirst:
                    {
                        for (int i = 0; i < listOfFriendlyPawn.Count; i++)
                        {
                            if (!listOfFriendlyPawn[i].gameObject.GetComponent<Pawn>().isGate)
                            {
                                float d2 = Vector2.Distance(this.transform.position, listOfFriendlyPawn[i].transform.position);
                                // Example with candidates [gate at 1, pawn at 3, pawn at 2]:
                                // target starts as the gate with d1 = 1, the pawn at 3 replaces it
                                // because the target is a gate, and the pawn at 2 then wins
                                // because 2 < 3.
                                if (d2 < d1 || target.gameObject.GetComponent<Pawn>().isGate)
                                {
                                    target = listOfFriendlyPawn[i];
                                    d1 = d2;
                                }
                            }
                        }
                        return target.gameObject.GetComponent<Pawn>();
                    }
                case PawnSearchMode.NearestMixed:
                default:
                    {
                        for (int i = 0; i < listOfFriendlyPawn.Count; i++)
                        {
                            float d2 = Vector2.Distance(this.transform.position, listOfFriendlyPawn[i].transform.position);
                            // Strict less-than means that on equal distances the earlier candidate
                            // stays chosen.
                            if (d2 < d1)
                            {
                                target = listOfFriendlyPawn[i];
                                d1 = d2;
                            }
                        }
                        return target.gameObject.GetComponent<Pawn>();
                    }
            }
        }
    }

    // Get furtherest friendly pawn
    public virtual Pawn FurtherestFriendlyPawn(PawnSearchMode mode)
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, threat_range);
        List<Collider2D> listOfFriendlyPawn = new List<Collider2D>();

        foreach (Collider2D item in colliders)
        {
            switch (mode)
            {
                case PawnSearchMode.NearestMixed:
                case PawnSearchMode.GateFirst:
                case PawnSearchMode.PawnFirst:
                    if (item.gameObject.GetComponent<Pawn>())
                    {
                        Pawn p1 = item.gameObject.GetComponent<Pawn>();

                        if (p1 != this && p1.hasActed == false && ((p1.flag == this.flag && Vector2.Distance(this.transform.position, item.gameObject.transform.position) <= threat_range && !p1.isGate)
                        || (p1.isGate && p1.flag != this.flag)))
                        {
                            listOfFriendlyPawn.Add(item);
                        }
                    } break;
                case PawnSearchMode.PawnOnly:
                    if (item.gameObject.GetComponent<Pawn>())
                    {
                        Pawn p1 = item.gameObject.GetComponent<Pawn>();

                        if ((p1 != this && p1.hasActed == false && p1.flag == this.flag && Vector2.Distance(this.transform.position, item.gameObject.transform.position) <= threat_range && !p1.isGate))
                        {
                            listOfFriendlyPawn.Add(item);
                        }
                    } break;
                case PawnSearchMode.GateOnly:
                    {
                        if (item.gameObject.GetComponent<Pawn>())
                        {
                            Pawn p1 = item.gameObject.GetComponent<Pawn>();

                            if (p1 != this && p1.hasActed == false && p1.isGate == true && p1.flag != this.flag)
                            {
                                listOfFriendlyPawn.Add(item);
                            }
                        }
                        break;
                    }
            }
        }

        if (listOfFriendlyPawn.Count == 0)
        {
            return null;
        }

        if (listOfFriendlyPawn.Count == 1)
        {
            return listOfFriendlyPawn[0].gameObject.GetComponent<Pawn>();
        }
        else
        {
            Collider2D target = listOfFriendlyPawn[0];
            float d1 = Vector2.Distance(target.transform.position, this.transform.position);

            switch (mode)
            {
                case PawnSearchMode.GateFirst:
                    {
                        foreach (Collider2D item in listOfFriendlyPawn)
                        {
                            Pawn p1 = item.gameObject.GetComponent<Pawn>();
                            if (p1.isGate && p1.flag != this.flag)
                            {
                                return p1;
                            }
                        }
                        for (int i = 0; i < listOfFriendlyPawn.Count; i++)
                        {
                            float d2 = Vector2.Distance(this.transform.position, listOfFriendlyPawn[i].transform.position);
                            if (d2 > d1)
                            {
                                target = listOfFriendlyPawn[i];
                                d1 = d2;
                            }
                        }
                        return target.gameObject.GetComponent<Pawn>();
                    }
                case PawnSearchMode.PawnFirst:
                    {
                        for (int i = 0; i < listOfFriendlyPawn.Count; i++)
                        {
                            if (!listOfFriendlyPawn[i].gameObject.GetComponent<Pawn>().isGate)
                            {
                                float d2 = Vector2.Distance(this.transform.position, listOfFriendlyPawn[i].transform.position);
                                // Example with [gate at 5, pawn at 2, pawn at 4]: the gate is
                                // replaced by the pawn at 2 despite its shorter distance, then the
                                // pawn at 4 wins because 4 > 2.
                                if (d2 > d1 || target.gameObject.GetComponent<Pawn>().isGate)
                                {
                                    target = listOfFriendlyPawn[i];
                                    d1 = d2;
                                }
                            }
                        }
                        return target.gameObject.GetComponent<Pawn>();
                    }
                case PawnSearchMode.NearestMixed:
                default:
                    {
                        for (int i = 0; i < listOfFriendlyPawn.Count; i++)
                        {
                            float d2 = Vector2.Distance(this.transform.position, listOfFriendlyPawn[i].transform.position);
                            // Strict greater-than means that on equal distances the earlier
                            // candidate stays chosen.
                            if (d2 > d1)
                            {
                                target = listOfFriendlyPawn[i];
                                d1 = d2;
                            }
                        }
                        return target.gameObject.GetComponent<Pawn>();
                    }
            }
        }
    }

    /// <summary>
    /// ShowRange and HideRange are empty hooks for subclasses.
    /// </summary>
    public virtual void ShowRange()
    {

    }

    public virtual void HideRange()
    {

    }
}
