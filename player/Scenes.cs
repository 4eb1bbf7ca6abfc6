/*
 * Builds the three scenes in code and registers each builder under its scene name with
 * Engine.AddScene. MainMenu and LevelSelection are small: each has a camera, its scene script and
 * an SFXManager, and MainMenu also sets up the credit panel, a Global-tagged globalvar object and
 * the cursor. Level1 builds the playable level: a camera with follow and shake and one Game
 * Manager object holding the game, strategy, editor and novel controllers. It also wires the story
 * panel and HUD into VisualNovelController and UIController and loads the Level_1 data by path.
 * The goal, a patrolling defender, a traffic cone and a timeline that adds and removes a camera
 * target complete it, and SetPrivate fills private fields by name through reflection.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

/// <summary>
/// The scenes Unity's editor would hold, built in code: MainMenu, LevelSelection and Level_1.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // These names are the ones passed to Engine.Start, such as "MainMenu" in Program.Boot.
        Engine.AddScene("MainMenu", MainMenu);
        Engine.AddScene("LevelSelection", LevelSelection);
        Engine.AddScene("Level_1", Level1);
    }

    static GameObject MainCamera()
    {
        GameObject cam = Assets.Node("Main Camera", null, typeof(Camera));
        cam.tag = "MainCamera";
        // z = -10 puts the camera in front of the z = 0 plane where the goal, waypoints and pawns
        // are placed.
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    static Transform Canvas()
    {
        // The position is half of the 1920 by 1080 size set below; layer 5 is Unity's UI layer.
        GameObject canvas = Assets.UINode("Canvas", null, 960, 540);
        canvas.layer = 5;
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
        return canvas.transform;
    }

    static void MainMenu()
    {
        MainCamera();
        Transform canvas = Canvas();
        GameObject creditPanel = Assets.UINode("CreditPanel", canvas, 1450, 0, typeof(Image));
        // The credit panel goes into MainMenuScene's private creditPanel field; its x of 1450 is
        // well right of the canvas centre.
        SetPrivate(Assets.Node("MainMenu", null, typeof(MainMenuScene)).GetComponent<MainMenuScene>(), "creditPanel", creditPanel);
        Assets.Node("SFXManager", null, typeof(SFXManager));
        Assets.Node("globalvar", null, typeof(globalvar)).tag = "Global";
        CursorControl cursor = Assets.Node("CursorControl", null, typeof(CursorControl)).GetComponent<CursorControl>();
        // The cursor prefab comes from the Prefabs/Cursor path that Assets.Register adds.
        SetPrivate(cursor, "cursorPrefab", Resources.Load<GameObject>("Prefabs/Cursor"));
    }

    static void LevelSelection()
    {
        MainCamera();
        Assets.Node("LevelSelection", null, typeof(LevelSelectionScene));
        Assets.Node("SFXManager", null, typeof(SFXManager));
    }

    /// <summary>
    /// Sets a [SerializeField] private field, as the editor's inspector would.
    /// </summary>
    public static void SetPrivate(object target, string field, object value)
    {
        // The lookup asks for non-public instance fields of the target's runtime type; a name it
        // cannot find makes GetField return null and the SetValue call throw.
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    static void Level1()
    {
        GameObject cam = MainCamera();
        cam.AddComponent<CameraController>();
        GameObject pitchCentre = Assets.Node("PitchCentre", null);
        // PitchCentre is an empty object at the origin, given to ProCamera2D as its camera target.
        cam.AddComponent<ProCamera2D>().AddCameraTarget(pitchCentre.transform);
        cam.AddComponent<ProCamera2DShake>();

        Transform canvas = Canvas();
        // All five components share one object, so a GetComponent on it reaches any of them, as
        // the Story call below does for VisualNovelController.
        GameObject manager = Assets.Node("Game Manager", null, typeof(SortingOrder), typeof(GameController), typeof(StrategyController), typeof(LevelEditor), typeof(VisualNovelController));
        Assets.Curves(Assets.Node("Curves", manager.transform));
        Story(manager.GetComponent<VisualNovelController>(), canvas);

        DottedLine line = Assets.Node("DottedLine", null, typeof(DottedLine)).GetComponent<DottedLine>();
        line.Dot = new Sprite();
        line.Size = 0.3f;
        line.Delta = 0.5f;
        line.alpha = 0.8f;
        line.matLine = new Material();
        line.Dots = new[] { new Sprite { name = "Dot_0" }, new Sprite { name = "Dot_1" } };
        line.Arrows = new[] { new Sprite { name = "Arrow_0" } };
        line.BigArrows = new[] { new Sprite { name = "BigArrow_0" }, new Sprite { name = "BigArrow_1" }, new Sprite { name = "BigArrow_2" } };
        line.Footprints = new[] { new Sprite { name = "Footprint_0" }, new Sprite { name = "Footprint_1" } };

        UI(canvas);
        Assets.Node("SFXManager", null, typeof(SFXManager));
        // This loads the LevelData that Assets.Register built for Level_1, the same object
        // VisualNovelController reads the popups from through TempLevelDataSaver.Instance.
        Assets.Node("LevelData", null, typeof(TempLevelDataSaver)).GetComponent<TempLevelDataSaver>().levelData = Resources.Load<LevelData>("Levels/Level_1");

        GameObject goal = Assets.Node("Goal", null, typeof(CircleCollider2D), typeof(Goal));
        goal.tag = "Goal";
        // The goal sits at x = 7.5, across the pitch from the striker's start at x = -6.
        goal.transform.position = new Vector3(7.5f, 0, 0);
        goal.GetComponent<CircleCollider2D>().isTrigger = true;
        goal.GetComponent<CircleCollider2D>().radius = 0.8f;
        goal.GetComponent<Goal>().isGate = true;
        // The wider GoalArea, radius 1.5 against the goal's 0.8, is on layer 8 like each pawn's
        // disparea.
        GameObject goalArea = Assets.Node("GoalArea", goal.transform, typeof(CircleCollider2D));
        goalArea.layer = 8;
        goalArea.GetComponent<CircleCollider2D>().isTrigger = true;
        goalArea.GetComponent<CircleCollider2D>().radius = 1.5f;

        GameObject waypoints = Assets.Node("Waypoints", null);
        // Both waypoints and the defender share y = -3.5, with the defender starting at x = -1
        // between them.
        Assets.Node("Waypoint 0", waypoints.transform).transform.position = new Vector3(-3, -3.5f, 0);
        Assets.Node("Waypoint 1", waypoints.transform).transform.position = new Vector3(1, -3.5f, 0);
        Pawn_HostileBasic defender = Hostile("Defender", new Vector2(-1, -3.5f)).AddComponent<Pawn_HostileBasic>();
        defender.speed = 1.5f;
        defender.alert_range = 3f;
        defender.threat_range = 1.5f;
        defender.canChaseBall = true;
        defender.canbeKnockdown = true;
        // Hostile builds the visualRange child, so Find locates it by that name.
        defender.visualRange = defender.transform.Find("visualRange");
        // canPetrol and waypointGroup are private, so they are set through reflection.
        SetPrivate(defender, "canPetrol", true);
        SetPrivate(defender, "waypointGroup", waypoints);

        Hostile("TrafficCone", new Vector2(-3, 2.5f)).AddComponent<Pawn_Hostile_TrafficCone>();

        // The clips are added to this same track after the director has been given the timeline.
        var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        var track = timeline.CreateTrack<PC2DAddOrRemoveCameraTargetTrack>();
        PlayableDirector director = Assets.Node("Timeline", null, typeof(PlayableDirector)).GetComponent<PlayableDirector>();
        director.playableAsset = timeline;
        // This binds the exposed name "Goal", which each clip's cameraTarget uses, to the goal's
        // transform.
        director.SetReferenceValue("Goal", goal.transform);
        // The Add clip runs from 0.5 s to 1 s and the Remove clip from 2 s to 2.5 s.
        CameraTargetClip(track, 0.5, PC2DAddOrRemoveCameraTarget.Add);
        CameraTargetClip(track, 2, PC2DAddOrRemoveCameraTarget.Remove);
    }

    static void CameraTargetClip(TrackAsset track, double start, PC2DAddOrRemoveCameraTarget action)
    {
        TimelineClip clip = track.CreateClip<PC2DAddOrRemoveCameraTargetClip>();
        clip.start = start;
        clip.duration = 0.5;
        var asset = (PC2DAddOrRemoveCameraTargetClip)clip.asset;
        asset.template.action = action;
        // Must match the name bound with SetReferenceValue in Level1 for the clip to resolve its
        // target.
        asset.cameraTarget.exposedName = "Goal";
    }

    /// <summary>
    /// A hostile's body: trigger collider, Sprite with its animator, Shadow and range visual.
    /// </summary>
    static GameObject Hostile(string name, Vector2 position)
    {
        GameObject hostile = Assets.Node(name, null, typeof(CircleCollider2D));
        // Hostiles use the same Pawn tag and 0.4-radius trigger body as friendly pawns.
        hostile.tag = "Pawn";
        hostile.transform.position = position;
        hostile.GetComponent<CircleCollider2D>().isTrigger = true;
        hostile.GetComponent<CircleCollider2D>().radius = 0.4f;
        GameObject sprite = Assets.Node("Sprite", hostile.transform, typeof(Animator), typeof(SpriteRenderer));
        // Unlike a friendly pawn's Sprite, this one has no PawnAnimEvent and no triggered state.
        sprite.GetComponent<Animator>().runtimeAnimatorController = Assets.Controller(Assets.State("OnFell", 1f), Assets.State("OnHit_Left", 0.3f), Assets.State("OnHit_Right", 0.3f));
        Assets.Node("Shadow", hostile.transform, typeof(SpriteRenderer));
        GameObject visualRange = Assets.Node("visualRange", hostile.transform);
        // Only AlertRange is made; hostiles get no ShootRange visual.
        Assets.Node("AlertRange", visualRange.transform, typeof(MeshFilter), typeof(CircleVisualRange));
        return hostile;
    }

    static void Story(VisualNovelController novel, Transform canvas)
    {
        GameObject panel = Assets.UINode("StoryPanel", canvas, 0, -300, typeof(Image));
        novel.storyPanel = panel;
        novel.nameText = Assets.UINode("Name", panel.transform, -600, 80, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        novel.contentText = Assets.UINode("Content", panel.transform, 0, 0, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        novel.leftAvatar = Assets.UINode("LeftAvatar", panel.transform, -800, 200, typeof(Image)).GetComponent<Image>();
        novel.rightAvatar = Assets.UINode("RightAvatar", panel.transform, 800, 200, typeof(Image)).GetComponent<Image>();
        // Two slots cap a line at two shown options; each slot carries its TextMeshProUGUI on
        // itself, which GetComponentInChildren also finds.
        novel.optionSlots = new[]
        {
            Assets.UINode("Option 0", panel.transform, 0, 250, typeof(Image), typeof(TextMeshProUGUI)),
            Assets.UINode("Option 1", panel.transform, 0, 150, typeof(Image), typeof(TextMeshProUGUI))
        };
        // Hidden until InitScript shows it; the next command checks this panel's activeSelf.
        panel.SetActive(false);
    }

    static void UI(Transform canvas)
    {
        // UIController lives on the canvas object itself.
        UIController ui = canvas.gameObject.AddComponent<UIController>();
        ui.canvas = canvas;
        ui.testPanel = Assets.UINode("TestPanel", canvas, 0, 0).transform;
        ui.testPanel.gameObject.SetActive(false);
        ui.pawnList = Assets.UINode("PawnList", ui.testPanel, 0, 0, typeof(Dropdown)).GetComponent<Dropdown>();
        ui.pawndrags = new System.Collections.Generic.List<GameObject>();
        ui.goalNotice = Assets.UINode("GoalNotice", canvas, 0, 200, typeof(Image));
        // The goal and fail notices start at zero scale rather than inactive.
        ui.goalNotice.transform.localScale = Vector3.zero;
        ui.failNotice = Assets.UINode("FailNotice", canvas, 0, 200, typeof(Image));
        ui.failNotice.transform.localScale = Vector3.zero;
        ui.cinematicMask = Assets.UINode("CinematicMask", canvas, 0, 0).transform;
        // The top and bottom bars start flattened to zero height.
        Assets.UINode("Top", ui.cinematicMask, 0, 480, typeof(Image)).transform.localScale = new Vector3(1, 0, 1);
        Assets.UINode("Bottom", ui.cinematicMask, 0, -480, typeof(Image)).transform.localScale = new Vector3(1, 0, 1);
        Assets.UINode("Info", canvas, 0, 0);
        GameObject anchor = Assets.UINode("Anchor_FloatingDialog", canvas, 360, 300);
        ((RectTransform)anchor.transform).sizeDelta = new Vector2(600, 200);
        // x = 2820 is far past the canvas's 1920 width.
        ui.floatingDialog = Assets.UINode("FloatingDialog", canvas, 2820, 300).transform;
        Assets.UINode("Avatar", ui.floatingDialog, -250, 0, typeof(Image));
        Assets.UINode("Content", ui.floatingDialog, 50, 0, typeof(TextMeshProUGUI));
        // This list must be active in the hierarchy for Commands to accept card and place.
        ui.pawnDragList = Assets.UINode("PawnDragList", canvas, 0, -450).transform;
        ui.tempMenu = Assets.UINode("TempMenu", canvas, 0, 0).transform;
        ui.PlaceArea = Assets.UINode("PlaceArea", canvas, 0, 0);
        Assets.UINode("VisualRange", ui.PlaceArea.transform, 0, 0, typeof(Image));
        ui.PlaceArea.SetActive(false);
        ui.playButton = Assets.UINode("PlayButton", canvas, 860, -450, typeof(Image));
        // Play and pause share one spot; pause starts inactive, and Commands checks each button's
        // activeSelf before running play or pause.
        ui.pauseButton = Assets.UINode("PauseButton", canvas, 860, -450, typeof(Image));
        ui.pauseButton.SetActive(false);
        ui.removeButton = Assets.UINode("RemoveButton", canvas, 720, -450, typeof(Image));
        // Remove starts inactive, so the remove command is unavailable until the button is shown.
        ui.removeButton.SetActive(false);
        ui.pawnInfo = Assets.UINode("PawnInfo", canvas, -700, 0, typeof(Image)).transform;
        Assets.UINode("Avatar", ui.pawnInfo, 0, 150, typeof(Image));
        Transform stats = Assets.UINode("Stats", ui.pawnInfo, 0, 0).transform;
        foreach (string stat in new[] { "Name", "Shoot", "Charge", "Desc" })
        {
            // Each stat gets a child named Text that holds its TextMeshProUGUI.
            Assets.UINode("Text", Assets.UINode(stat, stats, 0, 0).transform, 0, 0, typeof(TextMeshProUGUI));
        }
        ui.pawnInfo.gameObject.SetActive(false);
    }
}
