// The start: stands in for the engine loading the boot scene, then runs frames.
using System;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("player: the boot is not joined yet");
            return 0;
        }
    }
}
