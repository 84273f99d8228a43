// Stand-in for the game's socket server (PROTOCOL.md): a TCP listener on 127.0.0.1, one thread per
// connection, 0x00-framed UTF-8 requests checked by their chunk and answered in order from the
// in-memory state (State.cs). Embeddable: tests create a Server, Start(0) and read Port.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    // One client connection and the session bound to it.
    public class Connection
    {
        internal TcpClient Client;
        internal NetworkStream Stream;
        internal readonly object WriteLock = new object();
        internal volatile bool Closed;

        public Account Account;   // the logged-in account, null without a session
        public string RemoteEndPoint;

        public void Send(string text)
        {
            if (Closed) return;
            byte[] frame = Protocol.Frame(text);
            try
            {
                lock (WriteLock)
                {
                    Stream.Write(frame, 0, frame.Length);
                    Stream.Flush();
                }
            }
            catch
            {
                Close();
            }
        }

        public void Close()
        {
            Closed = true;
            try { Client.Close(); }
            catch { }
        }
    }

    public partial class Server
    {
        public ServerState State { get; private set; }

        // When false, the chunk token of a request is read and skipped without checking it.
        public bool VerifyChunk = true;

        // Writes every request and reply to the console (the console program turns it on).
        public bool Verbose;

        public int Port { get; private set; }

        TcpListener listener;
        Thread acceptThread;
        volatile bool running;
        readonly List<Connection> connections = new List<Connection>();
        readonly List<Thread> threads = new List<Thread>();

        // uid -> the connection holding that account's session
        readonly Dictionary<string, Connection> sessions = new Dictionary<string, Connection>();

        public Server() : this(new ServerState()) { }

        public Server(ServerState state)
        {
            State = state;
        }

        // Listens on 127.0.0.1:port (0 = a free port) and returns the bound port.
        public int Start(int port)
        {
            if (running)
                return Port;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            running = true;
            acceptThread = new Thread(AcceptLoop);
            acceptThread.IsBackground = true;
            acceptThread.Name = "GameServer accept";
            acceptThread.Start();
            return Port;
        }

        public void Stop()
        {
            if (!running)
                return;
            running = false;
            try { listener.Stop(); }
            catch { }

            List<Connection> open;
            lock (connections) { open = new List<Connection>(connections); }
            foreach (Connection c in open)
                c.Close();

            try { acceptThread.Join(2000); }
            catch { }
            List<Thread> list;
            lock (connections) { list = new List<Thread>(threads); }
            foreach (Thread t in list)
            {
                try { t.Join(2000); }
                catch { }
            }
            lock (State.Sync) { sessions.Clear(); }
        }

        // Is the account connected with a session now?
        public bool IsOnline(string uid)
        {
            lock (State.Sync) { return uid != null && sessions.ContainsKey(uid); }
        }

        public int ConnectionCount
        {
            get { lock (connections) { return connections.Count; } }
        }

        // Copy of every request frame received so far.
        public List<string> ReceivedRequests()
        {
            lock (State.Sync) { return new List<string>(State.Requests); }
        }

        // Sends a server-initiated ERR|code / MSG|code (with extra tokens) to the account's connection.
        public bool SendTo(string uid, string text)
        {
            Connection c;
            lock (State.Sync)
            {
                if (uid == null || !sessions.TryGetValue(uid, out c))
                    return false;
            }
            c.Send(text);
            return true;
        }

        // Closes every connection (as if the network dropped); state and accounts stay.
        public void DropConnections()
        {
            List<Connection> open;
            lock (connections) { open = new List<Connection>(connections); }
            foreach (Connection c in open)
                c.Close();
        }

        void AcceptLoop()
        {
            while (running)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch
                {
                    if (!running) return;
                    continue;
                }
                client.NoDelay = true;
                Connection c = new Connection();
                c.Client = client;
                c.Stream = client.GetStream();
                try { c.RemoteEndPoint = client.Client.RemoteEndPoint.ToString(); }
                catch { c.RemoteEndPoint = "?"; }

                Thread t = new Thread(() => ConnectionLoop(c));
                t.IsBackground = true;
                t.Name = "GameServer client";
                lock (connections)
                {
                    connections.Add(c);
                    threads.Add(t);
                }
                t.Start();
            }
        }

        void ConnectionLoop(Connection c)
        {
            Protocol.FrameReader reader = new Protocol.FrameReader();
            byte[] buffer = new byte[8192];
            try
            {
                while (running && !c.Closed)
                {
                    int read = c.Stream.Read(buffer, 0, buffer.Length);
                    if (read <= 0)
                        break;
                    foreach (string frame in reader.Feed(buffer, read))
                    {
                        if (frame.Length == 0)
                            continue;   // keep-alive
                        HandleFrame(c, frame);
                        if (c.Closed)
                            break;
                    }
                }
            }
            catch
            {
            }
            c.Close();
            lock (State.Sync) { Unbind(c); }
            lock (connections)
            {
                connections.Remove(c);
                threads.Remove(Thread.CurrentThread);
            }
        }

        void HandleFrame(Connection c, string frame)
        {
            if (Verbose) Console.WriteLine("<- " + frame);
            string reply;
            lock (State.Sync)
            {
                State.Requests.Add(frame);
                try
                {
                    reply = Process(c, frame);
                }
                catch (Exception e)
                {
                    Console.WriteLine("game server: " + e);
                    reply = "MSG|10";
                }
            }
            if (reply != null)
            {
                if (Verbose) Console.WriteLine("-> " + reply);
                c.Send(reply);
            }
        }

        // ---- sessions (called with State.Sync held) ----

        void Bind(Connection c, Account a)
        {
            Connection old;
            if (sessions.TryGetValue(a.Uid, out old) && old != c)
            {
                old.Account = null;
                old.Send("ERR|4");
            }
            Unbind(c);
            c.Account = a;
            sessions[a.Uid] = c;
        }

        void Unbind(Connection c)
        {
            if (c.Account == null)
                return;
            Connection cur;
            if (sessions.TryGetValue(c.Account.Uid, out cur) && cur == c)
                sessions.Remove(c.Account.Uid);
            c.Account = null;
        }
    }
}
