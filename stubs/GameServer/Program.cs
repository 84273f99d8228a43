// Stand-in for the game's socket server (PROTOCOL.md): the console program. Listens on 127.0.0.1
// on the port given as the first argument (default 7777) until it is stopped.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 7777;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.WriteLine("usage: GameServer [port]");
                return 1;
            }

            Server server = new Server();
            server.Verbose = Environment.GetEnvironmentVariable("GAME_SERVER_QUIET") == null;
            int bound = server.Start(port);
            Console.WriteLine("game server stand-in listening on 127.0.0.1:" + bound);

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
            stop.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
