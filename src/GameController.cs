/*
 * Handles how a level ends and restarts. Awake registers this component as the shared Instance and
 * loads the two celebration particle prefabs. On a win or a loss, the handler sets gameState,
 * grows a UI notice to full scale over 0.3 seconds, plays sounds and puts pawns into the Prepare
 * state. A win also spawns particles just past the bottom screen corners and a goal effect beside
 * the ball. ResetLevel reloads the active scene by name, and LevelSelection loads the level list.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    public enum GameState
    {
        Idle,
        Win,
        Fail,
        Strategy
    }

    public GameState gameState;

    // singleton ref to be called from other scripts - Address: GameController.Instance
    protected static GameController _instance;

    public void Awake()
    {
        // timeScale is global and persists across scene loads, so it is reset here in case a
        // reload happens while Goal's slow motion is still active.
        Time.timeScale = 1f;
        // Instance returns whichever GameController ran Awake last, and null before any has.
        _instance = this;

        // Initial setting
        congratulationParticleL = Resources.Load<GameObject>("Particles/CongratulationParticleL");
        congratulationParticleR = Resources.Load<GameObject>("Particles/CongratulationParticleR");
    }
    public static GameController Instance
    {
        get
        {
            return _instance;
        }
    }

    private GameObject congratulationParticleL, congratulationParticleR;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ResetLevel()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void GameWin()
    {
        gameState = GameState.Win;
        GameObject ball = FindObjectOfType<Football>().gameObject;

        UIController.Instance.goalNotice.transform.DOScale(Vector3.one, 0.3f);

        // Viewport points (0,0) and (1,0) are the bottom-left and bottom-right screen corners; the
        // particles are placed 3 world units further out on each side.
        Vector2 worldBottomLeft = Camera.main.ViewportToWorldPoint(Vector3.zero);
        Vector2 worldBottomRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0));

        GameObject instanceL = Instantiate(congratulationParticleL, worldBottomLeft + Vector2.left * 3, Quaternion.identity);
        GameObject instanceR = Instantiate(congratulationParticleR, worldBottomRight + Vector2.right * 3, Quaternion.Euler(0, 0, 90f));

        instanceL.GetComponent<ParticleSystem>().Play();
        instanceR.GetComponent<ParticleSystem>().Play();

        GameObject onGoalEffect = Resources.Load<GameObject>("Particles/OnGoalEffect");

        // Unit vector from the ball toward Football.targetPos; the goal effect appears 0.3 units
        // along it from the ball.
        Vector2 direction = (ball.GetComponent<Football>().targetPos - (Vector2)ball.transform.position).normalized;

        Instantiate(onGoalEffect, (Vector2)ball.transform.position + direction * 0.3f, Quaternion.identity);

        SFXManager.Instance.PlaySFX(Resources.Load<AudioClip>("Audios/Win sound 4"));
        AudioClip[] winSoundEffects = new AudioClip[]{
            Resources.Load<AudioClip>("Audios/Win sound 10"),
            Resources.Load<AudioClip>("Audios/Win sound 11"),
            Resources.Load<AudioClip>("Audios/Win sound 13")
        };

        SFXManager.Instance.PlaySFX_Random(winSoundEffects);

        Debug.Log("GOAL!");

        // Hostile patrols are also halted mid-move with StopMovement, while GameOver only changes
        // the state of every pawn.
        foreach (Pawn_HostileBasic patrol in FindObjectsOfType<Pawn_HostileBasic>())
        {
            patrol.state = Pawn.PawnState.Prepare;
            patrol.StopMovement();
        }
    }

    public void GameOver()
    {
        gameState = GameState.Fail;

        UIController.Instance.failNotice.transform.DOScale(Vector3.one, 0.3f);

        SFXManager.Instance.PlaySFX(Resources.Load<AudioClip>("Audios/Lose sound 16"));
  
        Debug.Log("FAIL!");

        foreach (Pawn pawn in FindObjectsOfType<Pawn>())
        {
            pawn.state = Pawn.PawnState.Prepare;
        }
    }

    public void LevelSelection()
    {
        SceneManager.LoadScene("LevelSelection");
    }
}
