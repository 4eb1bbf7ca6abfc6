/*
 * Checks the rules behind the jobs on Level_1's objects: pass target search, chain linking, ball
 * capture by friendly and hostile pawns, leaving Threat, the fail timer, dotted line sprites and
 * the range mesh's triangles. Add spawns a pawn prefab through StrategyController.AddNewPawn, so
 * it joins the pawn list like a placed card, while LooseBall instantiates a ball prefab on its
 * own. Tests step one frame with Engine.Frame or by wait, setting state fields by hand between
 * steps.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on, driven on Level_1's own objects.
/// </summary>
public class RuleTests : Game
{
    static Pawn_FriendlyBasic Add(string pawn, float x, float y)
    {
        return Strategy.AddNewPawn(new Vector2(x, y), Resources.Load<GameObject>("Prefabs/Pawns/" + pawn)).GetComponent<Pawn_FriendlyBasic>();
    }

    static Football LooseBall(string prefab, float x, float y)
    {
        return Object.Instantiate(Resources.Load<GameObject>("Prefabs/" + prefab), new Vector3(x, y, 0), Quaternion.identity).GetComponent<Football>();
    }

    [Fact]
    public void PassTargetSearchModes()
    {
        StartLevel();
        // From the searcher at (4.5, 0), near is about 1.41 away and far 2.5; the striker at x −6
        // is 10.5 away, yet FurtherestFriendlyPawn with PawnOnly is expected to give far.
        Pawn_FriendlyBasic searcher = Add("Passer", 4.5f, 0);
        Pawn_FriendlyBasic near = Add("Dribbler", 5.5f, 1);
        Pawn_FriendlyBasic far = Add("Phantom", 2, 0);
        Add("Striker", 4.5f, 4.6f);
        Run("wait 0.1");
        Pawn goal = GameObject.Find("Goal").GetComponent<Goal>();

        Assert.Equal(near, searcher.NearestFriendlyPawn(Pawn.PawnSearchMode.NearestMixed));
        Assert.Equal(goal, searcher.NearestFriendlyPawn(Pawn.PawnSearchMode.GateFirst));
        Assert.Equal(near, searcher.NearestFriendlyPawn(Pawn.PawnSearchMode.PawnFirst));
        Assert.Equal(goal, searcher.NearestFriendlyPawn(Pawn.PawnSearchMode.GateOnly));
        Assert.Equal(goal, searcher.FurtherestFriendlyPawn(Pawn.PawnSearchMode.NearestMixed));
        Assert.Equal(far, searcher.FurtherestFriendlyPawn(Pawn.PawnSearchMode.PawnOnly));
        Assert.Equal(goal, searcher.FurtherestFriendlyPawn(Pawn.PawnSearchMode.GateFirst));
        Assert.Equal(far, searcher.FurtherestFriendlyPawn(Pawn.PawnSearchMode.PawnFirst));
        searcher.transform.position = new Vector3(6.5f, -1, 0);
        Assert.Equal(near, searcher.NearestFriendlyPawn(Pawn.PawnSearchMode.PawnFirst));
        searcher.transform.position = new Vector3(4.5f, 0, 0);

        // A pawn or goal that has acted drops out of the search: without near, far is the nearest
        // pawn, and without the goal GateOnly finds nothing.
        near.hasActed = true;
        Assert.Equal(far, searcher.NearestFriendlyPawn(Pawn.PawnSearchMode.PawnOnly));
        goal.hasActed = true;
        Assert.Null(searcher.NearestFriendlyPawn(Pawn.PawnSearchMode.GateOnly));

        StartLevel();
        Run("place 0 -4 2");
        // Set after placement, GateOnly makes the striker pass to the goal, with the ball's target
        // on y 0.
        PawnAt(0).defaultSearchMode = Pawn.PawnSearchMode.GateOnly;
        Run("play", "wait 2");
        Assert.Equal(GameObject.Find("Goal").GetComponent<Goal>(), PawnAt(0).targetPawn);
        Assert.Equal(0f, Object.FindObjectOfType<Football>().targetPos.y, 3);
    }

    [Fact]
    public void TheChainLinksFriendsInRangeAndEndsWhereNoneIs()
    {
        StartLevel();
        Pawn_FriendlyBasic striker = PawnAt(0);
        Pawn_FriendlyBasic dribbler = Add("Dribbler", -3, 0);
        Pawn_FriendlyBasic passer = Add("Passer", -0.5f, 0);
        Pawn_FriendlyBasic phantom = Add("Phantom", 2.5f, 0.5f);
        // The dribbler is 3 from the striker, the passer 2.5 from the dribbler and the phantom
        // about 3.04 from the passer; a dribble range of 2 stops the chain at the dribbler.
        dribbler.dribbleRange = 2f;
        Strategy.UpdatePawnRelationship();
        Assert.Equal(dribbler, striker.potentialPassee);
        Assert.Equal(striker, dribbler.potentialSource);
        Assert.Null(dribbler.potentialPassee);
        Assert.Null(passer.potentialSource);
        Assert.False(passer.isPotentialBallController);

        // A range of 3 reaches the passer, and the chain runs on to the phantom, which ends it as
        // the potential ball controller.
        dribbler.dribbleRange = 3f;
        Strategy.UpdatePawnRelationship();
        Assert.Equal(passer, dribbler.potentialPassee);
        Assert.Equal(phantom, passer.potentialPassee);
        Assert.True(phantom.isPotentialBallController);
        Assert.Null(phantom.potentialPassee);
    }

    [Fact]
    public void FriendlyCaptureRules()
    {
        StartLevel();
        Pawn_FriendlyBasic pawn = Add("Passer", 0, 3);
        Run("wait 0.1");
        pawn.state = Pawn.PawnState.Idle;
        pawn.hasActed = true;
        Football ball = LooseBall("Ball", 0, 3);
        Football phantom = LooseBall("PhantomBall", 0, 3.2f);
        Run("wait 0.1");
        Assert.Null(ball.ballController);

        // With the real ball moved off and the pawn able to act, the phantom ball 0.2 units away
        // is still not captured.
        ball.transform.position = new Vector3(6, -4, 0);
        pawn.hasActed = false;
        Engine.Frame();
        Assert.Null(phantom.ballController);
        Assert.NotEqual(Pawn.PawnState.BallController, pawn.state);

        // The first ball found is taken to be the striker's; a held ball stays with its controller
        // even on another pawn, and goes to that pawn only once released.
        Football held = Object.FindObjectsOfType<Football>().First();
        held.transform.position = pawn.transform.position;
        Run("wait 0.1");
        Assert.Equal(Strategy.pawns[0].GetComponent<Pawn>(), held.ballController);

        held.OnReleaseControl();
        Run("wait 0.1");
        Assert.Equal(pawn, held.ballController);
    }

    [Fact]
    public void HostileCaptureRules()
    {
        StartLevel();
        Pawn_HostileBasic defender = Find<Pawn_HostileBasic>("Defender");
        Pawn_HostileBasic second = Object.Instantiate(defender.gameObject, new Vector3(4, 3, 0), Quaternion.identity).GetComponent<Pawn_HostileBasic>();
        Run("wait 0.1");
        defender.state = second.state = Pawn.PawnState.Idle;
        defender.transform.position = new Vector3(-4, 3, 0);

        Football ball = LooseBall("Ball", -4, 3);
        ball.isProtected = true;
        Football phantom = LooseBall("PhantomBall", -4, 3.2f);
        Engine.Frame();
        // A protected ball is not captured, a phantom ball on a defender is expected to be
        // destroyed, and the game stays in Strategy.
        Assert.Null(ball.ballController);
        Assert.False(phantom);
        Assert.NotEqual(Pawn.PawnState.BallController, defender.state);
        Assert.Equal(GameController.GameState.Strategy, GameController.Instance.gameState);

        ball.OnCaptured(defender);
        ball.transform.position = second.transform.position;
        Run("wait 0.1");
        Assert.Equal(defender, ball.ballController);
        Assert.Equal(GameController.GameState.Strategy, GameController.Instance.gameState);

        ball.isProtected = false;
        ball.OnReleaseControl();
        // The ball spends a frame 2 units off the second defender before landing on it; that
        // capture is expected to fail the level.
        ball.transform.position = second.transform.position + Vector3.right * 2;
        Engine.Frame();
        ball.transform.position = second.transform.position;
        Engine.Frame();
        Assert.Equal(second, ball.ballController);
        Assert.Equal(GameController.GameState.Fail, GameController.Instance.gameState);
    }

    [Fact]
    public void ThreatIsLeftOnlyFarBeyondItsRange()
    {
        StartLevel();
        Pawn_FriendlyBasic pawn = Add("Passer", -5.5f, 2.3f);
        Pawn_HostileBasic defender = Find<Pawn_HostileBasic>("Defender");
        Football ball = Object.FindObjectOfType<Football>();
        Run("wait 0.1");
        // Measured from (−5.5, 0), where the ball starts, the pawn is 2.3 away and the defender
        // 4.4, and both keep Threat; at 2.5 and 4.6 both drop to Idle.
        pawn.state = Pawn.PawnState.Threat;
        defender.state = Pawn.PawnState.Threat;
        defender.target = ball;
        defender.canChaseBall = false;
        defender.transform.position = new Vector3(-5.5f, -4.4f, 0);
        Engine.Frame();
        Assert.Equal(Pawn.PawnState.Threat, pawn.state);
        Assert.Equal(Pawn.PawnState.Threat, defender.state);

        pawn.transform.position = new Vector3(-5.5f, 2.5f, 0);
        defender.transform.position = new Vector3(-5.5f, -4.6f, 0);
        Engine.Frame();
        Assert.Equal(Pawn.PawnState.Idle, pawn.state);
        Assert.Equal(Pawn.PawnState.Idle, defender.state);
        Assert.Null(defender.target);
    }

    [Fact]
    public void TheFailTimerCountsOnlyAStillFreeBallInPlay()
    {
        Start("Level_1", true);
        Football ball = Object.FindObjectOfType<Football>();
        ball.OnReleaseControl();
        // While the story runs, a free ball for 3.5 s leaves the game Idle.
        Run("wait 3.5");
        Assert.Equal(GameController.GameState.Idle, GameController.Instance.gameState);

        VisualNovelController.Instance.StartGame();
        ball.MoveTo(new Vector3(-5.5f, 40, 0));
        Run("wait 3.5");
        Assert.Equal(GameController.GameState.Strategy, GameController.Instance.gameState);

        // The ball lies free 2 s, then is captured; neither 3.5 s held nor 2 s free after the next
        // release is expected to fail the game.
        ball.StopMovement();
        Run("wait 2");
        ball.OnCaptured(Strategy.pawns[0].GetComponent<Pawn>());
        Run("wait 3.5");
        Assert.Equal(GameController.GameState.Strategy, GameController.Instance.gameState);

        ball.OnReleaseControl();
        Run("wait 2");
        Assert.Equal(GameController.GameState.Strategy, GameController.Instance.gameState);
    }

    [Fact]
    public void DottedLinesPickTheirSprites()
    {
        StartLevel();
        Run("place 0 -2.5 0");
        SpriteRenderer[] dots = GameObject.Find("DottedLine").GetComponentsInChildren<SpriteRenderer>();
        // For a Passer placed at x −2.5 the line starts with six alternating dots and an arrow,
        // then BigArrow sprites in a repeating run of three.
        Assert.Equal(new[] { "Dot_0", "Dot_1", "Dot_0", "Dot_1", "Dot_0", "Dot_1", "Arrow_0" }, dots.Take(7).Select(d => d.sprite.name));
        Assert.Equal(new[] { "BigArrow_0", "BigArrow_1", "BigArrow_2", "BigArrow_0", "BigArrow_1", "BigArrow_2" }, dots.Skip(7).Select(d => d.sprite.name));
        Assert.Equal(1.6f, dots.Last().transform.localScale.x, 3);
        Assert.Equal(0.8f * 0.25f, dots.Last().color.a, 3);
    }

    [Fact]
    public void RangeRingsJoinNeighbouringRings()
    {
        StartLevel();
        Mesh mesh = new GameObject("Range").AddComponent<CircleVisualRange>().GenerateCircle(1, 2);
        // 19 vertices are a centre plus rings of 6 and 12, 1 + 6 + 12.
        Assert.Equal(19, mesh.vertices.Length);
        // Inner triangles fan around centre 0; indices 15 to 23 hold the fan's last triangle (6,
        // 1, 0), closing back to 1, then the first two between the rings.
        Assert.Equal(new[] { 1, 2, 0, 2, 3, 0 }, mesh.triangles.Take(6));
        Assert.Equal(new[] { 6, 1, 0, 7, 8, 1, 2, 1, 8 }, mesh.triangles.Skip(15).Take(9));
        // The last two triangles join ring ends 6 and 18 to the starts 1 and 7, closing the outer
        // ring's seam.
        Assert.Equal(new[] { 1, 6, 18, 18, 7, 1 }, mesh.triangles.Skip(mesh.triangles.Length - 6));
    }
}
