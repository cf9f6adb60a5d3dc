using System;
using UnityEngine.StandIn;

/// <summary>
/// Plays the engine's part: boots the game's assembly, loads the first scene (or the scene named
/// second on the command line) and runs frames until the game quits or the number of frames given
/// first on the command line has run.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;

        Scenes.Register();
        Runtime.Boot(typeof(Init).Assembly);
        Runtime.LoadFirstScene(args.Length > 1 ? args[1] : Scenes.FirstScene);
        int ran = Runtime.Run(frames);
        Console.WriteLine("Ran {0} frames", ran);
        return 0;
    }
}
