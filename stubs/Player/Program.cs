// The start: stands in for the engine loading the boot scene, then runs frames until
// Application.Quit or the frame limit given as the first argument.
using System;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int maxFrames = args.Length > 0 ? int.Parse(args[0]) : 600;
            EngineLoop.FrameSleepMs = 5;
            Application.SceneLoaded += name => Debug.Log("scene " + name + ": its objects are engine data that is not here");
            Boot.Build();
            int frames = EngineLoop.RunUntilQuit(maxFrames);
            Debug.Log("player: stopped after " + frames + " frames" + (EngineLoop.QuitRequested ? " (quit)" : ""));
            return 0;
        }
    }
}
