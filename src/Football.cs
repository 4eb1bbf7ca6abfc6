/*
 * Moves the ball toward a target using the curve_BallMovement speed profile, tracks who controls
 * it, and ends the game if it sits uncontrolled too long during strategy. MoveTo records the trip
 * length and starts movement. Update then calls UpdateMovement each frame until the ball is within
 * 0.01 units of the target with its height near zero, and StopMovement resets height and the
 * sprite offset. OnCaptured, OnDribbled and OnReleaseControl keep ballController, isControlled and
 * StrategyController's current controller in step. Phantom copies also count down while resting
 * and then destroy themselves with an effect.
 */
using UnityEngine;

public class Football : MonoBehaviour
{
    public Transform spriteHolder;
    public bool hasTarget;
    public Vector2 targetPos;
    float distanceToTarget;
    [SerializeField] public float curSpeed;
    public bool isControlled;
    public bool isProtected;
    public Pawn ballController;

    Curves curves;
    Animator animator;

    public float maxHeight;
    public float currentHeight;
    public float airTime;
    public float airCount;

    [SerializeField]
    GameObject failChargeBar;
    /// <summary>
    /// Seconds the ball has spent resting and uncontrolled during strategy. It is cleared only on
    /// capture.
    /// </summary>
    float failTimer;

    public bool isPhantom;
    /// <summary>
    /// Seconds a resting phantom survives. It is reset to 2 each time the phantom starts moving.
    /// </summary>
    float phantomDecipateTimer = 2f;

    void Awake()
    {
        curves = GameObject.Find("Game Manager").GetComponentInChildren<Curves>();
        animator = GetComponentInChildren<Animator>();
        GameObject.Find("Game Manager").GetComponent<SortingOrder>().AddtoSortingList(gameObject);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if(hasTarget)
        {
            UpdateMovement();
            // While the ball is moving, neither the fail timer nor the phantom countdown advances.
            return;
        }
        else if (GameController.Instance.gameState == GameController.GameState.Strategy && isControlled == false && hasTarget == false)
        {
            // A resting ball that no one holds counts up during strategy, and after 3 seconds the
            // game ends.
            failTimer += Time.deltaTime;
            if (failTimer > 3f)
            {
                GameController.Instance.GameOver();
            }
        }

        if(hasTarget == false && isPhantom)
        {
            phantomDecipateTimer -= Time.deltaTime;

            if(phantomDecipateTimer <= 0f)
            {
                PhantomExplode();
            }
        }
    }

    public void PhantomExplode()
    {
        AudioClip clip1 = Resources.Load<AudioClip>("Audios/Ice Punch 2");
		AudioClip clip2 = Resources.Load<AudioClip>("Audios/Ice Punch 3");
		AudioClip clip3 = Resources.Load<AudioClip>("Audios/Ice Punch 4");
		SFXManager.Instance.PlaySFX_Random(new AudioClip[] { clip1, clip2, clip3 });

        Object.Instantiate(Resources.Load<GameObject>("Particles/PhantomExplodeEffect"), this.transform.position, Quaternion.identity);
        Object.Destroy(this.gameObject);
    }

    public void StartMovement()
    {
        hasTarget = true;
        animator.SetBool("IsMoving", true);
        if(isPhantom)
        {
            phantomDecipateTimer = 2f;
        }
    }

    public void UpdateMovement()
    {
        float distanceLeft = Vector2.Distance(transform.position, targetPos);
        // Fraction of the trip completed, from 0 at the start to 1 on arrival, used to look up the
        // speed factor. Example: a trip of 4 with 1 left gives 0.75.
        float ratio = (distanceToTarget - distanceLeft) / distanceToTarget;

        float movementFactor = curves.curve_BallMovement.Evaluate(ratio);
        transform.position = Vector2.MoveTowards(transform.position, targetPos, curSpeed * Time.deltaTime * movementFactor);

        // The animation never plays slower than 0.3, even when the curve almost stops the ball.
        animator.SetFloat("SpeedFactor", Mathf.Clamp(movementFactor, 0.3f, Mathf.Infinity));

        // Arrival also requires the ball to be on the ground, so a ball still in the air waits at
        // the target until it lands.
        if (distanceLeft < 0.01f && currentHeight <= 0.01f)
        {
            StopMovement();
        }
    }

    public void StopMovement()
    {
        hasTarget = false;
        animator.SetBool("IsMoving", false);
        currentHeight = 0f;
        maxHeight = 0f;
        spriteHolder.transform.localPosition = new Vector2(0, 0);
        print("The ball is stopped.");
    }

    public void MoveTo(Vector3 pos)
    {
        targetPos = pos;
        // Stored before movement starts, so UpdateMovement can measure progress against the full
        // trip.
        distanceToTarget = Vector2.Distance(this.transform.position, pos);

        StartMovement();
    }

    public void SetSpeed(float s)
    {
        curSpeed = s;
        print("The speed of ball has been set to " + s);
    }

    public void SetHeight (float h,float t)
    {
        // Prepares a lob for UpdateHeight to play over t seconds. The height is h times the curve
        // value times 5.
        maxHeight = h;
        currentHeight = 0;
        airTime = t;
        airCount = 0;
    }

    public void OnCaptured(Pawn pawn)
    {
        isControlled = true;
        failTimer = 0;
        
        // The previous holder is told it lost the ball before the new holder is recorded.
        if(ballController != null)
        {            
            ballController.LoseControl();
        }

        // Restarts the hit animation from its beginning on animator layer 2.
        animator.Play("OnHit_S", 2, 0);
        ballController = pawn;
        StrategyController.Instance.currentBallController = pawn;
    }

    public void OnDribbled()
    {
        // Keeps the ball half a unit from the dribbling pawn toward its dribblePos, easing 10% of
        // the way there each call so it trails smoothly. Needs a current ballController that has a
        // Pawn_FriendlyBasic.
        Vector2 dir = (ballController.GetComponent<Pawn_FriendlyBasic>().dribblePos - (Vector2)ballController.transform.position).normalized;
        Vector2 newPos = (Vector2)ballController.transform.position + dir * 0.5f;
        transform.position = Vector2.Lerp(transform.position, newPos, 0.1f);

        if (animator.GetBool("IsMoving") == false)
        {
            animator.SetBool("IsMoving", true);
        }
    }

    public void OnReleaseControl()
    {
        isControlled = false;
        ballController = null;

		StrategyController.Instance.currentBallController = null;
    }

    public void UpdateHeight()
    {
        // No lob is in progress.
        if (airTime <= 0)
        {
            return;
        }

        if (airCount > airTime)
        {
            // The lob ends after airTime elapses. currentHeight keeps its last computed value
            // until StopMovement zeroes it.
            airCount = 0;
            airTime = 0;
            return;
        }

        float airFactor = curves.curve_BallHeight.Evaluate(airCount / airTime);
        // The curve is sampled by elapsed fraction. With maxHeight 1 and a curve value of 1, the
        // sprite rises 5 units.
        currentHeight = airFactor * maxHeight * 5;

        spriteHolder.transform.localPosition = new Vector2(0, currentHeight);
        airCount += Time.deltaTime;
    }
}
