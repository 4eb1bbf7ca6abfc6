using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a scene the way the player does and records what the game prints.
/// </summary>
public abstract class Game : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected Game()
    {
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.DoesNotContain("Exception:", Printed);
    }

    protected string Printed => output.ToString();

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Commands.Run(command);
        }
    }

    /// <summary>
    /// Boots the player on a scene and runs its first frame.
    /// </summary>
    protected static void Start(string scene, bool story = false)
    {
        globalvar.story = story;
        Program.Boot(scene);
        Engine.Frame();
    }

    /// <summary>
    /// Level_1 with its story skipped, as after a reset.
    /// </summary>
    protected static void StartLevel()
    {
        Start("Level_1");
    }

    protected static StrategyController Strategy => StrategyController.Instance;

    protected static Pawn_FriendlyBasic PawnAt(int index) => Strategy.pawns[index].GetComponent<Pawn_FriendlyBasic>();

    protected static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
}
