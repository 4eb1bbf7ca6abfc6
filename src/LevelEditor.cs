/*
 * Builds the current level at scene start from the LevelData held by the TempLevelDataSaver on the
 * object named LevelData. It spawns the listed pawns through StrategyController and adds the
 * placeable pawn options. It then puts a ball next to the first pawn and gives that pawn control,
 * and finally starts either the level's story or play.
 */
using UnityEngine;

public class LevelEditor : MonoBehaviour
{
    // singleton ref for access
    protected static LevelEditor _instance;

    public void Awake()
    {
        _instance = this;
    }

    public static LevelEditor Instance
    {
        get
        {
            return _instance;
        }
    }

    void Start()
    {
        LoadData();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void LoadData()
    {
        LevelData data = GameObject.Find("LevelData").GetComponent<TempLevelDataSaver>().levelData;

        UIController.Instance.CinematicMode(true);

        GameObject ballInstance = null;
        foreach (PawnStatus pS in data.pawns)
        {
            GameObject pawnInstance = StrategyController.Instance.AddNewPawn(pS.pawnPosition, pS.pawnData.pprefab);
            // Only the first entry in data.pawns becomes ball controller, so list order decides
            // who starts with the ball; that pawn needs a Pawn_FriendlyBasic component.
            if (ballInstance == null)
            {
                ballInstance = pawnInstance;

                ballInstance.GetComponent<Pawn_FriendlyBasic>().disparea.SetActive(true);

                StrategyController.Instance.currentBallController = ballInstance.GetComponent<Pawn>();
            }
        }

        foreach (PawnData pawnData in data.pawnOptions)
        {
            StrategyController.Instance.AddNewPawnOption(pawnData);
        }
        GameObject ballPrefab = Resources.Load<GameObject>("Prefabs/Ball");

        GameObject ball = Instantiate(ballPrefab);
        ball.transform.position = ballInstance.transform.position + Vector3.right * 0.5f;

        ball.GetComponent<Football>().OnCaptured(StrategyController.Instance.currentBallController);

        // LevelSelectionScene.Level sets story to true and it is cleared here, so the story runs
        // on entry from level selection but not after a ResetLevel reload.
        if (globalvar.story == true)
        {
            if (data.storyScript != null)
            {
                VisualNovelController.Instance.InitScript(data.storyScript);
            }
            else
            {
                VisualNovelController.Instance.StartGame();
            }

            globalvar.story = false;
        }
        else
        {
            VisualNovelController.Instance.StartGame();
        }
        
    }
}
