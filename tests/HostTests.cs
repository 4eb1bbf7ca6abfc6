/*
 * Calls components directly on hand-built objects for jobs no text command reaches: sounds and
 * their cleanup, range meshes and rings, the animation tester, a contact printer and the brother
 * pawn. Each test boots a scene through the Game base, wires private fields with
 * Scenes.SetPrivate, lets time pass with wait and then asserts. Sources queries live audio sources
 * on every read, so it reflects objects destroyed in between.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs with no command, driven through the calls the host makes on a scene object.
/// </summary>
public class HostTests : Game
{
    static AudioClip Clip(string name) => Resources.Load<AudioClip>("Audios/" + name);

    /// <summary>
    /// The first test reads indices 0, 1 and 2 as the three sounds in the order they were started.
    /// </summary>
    static AudioSource[] Sources => Object.FindObjectsOfType<AudioSource>();

    [Fact]
    public void SoundsPlayAndTheirObjectsGoWhenTheyEnd()
    {
        Start("LevelSelection");
        SFXManager.Instance.PlaySFX_Random(new[] { Clip("Punch 6"), Clip("Punch 7") });
        SFXManager.Instance.PlaySFX(Clip("Punch 8"), 0.3f);
        new GameObject("Player").AddComponent<SFXPlayer>().PlaySFX_RandomPitch(Clip("Stone 06"));
        Assert.Equal(3, Sources.Length);
        Assert.Contains(Sources[0].clip.name, new[] { "Punch 6", "Punch 7" });
        Assert.Equal(0.3f, Sources[1].volume);
        Assert.InRange(Sources[2].pitch, 0.9f, 1.1f);
        Assert.InRange(Sources[2].volume, 0.5f, 0.6f);
        Assert.True(Sources.All(s => s.isPlaying));

        // The clip objects must still exist at 0.4 s and, with their sources and the SFX object,
        // be gone by 0.6 s.
        Run("wait 0.4");
        Assert.Equal(3, GameObject.FindObjectsOfType<AudioClipManager>().Length);
        Run("wait 0.2");
        Assert.Empty(Sources);
        Assert.Null(GameObject.Find("SFX"));
    }

    [Fact]
    public void RangeVisualsBuildAndClearTheirShapes()
    {
        StartLevel();
        CircleVisualRange range = new GameObject("Range", typeof(MeshFilter)).AddComponent<CircleVisualRange>();
        range.DrawRange(3);
        Mesh mesh = range.GetComponent<MeshFilter>().mesh;
        // The expected counts fit a centre vertex plus 12 rings of 6k vertices, 1 + 6·78 = 469,
        // and 6·12² = 864 triangles of three indices each.
        Assert.Equal(1 + 6 * 78, mesh.vertices.Length);
        Assert.Equal(3 * 6 * 12 * 12, mesh.triangles.Length);
        Assert.Equal(3f, mesh.vertices.Max(v => v.magnitude), 3);
        range.ClearRange();
        Assert.Null(range.GetComponent<MeshFilter>().mesh);

        GameObject ring = new GameObject("Ring", typeof(LineRenderer));
        Circle circle = ring.AddComponent<Circle>();
        Scenes.SetPrivate(circle, "radius", 2f);
        Scenes.SetPrivate(circle, "width", 0.1f);
        Run("wait 0.1");
        LineRenderer line = ring.GetComponent<LineRenderer>();
        Assert.Equal(13, line.positionCount);
        Assert.Equal(new Vector3(0, 2, 0), line.GetPosition(0));
        // Position 3 at (2, 0) after position 0 at (0, 2) means 30° steps clockwise from the top;
        // 12 steps plus a closing point equal to the first give 13.
        Assert.Equal(new Vector3(2, 0, 0), line.GetPosition(3));
        Assert.Equal(line.GetPosition(0), line.GetPosition(12));
        Assert.Equal(0.1f, line.startWidth);

        Strategy.pawns[0].GetComponent<Pawn>().infoView.GetComponent<PawnInfoView>().DrawRange();
        // Gizmos here only stores values, so this reads the last colour DrawRange set.
        Assert.Equal(new Color(0, 0, 1, 0.5f), Gizmos.color);
    }

    [Fact]
    public void DebugHelpersSetTheAnimatorAndPrintOnContact()
    {
        StartLevel();
        GameObject tester = new GameObject("Tester");
        Animator anim = tester.AddComponent<Animator>();
        Slider speed = tester.AddComponent<Slider>();
        Slider strength = tester.AddComponent<Slider>();
        Toggle moving = tester.AddComponent<Toggle>();
        AnimationTester animationTester = tester.AddComponent<AnimationTester>();
        Scenes.SetPrivate(animationTester, "anim", anim);
        Scenes.SetPrivate(animationTester, "s1", speed);
        Scenes.SetPrivate(animationTester, "s2", strength);
        Scenes.SetPrivate(animationTester, "t1", moving);
        speed.value = 0.7f;
        strength.value = 0.2f;
        moving.isOn = true;
        animationTester.ChangeSpeed();
        animationTester.ChangeStrength();
        animationTester.ChangeIsMoving();
        Assert.Equal(0.7f, anim.GetFloat("SpeedFactor"));
        Assert.Equal(0.2f, anim.GetFloat("ShootStrength"));
        Assert.True(anim.GetBool("IsMoving"));

        GameObject probe = new GameObject("Probe", typeof(CircleCollider2D), typeof(Testc));
        // The probe touches the ball's start spot, then the striker's at x −6; each contact is
        // expected to print its own marker.
        probe.transform.position = new Vector3(-5.5f, 0, 0);
        Run("wait 0.1");
        Assert.Contains("54321", Printed);
        probe.transform.position = new Vector3(-6, 0, 0);
        Run("wait 0.1");
        Assert.Contains("12345", Printed);
    }

    [Fact]
    public void TheBrotherNeverRunsTheBasePawnLogic()
    {
        StartLevel();
        GameObject brother = new GameObject("Brother");
        new GameObject("Sprite", typeof(Animator)).transform.SetParent(brother.transform);
        new GameObject("Shadow").transform.SetParent(brother.transform);
        brother.transform.position = new Vector3(-5.5f, 1, 0);
        Pawn_FriendlyBrother pawn = brother.AddComponent<Pawn_FriendlyBrother>();
        // The brother stands 1 unit from the ball's start spot with a threat range of 0.1, yet is
        // expected to keep Threat after half a second.
        pawn.state = Pawn.PawnState.Threat;
        pawn.threat_range = 0.1f;
        Run("wait 0.5");
        Assert.Equal(Pawn.PawnState.Threat, pawn.state);
    }
}
