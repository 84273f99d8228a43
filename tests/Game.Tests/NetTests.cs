using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Round trips through Net_ST and NetSocket to the server stand-in.</summary>
public class NetTests
{
    public class Receiver : MonoBehaviour_Event
    {
        public readonly List<MSG_TYPE> types = new List<MSG_TYPE>();
        public readonly List<object> messages = new List<object>();
        /// <summary>
        /// Both lists grow together, so the same index gives an event's type and payload. Last
        /// depends on this.
        /// </summary>
        public override void Event(MSG_TYPE _msg_type, object _msg)
        {
            types.Add(_msg_type);
            messages.Add(_msg);
        }
        public object Last(MSG_TYPE type)
        {
            // LastIndexOf finds the newest event of that type and returns null when there is none.
            int i = types.LastIndexOf(type);
            return i < 0 ? null : messages[i];
        }
    }

    static Receiver Connect()
    {
        World.Fresh();
        Receiver r = new GameObject("receiver").AddComponent<Receiver>();
        // Registered before Connect so the connect events are captured too.
        Net_ST.I.Register(r);
        Net_ST.I.Connect();
        Assert.True(World.Run(() => Net_ST.I.Get_State() == SOCKET_STATE.CONNECTED));
        return r;
    }

    static MSG_paser Await(Receiver r, MSG_TYPE type)
    {
        // Counting first makes the wait succeed only on a new event, not one left from an earlier
        // call.
        int seen = r.types.Count(t => t == type);
        Assert.True(World.Run(() => r.types.Count(t => t == type) > seen), "no " + type);
        return r.Last(type) as MSG_paser;
    }

    /// <summary>A new account signed up and logged in; the receiver gets the replies after it.</summary>
    static string JoinAndLogin(Receiver r, string prefix)
    {
        // SignUp's first element is taken as the uid.
        string uid = World.SignUp(prefix)[0];
        Net_ST.I.Register(r);
        return uid;
    }

    [Fact]
    public void JoinThenLoginDeliversTheLoginRecord()
    {
        Receiver r = Connect();
        string id = World.NewId("net");
        Net_ST.I.Call_Join(id, "pw", "", "q", "a", "google", "");
        string uid = Await(r, MSG_TYPE.JOIN).NextTocken();
        Assert.Equal(World.Server.State.FindByLoginId(id).Uid, uid);
        Net_ST.I.Call_Login(uid, "pw", "");
        MSG_paser login = Await(r, MSG_TYPE.LOGIN);
        Assert.Equal(uid, login.NextTocken());
        List<string> rest = new List<string>();
        // The loop stops on count alone, so if the record has fewer than 25 tokens the rest are
        // empty strings.
        for (string t = login.NextTocken(); rest.Count < 25; t = login.NextTocken()) rest.Add(t);
        Assert.Equal("0", rest[4]);                 // gold of a new account
        Assert.Contains(":", rest[6]);              // heart is count:time
    }

    [Fact]
    public void AValueSetIsReadBack()
    {
        Receiver r = Connect();
        JoinAndLogin(r, "val");
        Net_ST.I.Call_PrivateValSet("gold", "120");
        Await(r, MSG_TYPE.VALUE_SET);
        Net_ST.I.Call_PrivateValGet("gold");
        Assert.Equal("120", Await(r, MSG_TYPE.VALUE_GET).GetText());
    }

    [Fact]
    public void AReplyWithABadChunkRaisesDetectHacking()
    {
        Receiver r = Connect();
        string uid = JoinAndLogin(r, "chunk");
        Net_ST.I.Call_PrivateValGet("gold");
        Await(r, MSG_TYPE.VALUE_GET);
        World.Server.SendTo(uid, "ge|12345|999");
        Assert.True(World.Run(() => r.types.Contains(MSG_TYPE.DETECT_HACKING)));
        Assert.Contains(MSG_TYPE.SERVER_MSG_BAD_CHUNK, r.types);
    }

    [Fact]
    public void ARequestAfterADroppedConnectionIsReplayedAfterAnAutomaticLogin()
    {
        Receiver r = Connect();
        string uid = JoinAndLogin(r, "drop");
        World.Server.DropConnections();
        Assert.True(World.Run(() => Net_ST.I.Get_State() == SOCKET_STATE.DISCONNECT));
        // Sent while DISCONNECT. The reply, the stored "77", and the uid showing online again
        // together show the request went through after reconnecting.
        Net_ST.I.Call_PrivateValSet("gold", "77");
        Await(r, MSG_TYPE.VALUE_SET);
        var account = World.Server.State.FindByUid(uid);
        Assert.Equal("77", World.Server.State.GetValue(account, "gold"));
        Assert.True(World.Server.IsOnline(uid));
    }

    [Fact]
    public void AnErrorFromTheServerClosesAndReconnects()
    {
        Receiver r = Connect();
        string uid = JoinAndLogin(r, "err");
        int connects = r.types.Count(t => t == MSG_TYPE.SERVER_CONNECT);
        // Both event type 1003 and CONNECT_BREAK are expected. Afterwards the socket is CONNECTED
        // again but the uid is no longer online on the server.
        World.Server.SendTo(uid, "ERR|3");
        Assert.True(World.Run(() => r.types.Count(t => t == MSG_TYPE.SERVER_CONNECT) > connects));
        Assert.Contains((MSG_TYPE)1003, r.types);
        Assert.Contains(MSG_TYPE.CONNECT_BREAK, r.types);
        Assert.Equal(SOCKET_STATE.CONNECTED, Net_ST.I.Get_State());
        Assert.False(World.Server.IsOnline(uid));
    }
}
