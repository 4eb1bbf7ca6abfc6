/*
 * Builds placeholder assets in code and registers each with Engine.AddAsset under the same paths
 * that Resources.Load calls elsewhere in the code ask for. Register is the single entry point. It
 * names layer 8, then adds blank audio clips, particle objects and cone sprites, then the prefabs.
 * Next it builds four pawns, each through Pawn, which registers both a prefab and its PawnData.
 * Last comes Level_1, which refers to those PawnData objects. Node and UINode are the shared
 * GameObject builders, also used by Scenes, and Controller, State and Curves set up animator
 * controllers and curve sets.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The assets Unity's editor would hold, made in code: blank placeholders for sounds, particles and
/// sprites, the prefabs, the pawns with their data, the animator controllers, curves and Level_1.
/// </summary>
public static class Assets
{
    /// <summary>
    /// Each name is registered as "Audios/&lt;name&gt;"; Commands loads "Audios/Click" from this
    /// set for its button sounds.
    /// </summary>
    public static readonly string[] Audios =
    {
        "Arrow Flying Past 7", "Body Fall 1", "Body Fall 2", "Body Fall 3", "Body Fall 9", "Click",
        "Ice Punch 2", "Ice Punch 3", "Ice Punch 4", "Lose sound 16", "Punch 13", "Punch 14", "Punch 15",
        "Punch 6", "Punch 7", "Punch 8", "Shadow Punch 4", "Simple Punch 18", "Simple Punch 19",
        "Simple Punch 20", "Stone 06", "Win sound 10", "Win sound 11", "Win sound 13", "Win sound 4"
    };

    /// <summary>
    /// Each name is registered as "Particles/&lt;name&gt;", a root GameObject carrying a
    /// ParticleSystem.
    /// </summary>
    public static readonly string[] Particles =
    {
        "BallBurstTrail", "CongratulationParticleL", "CongratulationParticleR", "HitEffect",
        "OnCaptureEffect", "OnGoalEffect", "OnLinkEffect", "PhantomExplodeEffect"
    };

    /// <summary>
    /// Order matters here: Prefabs/PhantomBall is added before the Phantom pawn is built, because
    /// Pawn looks that path up while building it, and the four PawnData objects exist before Level1
    /// puts them into the level.
    /// </summary>
    public static void Register()
    {
        // Layer 8 is the layer given to each pawn's disparea child and to the goal's GoalArea in
        // Scenes.
        Engine.layers[8] = "Displaceable";
        foreach (string clip in Audios)
        {
            // Every clip is a placeholder with a fixed length of half a second.
            Engine.AddAsset("Audios/" + clip, new AudioClip { length = 0.5f });
        }
        foreach (string particle in Particles)
        {
            Engine.AddAsset("Particles/" + particle, Node(particle, null, typeof(ParticleSystem)));
        }
        Engine.AddAsset("Images/TrafficCone/Cone_1", new Sprite());
        Engine.AddAsset("Images/TrafficCone/Cone_2", new Sprite());
        Engine.AddAsset("Prefabs/Cursor", Node("Cursor", null, typeof(SpriteRenderer)));
        // Ball and PhantomBall come from the same build; only the object name and the
        // Football.isPhantom flag differ.
        Engine.AddAsset("Prefabs/Ball", Ball(false));
        Engine.AddAsset("Prefabs/PhantomBall", Ball(true));
        Engine.AddAsset("Prefabs/PawnInfo", PawnInfo());
        Engine.AddAsset("Prefabs/PawnDragView", PawnDragView());

        // Arguments are name, id, description, shoot range, charge duration, then the dribble and
        // phantom flags; only the Dribbler can dribble and knock down, and only the Phantom gets a
        // PhantomBall component.
        PawnData striker = Pawn("Striker", 1, "Shoots far and hard.", 4f, 0.5f, false, false);
        PawnData passer = Pawn("Passer", 2, "Quick, short passes.", 4f, 0.3f, false, false);
        PawnData dribbler = Pawn("Dribbler", 3, "Carries the ball and knocks down who stands in the way.", 4f, 0.5f, true, false);
        PawnData phantom = Pawn("Phantom", 4, "Each kick sends two phantom balls too.", 4f, 0.5f, false, true);
        Engine.AddAsset("Levels/Level_1", Level1(striker, passer, dribbler, phantom));
    }

    /// <summary>
    /// A GameObject with the given components, under a parent or at the root.
    /// </summary>
    public static GameObject Node(string name, Transform parent, params Type[] components)
    {
        // The GameObject constructor attaches every listed type; with no types the object has only
        // its Transform.
        var go = new GameObject(name, components);
        if (parent != null)
        {
            // Passing false keeps the object's local transform values instead of preserving its
            // world position, so positions set afterwards are relative to the parent.
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    public static GameObject UINode(string name, Transform parent, float x, float y, params Type[] components)
    {
        // RectTransform goes first in the type list, so every UI node has one in front of the
        // requested components; a call with no extra types gives a bare RectTransform node.
        var types = new Type[components.Length + 1];
        types[0] = typeof(RectTransform);
        components.CopyTo(types, 1);
        GameObject go = Node(name, parent, types);
        // Set after parenting, so x and y are offsets from the parent; Scenes passes 960, 540 for
        // the root Canvas.
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// The states are added to the controller's list in argument order.
    /// </summary>
    public static RuntimeAnimatorController Controller(params RuntimeAnimatorController.State[] states)
    {
        var controller = new RuntimeAnimatorController();
        controller.states.AddRange(states);
        return controller;
    }

    /// <summary>
    /// Trigger stays null unless one is given; of the states built here, only the pawn's Shoot
    /// state has one.
    /// </summary>
    public static RuntimeAnimatorController.State State(string name, float length, string trigger = null)
    {
        return new RuntimeAnimatorController.State { name = name, length = length, trigger = trigger };
    }

    public static Curves Curves(GameObject go)
    {
        Curves curves = go.AddComponent<Curves>();
        // Keys are time then value: ball movement falls from 1 at time 0 to 0.4 at time 1, and
        // pawn movement and ball height both peak at time 0.5 (1, against 0.6 and 0 at their
        // ends). The anim speed factor rises from 0.5 at 0.1 to 1 at 2, and the Level_1 camera
        // focus goes from 5 to 3.5.
        curves.curve_BallMovement = new AnimationCurve(new Keyframe(0, 1f), new Keyframe(1, 0.4f));
        curves.curve_PawnMovement = new AnimationCurve(new Keyframe(0, 0.6f), new Keyframe(0.5f, 1f), new Keyframe(1, 0.6f));
        curves.curve_PawnAnimSpeedFactor = new AnimationCurve(new Keyframe(0.1f, 0.5f), new Keyframe(2, 1f));
        curves.curve_BallHeight = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1f), new Keyframe(1, 0));
        curves.cameraFocus_Level1 = new AnimationCurve(new Keyframe(0, 5f), new Keyframe(1, 3.5f));
        return curves;
    }

    static GameObject Ball(bool isPhantom)
    {
        // The ball's radius of 0.2 is half the 0.4 given to pawn bodies.
        GameObject ball = Node(isPhantom ? "PhantomBall" : "Ball", null, typeof(CircleCollider2D));
        ball.tag = "Ball";
        ball.GetComponent<CircleCollider2D>().radius = 0.2f;
        GameObject sprite = Node("Sprite", ball.transform, typeof(Animator), typeof(SpriteRenderer));
        // Three states with no trigger names, so none of them is tied to a trigger in the
        // controller.
        sprite.GetComponent<Animator>().runtimeAnimatorController = Controller(State("OnHit_S", 0.2f), State("OnHit_L", 0.3f), State("OnSlowed", 0.3f));
        Football football = ball.AddComponent<Football>();
        football.spriteHolder = sprite.transform;
        // A speed of 6 matches the shoot_Speed that every pawn gets in Pawn.
        football.curSpeed = 6f;
        football.isPhantom = isPhantom;
        return ball;
    }

    static GameObject PawnInfo()
    {
        GameObject info = UINode("PawnInfo", null, 0, 0, typeof(PawnInfoView));
        PawnInfoView view = info.GetComponent<PawnInfoView>();
        // The charge slider sits 40 units below the view's centre and the state icon 60 above it;
        // both lines start at the centre.
        view.chargeSlider = UINode("ChargeSlider", info.transform, 0, -40, typeof(Slider)).transform;
        view.targetLine = UINode("TargetLine", info.transform, 0, 0).transform;
        view.chargeLine = UINode("ChargeLine", info.transform, 0, 0).transform;
        view.stateIcon = UINode("StateIcon", info.transform, 0, 60).transform;
        foreach (string icon in new[] { "Focus", "Alert", "Control" })
        {
            // Each icon starts at zero scale, which hides it while leaving it active.
            UINode(icon, view.stateIcon, 0, 0, typeof(Image)).transform.localScale = Vector3.zero;
        }
        return info;
    }

    static GameObject PawnDragView()
    {
        // The Mask sits on the 120 by 160 card, so the UI mask clips child images to that
        // rectangle.
        GameObject card = UINode("PawnDragView", null, 0, 0, typeof(Image), typeof(Mask), typeof(PawnDragView));
        ((RectTransform)card.transform).sizeDelta = new Vector2(120, 160);
        PawnDragView view = card.GetComponent<PawnDragView>();
        view.avatar = UINode("Avatar", card.transform, 0, 0, typeof(Image)).transform;
        view.frame = UINode("Frame", card.transform, 0, 0, typeof(Image)).transform;
        // The arrow sits 96 units above the card's centre and starts inactive.
        view.arrow = UINode("Arrow", card.transform, 0, 96, typeof(Image)).transform;
        view.arrow.gameObject.SetActive(false);
        view.mask = UINode("Mask", card.transform, 0, 0, typeof(Image)).transform;
        return card;
    }

    /// <summary>
    /// A friendly pawn prefab and its PawnData, both named after the pawn.
    /// </summary>
    static PawnData Pawn(string name, int id, string description, float shootRange, float chargeDuration, bool dribbles, bool phantom)
    {
        GameObject pawn = Node(name, null, typeof(CircleCollider2D));
        pawn.tag = "Pawn";
        CircleCollider2D body = pawn.GetComponent<CircleCollider2D>();
        // The body is a trigger of radius 0.4, the same size Scenes gives each hostile body.
        body.isTrigger = true;
        body.radius = 0.4f;

        GameObject sprite = Node("Sprite", pawn.transform, typeof(Animator), typeof(PawnAnimEvent), typeof(SpriteRenderer));
        // The Shoot state is fired by its "Shoot" trigger and carries ShootBehaviour. Its events
        // call OnShoot at 0.2 s and OnShootGoal at 0.3 s into the 0.5 s state, on the Sprite
        // object, which carries PawnAnimEvent.
        RuntimeAnimatorController.State shoot = State("Shoot", 0.5f, "Shoot");
        shoot.behaviours = new StateMachineBehaviour[] { ScriptableObject.CreateInstance<ShootBehaviour>() };
        shoot.events = new[] { new AnimationEvent { time = 0.2f, functionName = "OnShoot" }, new AnimationEvent { time = 0.3f, functionName = "OnShootGoal" } };
        sprite.GetComponent<Animator>().runtimeAnimatorController = Controller(shoot);
        Node("Shadow", pawn.transform, typeof(SpriteRenderer));

        // disparea is a radius-1 trigger on layer 8, built inactive and handed to the pawn
        // component as f.disparea.
        GameObject disparea = Node("disparea", pawn.transform, typeof(CircleCollider2D));
        disparea.layer = 8;
        disparea.GetComponent<CircleCollider2D>().isTrigger = true;
        disparea.GetComponent<CircleCollider2D>().radius = 1f;
        disparea.SetActive(false);

        // ShootRange and AlertRange hang under visualRange, which the component keeps as its
        // visualRange.
        GameObject visualRange = Node("visualRange", pawn.transform);
        Node("ShootRange", visualRange.transform, typeof(MeshFilter), typeof(CircleVisualRange));
        Node("AlertRange", visualRange.transform, typeof(MeshFilter), typeof(CircleVisualRange));

        Pawn_FriendlyBasic f = pawn.AddComponent<Pawn_FriendlyBasic>();
        f.shoot_Range = shootRange;
        // Every pawn shares these values; only range, charge time and the two flags vary between
        // pawns.
        f.shoot_Strength = 0.6f;
        f.shoot_Speed = 6f;
        f.chargeDuration = chargeDuration;
        f.speed = 2f;
        f.alert_range = 2.5f;
        f.threat_range = 1.2f;
        f.canChaseBall = true;
        f.canDribble = dribbles;
        // Knockdown goes with dribbling, since both come from the same flag.
        f.canKnockdown = dribbles;
        // Dribble range copies shoot range, which is 4 for each pawn built in Register.
        f.dribbleRange = shootRange;
        f.defaultSearchMode = global::Pawn.PawnSearchMode.NearestMixed;
        f.disparea = disparea;
        f.visualRange = visualRange.transform;
        if (phantom)
        {
            // Reached only for the Phantom; it depends on Register having added
            // Prefabs/PhantomBall first.
            pawn.AddComponent<PhantomBall>().phantom = Resources.Load<GameObject>("Prefabs/PhantomBall");
        }
        // The prefab is registered under Prefabs/Pawns/<name> as well as being referenced by the
        // PawnData.
        Engine.AddAsset("Prefabs/Pawns/" + name, pawn);

        PawnData data = ScriptableObject.CreateInstance<PawnData>();
        data.pid = id;
        data.pname = name;
        data.pavatar = new Sprite();
        data.pprefab = pawn;
        // Range and charge time are stored as strings formatted with the current culture: 4f gives
        // "4", and 0.3f gives "0.3" where the decimal separator is a point and "0,3" where it is a
        // comma.
        data.pshootrange = shootRange.ToString();
        data.pchargetime = chargeDuration.ToString();
        data.pdesc = description;
        Engine.AddAsset("PawnData/" + name, data);
        return data;
    }

    /// <summary>
    /// When no options are passed, params supplies an empty array rather than null, and ShowLine
    /// and NextLine treat that the same as having no options.
    /// </summary>
    static ScriptLine Line(string speaker, string content, bool left, params ScriptOption[] options)
    {
        return new ScriptLine { name = speaker, content = content, left = left, sprite = new Sprite(), options = options };
    }

    static LevelData Level1(PawnData striker, PawnData passer, PawnData dribbler, PawnData phantom)
    {
        // extra is reached only through the "Yes, please" option; after its two lines the script
        // runs out and the game starts.
        NovelScript extra = ScriptableObject.CreateInstance<NovelScript>();
        extra.lines = new[]
        {
            Line("Coach", "Their defender patrols the left. Keep the chain away from him.", true),
            Line("Striker", "Understood.", false)
        };
        NovelScript story = ScriptableObject.CreateInstance<NovelScript>();
        // Choosing "No, let's play" has a null result, so ChooseOption advances past this third
        // and last line and the game starts.
        story.lines = new[]
        {
            Line("Coach", "Welcome to the pitch.", true),
            Line("Striker", "I have the ball. Who takes my pass?", false),
            Line("Coach", "Shall I explain the defence?", true,
                new ScriptOption { label = "Yes, please", result = extra },
                new ScriptOption { label = "No, let's play" })
        };
        // The delays run one after another: the first tip shows 1 s after the game starts and the
        // second 3 s after that, 4 s in.
        PopupScript popups = ScriptableObject.CreateInstance<PopupScript>();
        popups.lines = new[]
        {
            new PopupLine { sprite = new Sprite(), content = "Drag a card onto the pitch to place a pawn.", delay = 1f },
            new PopupLine { sprite = new Sprite(), content = "Press play when the chain reaches the goal.", delay = 3f }
        };

        LevelData level = ScriptableObject.CreateInstance<LevelData>();
        level.storyScript = story;
        level.popupScript = popups;
        // The striker is the one pawn placed at the start, at (-6, 0); the other three are offered
        // as cards.
        level.pawns = new[] { new PawnStatus { pawnData = striker, pawnPosition = new Vector2(-6, 0) } };
        level.pawnOptions = new[] { passer, dribbler, phantom };
        return level;
    }
}
