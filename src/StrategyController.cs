/*
 * Runs the placement phase and the start of the pass-and-shoot simulation through a static
 * instance. Placed pawns live in the pawns list; on start its first entry is made ball controller,
 * and AddNewPawn also registers each pawn with the sprite sorter and gives it an info view.
 * UpdatePawnRelationship links friendly pawns into a pass chain through potentialPassee. Update
 * redraws that chain as dotted lines every frame until started is set, after which it draws each
 * unacted pawn's line to its target. SimulationStart and SimulationPause also switch the play,
 * pause and remove buttons.
 */
using System.Collections.Generic;
using UnityEngine;

public class StrategyController : MonoBehaviour
{
    [SerializeField]
    public PlacingPhase placingPhase = PlacingPhase.Idle;

    // about singleton
    protected static StrategyController _instance;
    protected SortingOrder spriteSoManager;
    public enum PlacingPhase
    {
        Idle,
        SettingPositon,
        SettingDestination
    }
    public bool started = false;
    public Pawn currentBallController;
    public Pawn_FriendlyBasic current_SetDestinationPawn;
    public List<GameObject> pawns = new List<GameObject>();
    public Pawn focalPawn;

    public void Awake()
    {
        _instance = this;
        // Requires an active object named Game Manager with a SortingOrder in its children; pawns
        // added later are registered with that sorter.
        spriteSoManager = GameObject.Find("Game Manager").GetComponentInChildren<SortingOrder>();
        pawns = new List<GameObject>();
    }

