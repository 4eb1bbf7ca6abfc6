/*
 * End-to-end gameplay tests that load a level, drive it with text commands and frame steps, and
 * then check game state, printed log lines, camera, audio and effects. Each test calls StartLevel
 * (directly or through PlaceWinningChain) before anything else, and scenarios that need a fresh
 * level call it again. Until is the shared wait: it polls a condition between frames so that tests
 * can wait on state changes instead of fixed delays, while `wait` commands pin exact timings.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;

public class SimulationTests : Game
{
    /// <summary>
    /// A getter, so the tag lookup runs on every access and resolves to the current level's ball
    /// after each StartLevel.
    /// </summary>
    static Football Ball => GameObject.FindGameObjectWithTag("Ball").GetComponent<Football>();

    static Pawn_HostileBasic Defender => Find<Pawn_HostileBasic>("Defender");

    /// <summary>
    /// Runs frames until the condition holds; false when the time runs out first.
    /// </summary>
    static bool Until(Func<bool> condition, float seconds = 20f)
    {
        // Counts 60 frames per simulated second, so the default 20 seconds allows 1200 frames and
        // a limit of 3 allows 180.
        for (int i = 0; i < seconds * 60; i++)
        {
            if (condition())
            {
                return true;
            }
            Engine.Frame();
        }
        // One more check after the last frame, so a condition that first holds on that frame still
        // counts as met.
        return condition();
    }

    static void PlaceWinningChain()
    {
        StartLevel();
        // Three placements and then play; the win test expects this chain to pass the ball from
        // striker to passer and from phantom into the goal.
        Run("place 0 -2.5 0", "place 0 1 0", "place 0 4.5 0", "play");
    }

    [Fact]
    public void TheChainPassesToTheGoalAndWins()
    {
        PlaceWinningChain();
        Assert.True(Until(() => GameController.Instance.gameState == GameController.GameState.Win));
        // Right after the win, time runs at 0.2; the later `wait 2` checks that it returns to 1.
        Assert.Equal(0.2f, Time.timeScale);
        Assert.All(Strategy.pawns, p => Assert.True(p.GetComponent<Pawn>().hasActed));
        Assert.Contains("Striker(Clone) is going to pass the ball to Passer(Clone)", Printed);
        Assert.Contains("Phantom(Clone) is going to pass the ball to Goal", Printed);
        Assert.Contains("GOAL!", Printed);
        // Every spawned hit effect must be unrotated, compared to one decimal place.
        Assert.All(UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == "HitEffect(Clone)"), t => Assert.Equal(0f, t.eulerAngles.z, 1));
        Assert.NotNull(GameObject.Find("CongratulationParticleL(Clone)"));
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.clip.name == "Win sound 4");
        Assert.Equal(Pawn.PawnState.Prepare, Defender.state);

        Run("wait 2");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(Vector3.one, UIController.Instance.goalNotice.transform.localScale);
    }

    [Fact]
    public void TheDefenderPatrolsThenCapturesTheBall()
    {
        StartLevel();
        Transform waypoints = GameObject.Find("Waypoints").transform;
        Run("play");
        // Scenario one: once play starts, the defender must reach the first waypoint within 3
        // seconds and rest there in Idle, then move on to the right.
        Assert.True(Until(() => Vector2.Distance(Defender.transform.position, waypoints.GetChild(0).position) < 0.1f, 3));
        Assert.Equal(Pawn.PawnState.Idle, Defender.state);
        Run("wait 1.5");
        Assert.True(Defender.transform.position.x > waypoints.GetChild(0).position.x + 0.2f);

        // Scenario two needs a fresh level and a fresh waypoint lookup, because the old transforms
        // belong to the replaced level.
        StartLevel();
        waypoints = GameObject.Find("Waypoints").transform;
        // Forced to Idle without a play command, so the patrol and ball-sensing logic runs on its
        // own.
        Defender.state = Pawn.PawnState.Idle;
        Run("wait 0.5");
        // A ball 1.2 units to its right must make it Threat; moving the ball far away must return
        // it to Idle and resume the patrol toward waypoint 1.
        Ball.transform.position = Defender.transform.position + new Vector3(1.2f, 0, 0);
        Assert.True(Until(() => Defender.state == Pawn.PawnState.Threat));
        Ball.transform.position = new Vector3(-6, 4, 0);
        Assert.True(Until(() => Defender.state == Pawn.PawnState.Idle));
        Assert.True(Until(() => Vector2.Distance(Defender.transform.position, waypoints.GetChild(1).position) < 0.1f, 8));

        StartLevel();
        // Scenario three: a pawn placed in the defender's path must lead to Alert, Threat,
        // capture, and Fail, with every pawn reset to Prepare.
        Run("place 0 -3.5 -2.8", "play");
        Assert.True(Until(() => Defender.state == Pawn.PawnState.Alert));
        Assert.True(Until(() => Defender.state == Pawn.PawnState.Threat));
        Assert.True(Until(() => GameController.Instance.gameState == GameController.GameState.Fail));
        Assert.Equal(Defender, Ball.ballController);
        Assert.Contains("FAIL!", Printed);
        Assert.All(UnityEngine.Object.FindObjectsOfType<Pawn>(), p => Assert.Equal(Pawn.PawnState.Prepare, p.state));
        Run("wait 0.5");
        Assert.Equal(Vector3.one, UIController.Instance.failNotice.transform.localScale);
    }

    [Fact]
    public void TheTrafficConePullsTheBallOnce()
    {
        StartLevel();
        Pawn_Hostile_TrafficCone cone = Find<Pawn_Hostile_TrafficCone>("TrafficCone");
        Assert.Contains(cone.transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite, Resources.LoadAll<Sprite>("Images/TrafficCone"));
        cone.transform.position = new Vector3(-3, 0, 0);
        Run("play");
        Assert.True(Until(() => cone.state == Pawn.PawnState.Prepare));
        // Worked: -1.5 + (-3 + 1.5) × 0.7 = -2.55, which is 70% of the way from -1.5 to the cone's
        // x of -3, to three decimals.
        Assert.Equal(-1.5f + (-3f + 1.5f) * 0.7f, Ball.targetPos.x, 3);
        Assert.Equal("OnSlowed", Ball.GetComponentInChildren<Animator>().currentStateName);
    }

    [Fact]
    public void TheDribblerCarriesTheBallAndKnocksDownTheDefender()
    {
        StartLevel();
        Transform waypoints = GameObject.Find("Waypoints").transform;
        // Both waypoints and the defender sit on one point, so the defender stays put in the
        // dribbler's path.
        waypoints.GetChild(0).position = waypoints.GetChild(1).position = new Vector3(-0.5f, 0, 0);
        Defender.transform.position = new Vector3(-0.5f, 0, 0);
        Run("place 1 -2.5 0", "place 0 1.2 0", "play");
        Assert.True(Until(() => Ball.ballController == PawnAt(1)));
        // The ball is protected while the dribbler carries it; by the time the dribbler has acted,
        // protection is gone.
        Assert.True(Until(() => Ball.isProtected));
        Assert.True(Until(() => Defender.state == Pawn.PawnState.Prepare, 5));
        Assert.Contains("knocked down", Printed);
        Assert.Equal(PawnAt(1), Ball.ballController);
        Assert.True(Until(() => PawnAt(1).hasActed));
        Assert.False(Ball.isProtected);
        // The dribbler must have carried the ball to within 2.5 units of the next pawn before
        // handing it on.
        Assert.True(Vector2.Distance(PawnAt(1).transform.position, PawnAt(2).transform.position) < 2.5f);
        Assert.True(Until(() => Ball.ballController == PawnAt(2)));
    }

    [Fact]
    public void ThePhantomKickSendsTwoPhantomBallsThatBurst()
    {
        StartLevel();
        Run("place 2 -2.5 0", "play");
        // Three Football objects exist after the kick: the real ball plus the two phantoms.
        Assert.True(Until(() => UnityEngine.Object.FindObjectsOfType<Football>().Length == 3));
        Football[] phantoms = UnityEngine.Object.FindObjectsOfType<Football>().Where(f => f.isPhantom).ToArray();
        Assert.Equal(2, phantoms.Length);
        Vector2 kick = (Ball.targetPos - (Vector2)PawnAt(1).transform.position).normalized;
        Vector2 first = (phantoms[0].targetPos - (Vector2)phantoms[0].transform.position).normalized;
        Vector2 second = (phantoms[1].targetPos - (Vector2)phantoms[1].transform.position).normalized;
        // Each phantom's heading is the kick heading rotated by +45° or −45°, compared to one
        // decimal place.
        Assert.Equal(45f, Mathf.Atan2(first.y, first.x) * Mathf.Rad2Deg - Mathf.Atan2(kick.y, kick.x) * Mathf.Rad2Deg, 1);
        Assert.Equal(-45f, Mathf.Atan2(second.y, second.x) * Mathf.Rad2Deg - Mathf.Atan2(kick.y, kick.x) * Mathf.Rad2Deg, 1);

        Assert.True(Until(() => !phantoms[0].hasTarget));
        Run("wait 1.9");
        // Unity's bool conversion on an Object is false once it is destroyed, so a phantom that
        // stopped must survive 1.9 more seconds and be gone by 2.1.
        Assert.True(phantoms[0]);
        Run("wait 0.2");
        Assert.False(phantoms[0]);
        Assert.NotNull(GameObject.Find("PhantomExplodeEffect(Clone)"));
    }

    [Fact]
    public void ALooseBallEndsTheGameAfterThreeSeconds()
    {
        StartLevel();
        Run("play");
        Assert.True(Until(() => Ball.ballController == null && !Ball.hasTarget));
        // With no holder and no target, the game stays in Strategy at 2.9 seconds and switches to
        // Fail by 3.1.
        Run("wait 2.9");
        Assert.Equal(GameController.GameState.Strategy, GameController.Instance.gameState);
        Run("wait 0.2");
        Assert.Equal(GameController.GameState.Fail, GameController.Instance.gameState);
        Assert.Null(Ball.ballController);
    }

    [Fact]
    public void PauseFreezesEverythingAndPlayResumes()
    {
        PlaceWinningChain();
        // Mid-play, the test expects three of these commands to be rejected and the pawn count to
        // stay at four.
        Run("wait 1.5", "play", "place 0 -4 0", "card 0", "pause");
        Assert.Equal(3, Regex.Matches(Printed, "Unknown or unavailable here").Count);
        Assert.Equal(4, Strategy.pawns.Count);
        Vector3 ball = Ball.transform.position;
        Vector3 defender = Defender.transform.position;
        Pawn.PawnState[] states = Strategy.pawns.Select(p => p.GetComponent<Pawn>().state).ToArray();
        Run("wait 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(ball, Ball.transform.position);
        Assert.Equal(defender, Defender.transform.position);

        Run("play");
        Assert.Equal(1f, Time.timeScale);
        // Pawn states and the first pawn's acted flag must survive the pause unchanged, and the
        // chain must still win.
        Assert.Equal(states, Strategy.pawns.Select(p => p.GetComponent<Pawn>().state));
        Assert.True(PawnAt(0).hasActed);
        Assert.True(Until(() => GameController.Instance.gameState == GameController.GameState.Win));
    }

    [Fact]
    public void AGateShotZoomsInFollowsTheBallAndTheGoalZoomsOut()
    {
        PlaceWinningChain();
        Camera cam = Camera.main;
        // The gate shot drops time to 0.1, adds the ball as a camera target, shakes, and zooms
        // from 5 toward 3.5.
        Assert.True(Until(() => Time.timeScale == 0.1f));
        Assert.Contains(ProCamera2D.Instance.CameraTargets, t => t.TargetTransform == Ball.transform);
        Run("wait 0.2");
        Assert.True(cam.orthographicSize < 5f);
        Assert.Contains("Camera shake: PlayerHit", Printed);
        Assert.True(Until(() => cam.orthographicSize == 3.5f, 2));

        Assert.True(Until(() => Time.timeScale == 1f, 5));
        Assert.Contains("Camera shake: ShakePlus", Printed);
        Assert.True(Until(() => cam.orthographicSize == 5f, 3));

        CameraController zoom = cam.GetComponent<CameraController>();
        // ZoomIn issued halfway through a zoom-out must still reach 3.5; the last check shows
        // ZoomOut moves gradually rather than jumping to 5.
        zoom.ZoomOut(3);
        Run("wait 0.5");
        zoom.ZoomIn(0.1f);
        Assert.True(Until(() => cam.orthographicSize == 3.5f, 2));
        zoom.ZoomOut(3);
        Run("wait 0.1");
        Assert.True(cam.orthographicSize < 5f);
    }

    [Fact]
    public void TheTimelineAddsAndRemovesTheGoalAsCameraTarget()
    {
        StartLevel();
        Transform goal = GameObject.Find("Goal").transform;
        TrackAsset track = ((TimelineAsset)UnityEngine.Object.FindObjectOfType<PlayableDirector>().playableAsset).GetOutputTracks().Single();
        // The director's single output track must hold exactly these two clips, in this order.
        Assert.Equal(new[] { "Add Camera Target", "Remove Camera Target" }, track.GetClips().Select(c => c.displayName));
        // The goal is not a camera target at 0.4 seconds but is one by 0.6, with the camera at x
        // 3.75; by 2.1 seconds it is removed and the camera is back at x 0.
        Run("wait 0.4");
        Assert.DoesNotContain(ProCamera2D.Instance.CameraTargets, t => t.TargetTransform == goal);
        Run("wait 0.2");
        Assert.Contains(ProCamera2D.Instance.CameraTargets, t => t.TargetTransform == goal);
        Assert.Equal(3.75f, Camera.main.transform.position.x, 3);
        Run("wait 1.5");
        Assert.DoesNotContain(ProCamera2D.Instance.CameraTargets, t => t.TargetTransform == goal);
        Assert.Equal(0f, Camera.main.transform.position.x, 3);
    }
}
