/*
 * Keeps one connection at a time, tied to the generation number m_gen. Connect starts a reader
 * thread for the current generation, and Dispatch drains m_queue on the main thread, skipping
 * items whose generation is no longer current. Closing bumps the generation, so late results of an
 * old connection never reach Net_ST.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

// The socket transport under Net_ST (PROTOCOL.md sections 1 and 2).
// Frames are UTF-8 text ended by one 0x00 byte; an empty frame is a keep-alive.
// Requests of the form "cmd||rest" go out as "cmd|<GetHash(rest)>|rest".
// Network I/O runs on a background thread; every call back into Net_ST is made on the main thread
// (from Update, or from work posted to the engine loop), in arrival order.
public class NetSocket : MonoBehaviour
{
	public const int DEFAULT_PORT = 7777;
	public const int CONNECT_TIMEOUT_MS = 10000;

	public string m_LANG = "korean";

	/// <summary>
	/// Set to CONNECTED only in Dispatch, on the main thread; until then Sand drops every request.
	/// </summary>
	private volatile SOCKET_STATE m_state = SOCKET_STATE.DISCONNECT;
	public SOCKET_STATE STATE { get { return m_state; } }

	enum ITEM { STATE, CONNECTED, FAILED, LOST, FRAME }

	/// <summary>
	/// Queued work for Dispatch; state is read only for STATE items, and text only for FRAME items.
	/// </summary>
	class Item
	{
		public int gen;		// connection generation; -1 = always delivered
		public ITEM kind;
		public SOCKET_STATE state;
		public string text;
	}

	private readonly object m_lock = new object();
	private readonly object m_writeLock = new object();
	private readonly Queue<Item> m_queue = new Queue<Item>();
	private int m_gen;
	private TcpClient m_client;
	private NetworkStream m_stream;

	void Awake()
	{
		// The object outlives scene loads, so the connection is kept when the scene changes.
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		Dispatch();
	}

	void OnDestroy()
	{
		CloseConnection();
	}

	void OnApplicationQuit()
	{
		CloseConnection();
	}

	// Reads the endpoint: GAME_SERVER ("host:port") when set, else ServerManager's serverURL on 7777.
	public static void GetEndpoint(out string host, out int port)
	{
		host = null;
		port = DEFAULT_PORT;
		string setting = Environment.GetEnvironmentVariable("GAME_SERVER");
		if (!string.IsNullOrEmpty(setting))
		{
			// Splits at the last colon: "server:9000" gives host "server" and port 9000, while
			// "server" or "server:x" is taken whole as the host on port 7777; a colon at index 0
			// does not count.
			int colon = setting.LastIndexOf(':');
			int p;
			if (colon > 0 && int.TryParse(setting.Substring(colon + 1), out p))
			{
				host = setting.Substring(0, colon);
				port = p;
			}
			else
			{
				host = setting;
			}
			return;
		}
		if (ServerManager.Instance != null)
			host = ServerManager.Instance.serverURL;
	}

	public void Connect()
	{
		// Only from DISCONNECT, so a Connect while one is running or open does nothing.
		if (m_state != SOCKET_STATE.DISCONNECT)
			return;

		int gen;
		lock (m_lock)
		{
			// The reader thread keeps this generation; a later close or failure bumps m_gen and so
			// voids what that thread posts.
			gen = ++m_gen;
			m_state = SOCKET_STATE.CONNECTING;
			Enqueue(-1, ITEM.STATE, SOCKET_STATE.CONNECTING, null);
		}

		RefreshLang();

		string host;
		int port;
		// A failing lookup leaves host null, which Run turns into a FAILED item.
		try { GetEndpoint(out host, out port); }
		catch { host = null; port = DEFAULT_PORT; }

		Thread thread = new Thread(() => Run(gen, host, port));
		thread.IsBackground = true;
		thread.Name = "NetSocket";
		thread.Start();
	}

	public void CloseSocket()
	{
		bool changed = CloseConnection();
		// Queues DISCONNECT only on a real change, so closing twice reports it once.
		if (changed)
		{
			lock (m_lock)
			{
				Enqueue(-1, ITEM.STATE, SOCKET_STATE.DISCONNECT, null);
			}
		}
	}

	// Closes the connection, drops what it queued and sets DISCONNECT; true when the state changed.
	private bool CloseConnection()
	{
		TcpClient client;
		bool changed;
		lock (m_lock)
		{
			// Voids the reader thread's later posts, including the LOST it posts when the closed
			// stream makes Read fail.
			m_gen++;
			client = m_client;
			m_client = null;
			m_stream = null;
			changed = m_state != SOCKET_STATE.DISCONNECT;
			m_state = SOCKET_STATE.DISCONNECT;

			// Keeps only the generation -1 state items, in order, and drops frames and results of
			// the closed connection.
			int count = m_queue.Count;
			for (int i = 0; i < count; i++)
			{
				Item item = m_queue.Dequeue();
				if (item.gen == -1)
					m_queue.Enqueue(item);
			}
		}
		if (client != null)
		{
			try { client.Close(); }
			catch { }
		}
		return changed;
	}

	public string Sand(string msg)
	{
		if (msg == null)
			msg = string.Empty;

		// The return value is the command name, the text before the first pipe, whether or not
		// anything was sent.
		int first = msg.IndexOf('|');
		string cmd = first < 0 ? msg : msg.Substring(0, first);

		try
		{
			NetworkStream stream;
			lock (m_lock) { stream = m_stream; }

			if (m_state != SOCKET_STATE.CONNECTED || stream == null)
			{
				Debug.Log("NetSocket.Sand : not connected, dropped " + cmd);
				return cmd;
			}

			string wire = msg;
			// Only a pipe right after the command adds the hash: "buy||3|1" goes out as "buy|<hash
			// of 3|1>|3|1", while "buy|3" goes unchanged.
			if (first >= 0 && first + 1 < msg.Length && msg[first + 1] == '|')
			{
				string rest = msg.Substring(first + 2);
				wire = cmd + "|" + Net_ST.I.GetHash(rest) + "|" + rest;
			}

			byte[] body = Encoding.UTF8.GetBytes(wire);
			byte[] frame = new byte[body.Length + 1];
			Buffer.BlockCopy(body, 0, frame, 0, body.Length);
			frame[body.Length] = 0;

			try
			{
				lock (m_writeLock)
				{
					stream.Write(frame, 0, frame.Length);
					stream.Flush();
				}
			}
			catch (Exception e)
			{
				Debug.Log("NetSocket.Sand : write failed " + e.Message);
				// A broken write closes the connection and reports DISCONNECT to Net_ST.
				CloseSocket();
			}
		}
		catch (Exception e)
		{
			Debug.Log("NetSocket.Sand : " + e.Message);
		}
		return cmd;
	}

	public bool IsTrueChunk(MSG_paser msg)
	{
		try
		{
			// The first token is the frame's hash and must match the hash of the text after it;
			// any exception counts as a mismatch.
			string c = msg.NextTocken();
			return c == Net_ST.I.GetHash(msg.GetText()).ToString();
		}
		catch
		{
			return false;
		}
	}

	private void RefreshLang()
	{
		try
		{
			if (GameManager.Instance == null)
				return;
			string lang = GameManager.Instance.selectLang.ToString().ToLower();
			// Any other language gives korean; an exception leaves m_LANG as it was.
			m_LANG = (lang == "korean" || lang == "chinese") ? lang : "korean";
		}
		catch
		{
		}
	}

	private void Enqueue(int gen, ITEM kind, SOCKET_STATE state, string text)
	{
		Item item = new Item();
		item.gen = gen;
		item.kind = kind;
		item.state = state;
		item.text = text;
		m_queue.Enqueue(item);
		// The engine stand-in runs posted work on the main thread at the start of the next frame,
		// so frames are delivered even when no Update reaches this object; Update drains as well.
		EngineLoop.Post(Dispatch);
	}

	private void Post(int gen, ITEM kind, string text)
	{
		lock (m_lock)
		{
			// A stale generation means the connection was closed or replaced, so the item is
			// dropped.
			if (gen != m_gen)
				return;
			Enqueue(gen, kind, SOCKET_STATE.DISCONNECT, text);
		}
	}

	// Background thread: connect with a timeout, then read frames until the connection ends.
	private void Run(int gen, string host, int port)
	{
		TcpClient client = null;
		try
		{
			if (string.IsNullOrEmpty(host))
				throw new Exception("no server host");

			client = new TcpClient();
			client.NoDelay = true;
			IAsyncResult ar = client.BeginConnect(host, port, null, null);
			if (!ar.AsyncWaitHandle.WaitOne(CONNECT_TIMEOUT_MS))
				throw new TimeoutException("connect timed out");
			client.EndConnect(ar);
		}
		catch (Exception e)
		{
			Debug.Log("NetSocket : connect to " + host + ":" + port + " failed: " + e.Message);
			if (client != null)
			{
				try { client.Close(); }
				catch { }
			}
			Post(gen, ITEM.FAILED, null);
			return;
		}

		NetworkStream stream;
		lock (m_lock)
		{
			// A close during the connect bumped the generation; the new client is closed and
			// nothing is reported.
			if (gen != m_gen)
			{
				try { client.Close(); }
				catch { }
				return;
			}
			m_client = client;
			m_stream = stream = client.GetStream();
			Enqueue(gen, ITEM.CONNECTED, SOCKET_STATE.CONNECTED, null);
		}

		List<byte> pending = new List<byte>();
		byte[] buffer = new byte[8192];
		try
		{
			while (true)
			{
				int read = stream.Read(buffer, 0, buffer.Length);
				if (read <= 0)
					break;

				// A frame can span reads: bytes up to each zero join pending and the tail waits
				// for the next read, so UTF-8 is decoded only on whole frames.
				int start = 0;
				for (int i = 0; i < read; i++)
				{
					if (buffer[i] != 0)
						continue;

					for (int j = start; j < i; j++)
						pending.Add(buffer[j]);
					start = i + 1;

					if (pending.Count > 0)
					{
						string text = Encoding.UTF8.GetString(pending.ToArray());
						Post(gen, ITEM.FRAME, text);
					}
					pending.Clear();
				}
				for (int j = start; j < read; j++)
					pending.Add(buffer[j]);
			}
		}
		catch
		{
		}
		// Reached on end of stream or a read error; Dispatch turns LOST into CloseSocket.
		Post(gen, ITEM.LOST, null);
	}

	// Main thread: hands queued frames and state changes to Net_ST in order.
	private void Dispatch()
	{
		// Handles at most 10000 items per call; the rest wait for the next Update or posted
		// Dispatch.
		for (int guard = 0; guard < 10000; guard++)
		{
			Item item;
			lock (m_lock)
			{
				if (m_queue.Count == 0)
					return;
				item = m_queue.Dequeue();
				if (item.gen != -1 && item.gen != m_gen)
					continue;
			}

			switch (item.kind)
			{
				case ITEM.STATE:
					Notify(item.state);
					break;

				case ITEM.CONNECTED:
					// State is set before the callbacks so handlers of SERVER_CONNECT can send at
					// once.
					m_state = SOCKET_STATE.CONNECTED;
					Notify(SOCKET_STATE.CONNECTED);
					Callback(MSG_TYPE.SERVER_CONNECT);
					break;

				case ITEM.FAILED:
					// Bumping the generation drops anything else queued from this failed attempt
					// before DISCONNECT and SERVER_NOTFOUND go out.
					lock (m_lock) { m_gen++; }
					m_state = SOCKET_STATE.DISCONNECT;
					Notify(SOCKET_STATE.DISCONNECT);
					Callback(MSG_TYPE.SERVER_NOTFOUND);
					break;

				case ITEM.LOST:
					Debug.Log("NetSocket : connection closed");
					CloseSocket();
					break;

				case ITEM.FRAME:
					// A throwing parser is only logged, so the rest of the queue is still
					// delivered.
					try { Net_ST.I.Receive_Parse(item.text); }
					catch (Exception e) { Debug.Log("NetSocket : Receive_Parse " + e.Message); }
					break;
			}
		}
	}

	private void Notify(SOCKET_STATE state)
	{
		try { Net_ST.I.SOCKET_MESSAGE(state); }
		catch (Exception e) { Debug.Log("NetSocket : SOCKET_MESSAGE " + e.Message); }
	}

	private void Callback(MSG_TYPE type)
	{
		try { Net_ST.I.CALLBACK_MESSAGE(type, string.Empty); }
		catch (Exception e) { Debug.Log("NetSocket : CALLBACK_MESSAGE " + e.Message); }
	}
}