    public static StrategyController Instance => _instance;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Lines are rebuilt from scratch every frame, so a stale link disappears as soon as the
        // chain changes.
        DottedLine.Instance.Clear();
        // 之前
        if (!started && pawns.Count > 1)
        {
            // 找到控球者:
            Pawn_FriendlyBasic driller = pawns[0].GetComponent<Pawn_FriendlyBasic>();
            // Walks the chain from pawns[0] and ends when a pawn has no passee or its passee is
            // not a Pawn_FriendlyBasic. With links built by UpdatePawnRelationship, which drops
            // each pawn from its candidates once it is linked, the walk cannot revisit a pawn.
            while (driller != null)
            {
                // 当前节点的链接情况
                // 如果球有潜在终点球员
                bool shootFlag = true;
                // shootFlag stays true for a pass to another pawn; only the final hop to the goal
                // is range-checked.
                Pawn tarcontroller_comp = driller.potentialPassee;
                // 没有继续链接 ＊终点可能是球场
                if (tarcontroller_comp == null)
                {
                    // The chain's last pawn aims at the Goal. The flag turns false when the goal
                    // is beyond that pawn's dribbleRange, or its shoot_Range if it cannot dribble:
                    // a goal 8 away with shoot_Range 6 gives false.
                    tarcontroller_comp = GameObject.Find("Goal").GetComponent<Goal>();
                    // 距离比射门距离远
                    if ((tarcontroller_comp.transform.position - driller.transform.position).magnitude > (driller.canDribble ? driller.dribbleRange : driller.shoot_Range))
                    {
                        shootFlag = false;
                    }
                }
                // 生成单个节点的虚线（虚线关系：到下一个目标球员的直线关系，包括x和y的位移，以及该球是否构成射门（目标节点无潜在目标球员
                Vector3 startPos = driller.transform.position;
                Vector3 endPos = tarcontroller_comp.transform.position;
                // The two calls differ only in their last argument, which marks the segment of a
                // pawn that can dribble.
                if (driller.canDribble)
                {
                    DottedLine.Instance.AddDottedLine(startPos, endPos, true, false, shootFlag, true);
                }
                else
                {
                    DottedLine.Instance.AddDottedLine(startPos, endPos, true, false, shootFlag, false);
                }
                driller = driller.potentialPassee as Pawn_FriendlyBasic;


            }
        }
        // 之后
        else
        {
            // Runs after start, and also before start when fewer than two pawns exist; only pawns
            // that have a target and have not yet acted get a line.
            foreach (GameObject _pawn in pawns)
            {
                Pawn_FriendlyBasic nowpawn = _pawn.GetComponent<Pawn_FriendlyBasic>();

                if (nowpawn.targetPawn != null && nowpawn.hasActed == false)
                {
                    Vector3 startPos = nowpawn.transform.position;
                    Vector3 endPos = nowpawn.targetPawn.transform.position;

                    DottedLine.Instance.AddLine(startPos, endPos, true, false, true);
                }
                
            }
            
          
        }
    }
    
    /// <summary>
    /// A Vector2 position sets z to 0. Order of adding matters: the first pawn added becomes
    /// pawns[0], which is the root of the pass chain and takes the ball at start.
    /// </summary>
    public GameObject AddNewPawn(Vector2 pos, GameObject prefab)
    {
        GameObject pawn = Instantiate(prefab);
        pawn.transform.position = pos;
        pawns.Add(pawn);
        spriteSoManager.AddtoSortingList(pawn);

        UIController.Instance.InitPawnInfo(pawn.GetComponent<Pawn>());

        return pawn;
    }
    public void RemovePawn(GameObject _pawn)
    {
        // Only pawns in this list are removed. The SortingOrder list keeps its reference, but
        // Destroy takes effect at the end of the frame and that list drops null entries on its
        // next Sort.
        if (pawns.Contains(_pawn))
        {
            pawns.Remove(_pawn);
            // The info view was created separately under the canvas, so it has to be destroyed on
            // its own.
            Destroy(_pawn.GetComponent<Pawn>().infoView.gameObject);
            Destroy(_pawn);
        }
    }
    /// <summary>
    /// Offers a pawn type for placement by adding a draggable entry to the UI list.
    /// </summary>
    public void AddNewPawnOption(PawnData data)
    {
        UIController.Instance.CreatePawnDragView(data);
    }

    public void SimulationStart()
    {
        // Doubles as resume: a time scale near zero, as set by SimulationPause, is restored to 1
        // and nothing else changes.
        if (Time.timeScale <= 0.01f)
        {
            Time.timeScale = 1;

            UIController.Instance.pauseButton.SetActive(true);
            UIController.Instance.playButton.SetActive(false);

            return;
        }

        // With no pawns placed the call does nothing. Otherwise every Pawn in the scene, not only
        // listed ones, is reset to Idle before pawns[0] takes the ball.
        if (pawns.Count > 0)
        {
            foreach (var p in FindObjectsOfType<Pawn>())
            {
                p.state = Pawn.PawnState.Idle;
            }
            pawns[0].GetComponent<Pawn>().state = Pawn.PawnState.BallController;

            pawns[0].GetComponent<Pawn>().HideRange();

            UIController.Instance.pawnDragList.gameObject.SetActive(false);
            UIController.Instance.pauseButton.SetActive(true);
            UIController.Instance.playButton.SetActive(false);
            UIController.Instance.removeButton.SetActive(false);

            UIController.Instance.HidePawnInfo();

            UIController.Instance.ShowPlayButtonEffect(false);

            if (focalPawn != null)
            {
                focalPawn.HideRange();
            }

            VisualNovelController.Instance.StopPopUpTexts();

            // Setting started switches Update from drawing the pass chain to drawing target lines.
            started = true;
        }
    }
    public void SimulationPause()
    {
        // A time scale of 0 freezes scaled time, which SimulationStart detects through its 0.01
        // threshold.
        Time.timeScale = 0;

        UIController.Instance.playButton.SetActive(true);
        UIController.Instance.pauseButton.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the pass chain greedily. From the current pawn, each link goes to the nearest
    /// still-unlinked friend that is strictly closer than its dribbleRange, or its shoot_Range if
    /// it cannot dribble. With A at range 5, B at distance 3 and C at distance 4, A picks B and the
    /// search continues from B.
    /// </summary>
    public void UpdatePawnRelationship()
    {
        if (pawns.Count > 1)
        {
            // Pawns without Pawn_FriendlyBasic are skipped, so the chain starts at the first
            // friendly pawn, which may not be pawns[0].
            List<Pawn_FriendlyBasic> playerpawns = new List<Pawn_FriendlyBasic>();
            for (int i = 0; i < pawns.Count; i++)
            {
                if (pawns[i].GetComponent<Pawn_FriendlyBasic>() != null)
                {
                    playerpawns.Add(pawns[i].GetComponent<Pawn_FriendlyBasic>());
                }
            }
            foreach (var p in playerpawns)
            {
                p.isPotentialBallController = false;
                // Old links are copied into the last fields before clearing, so the loop below can
                // tell which links are new this time.
                p.lastPotentialSource = p.potentialSource;
                p.potentialSource = null;
                p.lastPotentialPassee = p.potentialPassee;
                p.potentialPassee = null;
            }
            var nextController = playerpawns[0];
            print(nextController.name + " is the ball controller!");
            playerpawns.Remove(nextController);


            while (playerpawns.Count > 0)
            {

                // 寻找列表中与最终球员node最近的id
                Pawn_FriendlyBasic chosenfriend = null;
                // Candidates 10000 or more away are never chosen, even when they are within range.
                float mindist = 10000;
                foreach (var f in playerpawns)
                {
                    float dist = Vector2.Distance(f.transform.position, nextController.transform.position);
                    if (dist < mindist)
                    {
                        if (dist < (nextController.canDribble ? nextController.dribbleRange : nextController.shoot_Range))
                        {
                            chosenfriend = f;
                            mindist = dist;
                        }
                    }
                }

                // 没找到 结束搜索
                if (chosenfriend == null)
                {
                    // With no candidate in range the chain stops here, and the remaining pawns
                    // stay unlinked.
                    print("There's no friend in " + nextController.name + "'s range!");
                    break;
                }

                nextController.potentialPassee = chosenfriend;

                chosenfriend.isPotentialBallController = true;
                chosenfriend.potentialSource = nextController;

                nextController = chosenfriend;
                playerpawns.Remove(chosenfriend);
                print("The next ball controller is " + chosenfriend.name);

                bool newLink = false;
                // Effects fire only where the previous link was null; a link that moved from one
                // pawn to another spawns none.
                if (nextController.lastPotentialSource != nextController.potentialSource && nextController.lastPotentialSource == null)
                {
                    newLink = true;
                    // Parented to the source pawn, so this effect follows it.
                    Instantiate(Resources.Load<GameObject>("Particles/OnLinkEffect"), nextController.potentialSource.transform);
                }
                // The passee link belongs to the source, since nextController has no passee yet.
                Pawn_FriendlyBasic source = (Pawn_FriendlyBasic)nextController.potentialSource;
                if (source.lastPotentialPassee != source.potentialPassee && source.lastPotentialPassee == null)
                {
                    newLink = true;
                    // source.potentialPassee is nextController here, so this effect spawns at its
                    // position but is not parented to it.
                    Instantiate(Resources.Load<GameObject>("Particles/OnLinkEffect"), source.potentialPassee.transform.position, Quaternion.identity);
                }
                // Any new link also adds an effect parented to the newly linked pawn.
                if (newLink)
                {
                    Instantiate(Resources.Load<GameObject>("Particles/OnLinkEffect"), nextController.transform);
                }
            }

            print("Search is end.");
        }
    }
    /// <summary>
    /// Toggles selection and ignores pawns that are not in the list. Selecting the focused pawn
    /// again without force clears focus. With force it stays focused and its range is redrawn by
    /// hiding and then showing it.
    /// </summary>
    public void FocusPawn(Pawn _pawn, bool force = false)
    {
        Debug.Log($"Focus {_pawn}");
        if (pawns.Contains(_pawn.gameObject))
        {
            // pawns[0] is the ball controller, so the remove button stays hidden while it is
            // selected.
            if (_pawn.gameObject == Instance.pawns[0])
            {
                UIController.Instance.removeButton.SetActive(false);
            }
            else if (!UIController.Instance.removeButton.activeSelf)
            {
                UIController.Instance.removeButton.SetActive(true);
            }
            if (focalPawn == _pawn && !force)
            {
                focalPawn.HideRange();
                focalPawn = null;



                // Unfocusing also hides the remove button, since no pawn is left selected.
                UIController.Instance.removeButton.SetActive(false);

                return;
            }

            if (focalPawn != null)
            {
                focalPawn.HideRange();
            }

            focalPawn = _pawn;
            focalPawn.ShowRange();
        }
    }
    public void RemoveFocalPawn()
    {
        if (focalPawn == null)
            return;

        UIController.Instance.removeButton.SetActive(false);

        // Removal is handed to the PawnInfoView on the focused pawn's info view.
        focalPawn.infoView.GetComponent<PawnInfoView>().RemovePawn();
    }
}
