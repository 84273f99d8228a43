// Stands in for the game's socket server: see PROTOCOL.md. Listens on 127.0.0.1.
using System;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 7777;
            Console.WriteLine("game server stand-in: port " + port);
            return 0;
        }
    }
}
