using System;
using UnityEngine;

/// <summary>
/// The start: registers the assets and scenes, starts MainMenu and reads one command a line until quit or end of input.
/// </summary>
public static class Program
{
    /// <summary>
    /// Resets the engine, registers everything and starts the given scene.
    /// </summary>
    public static void Boot(string scene)
    {
        Engine.Reset();
        Assets.Register();
        Scenes.Register();
        Engine.Start(scene);
    }

    public static void Main()
    {
        Boot("MainMenu");
        Console.WriteLine(Commands.Help);
        string line;
        while ((line = Console.ReadLine()) != null && Commands.Run(line))
        {
        }
    }
}
