// Stand-in for the game's socket server (PROTOCOL.md 3.F, 3.G): friends, random nick, the
// inviter (pa), the friend check and the ranking.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        string Friend(Connection c, List<string> args)
        {
            Account me = c.Account;
            string op = Arg(args, 0);
            string nick = Arg(args, 1);
            Account other = State.FindByNick(nick);
            bool isOther = other != null && other != me;

            switch (op)
            {
                case "find":
                    return Protocol.Reply("friend", isOther ? "ok" : "no");

                case "my_list":
                    {
                        List<string> v = new List<string>();
                        v.Add(me.Nick);
                        v.Add(Int(me.FriendMax));
                        List<Account> friends = new List<Account>();
                        foreach (string uid in me.Friends)
                        {
                            Account f = State.FindByUid(uid);
                            if (f != null) friends.Add(f);
                        }
                        friends.Sort((x, y) => string.CompareOrdinal(x.Nick, y.Nick));
                        v.Add(Int(friends.Count));
                        foreach (Account f in friends)
                        {
                            v.Add(f.Nick);
                            v.Add(sessions.ContainsKey(f.Uid) ? string.Empty : ServerState.FormatDate(f.LastLogin == DateTime.MinValue ? State.Now : f.LastLogin));
                        }
                        return Protocol.Reply("friend", v.ToArray());
                    }

                case "req_list":
                    {
                        List<string> v = new List<string>();
                        v.Add(me.Nick);
                        List<string> rows = new List<string>();
                        int n = 0;
                        foreach (FriendRequest r in me.Requests)
                        {
                            Account from = State.FindByUid(r.FromUid);
                            if (from == null) continue;
                            rows.Add(from.Nick);
                            rows.Add(ServerState.FormatDate(r.Date));
                            n++;
                        }
                        v.Add(Int(n));
                        v.AddRange(rows);
                        return Protocol.Reply("friend", v.ToArray());
                    }

                case "sand":
                    {
                        if (!isOther)
                            return Protocol.Reply("friend", "no");
                        if (me.Friends.Contains(other.Uid))
                            return Protocol.Reply("friend", "already");
                        if (me.Friends.Count >= me.FriendMax)
                            return Protocol.Reply("friend", "full");
                        other.Requests.RemoveAll(r => r.FromUid == me.Uid);
                        FriendRequest req = new FriendRequest();
                        req.FromUid = me.Uid;
                        req.Date = State.Now;
                        other.Requests.Add(req);
                        return Protocol.Reply("friend", "ok");
                    }

                case "accept":
                    {
                        if (!isOther || me.Friends.Contains(other.Uid) || !me.Requests.Exists(r => r.FromUid == other.Uid))
                            return Protocol.Reply("friend", "already");
                        me.Requests.RemoveAll(r => r.FromUid == other.Uid);
                        other.Requests.RemoveAll(r => r.FromUid == me.Uid);
                        me.Friends.Add(other.Uid);
                        other.Friends.Add(me.Uid);
                        return Protocol.Reply("friend", "ok");
                    }

                case "denied":
                    if (other != null)
                        me.Requests.RemoveAll(r => r.FromUid == other.Uid);
                    return Protocol.Reply("friend", "ok");

                case "delete":
                    if (other != null)
                    {
                        me.Friends.Remove(other.Uid);
                        other.Friends.Remove(me.Uid);
                    }
                    return Protocol.Reply("friend", "ok");

                case "max_add":
                    {
                        int n;
                        if (!TryInt(nick, out n))
                            return "MSG|12";
                        me.FriendMax += n;
                        return Protocol.Reply("friend", "ok");
                    }

                case "msg":
                    return Protocol.Reply("friend", isOther ? "ok" : "no");
            }
            return "MSG|12";
        }

        string RandomNick(Connection c)
        {
            List<Account> others = new List<Account>();
            foreach (Account a in State.Accounts.Values)
                if (!a.Deleted && a != c.Account && a.Nick.Length > 0)
                    others.Add(a);
            if (others.Count == 0)
                return Protocol.Reply("rand", string.Empty);
            return Protocol.Reply("rand", others[State.Random.Next(others.Count)].Nick);
        }

        string Parent(Connection c, List<string> args)
        {
            Account me = c.Account;
            Account parent = State.FindByNick(Arg(args, 0));
            if (parent == null || parent == me || me.Get("parent").Length > 0)
                return "MSG|12";
            me.Values["parent"] = parent.Nick;
            int invite;
            if (!TryInt(parent.Get("invite"), out invite)) invite = 0;
            parent.Values["invite"] = Int(invite + 1);
            return Protocol.Reply("pa", "ok");
        }

        string FriendCheck(Connection c, List<string> args)
        {
            State.Log(c.Account.Uid, "fc", string.Empty, string.Join("|", args));
            return Protocol.Reply("fc", "ok");
        }

        // ---- ranking ----

        static int Score(Account a, string type)
        {
            int v;
            return TryInt(a.Get(type), out v) ? v : 0;
        }

        // Every account with a nick, highest score first (ties: lower uid first).
        List<Account> Ranking(string type)
        {
            List<Account> list = new List<Account>();
            foreach (Account a in State.Accounts.Values)
                if (!a.Deleted && a.Nick.Length > 0)
                    list.Add(a);
            list.Sort((x, y) =>
            {
                int d = Score(y, type).CompareTo(Score(x, type));
                if (d != 0) return d;
                long ux, uy;
                if (long.TryParse(x.Uid, out ux) && long.TryParse(y.Uid, out uy)) return ux.CompareTo(uy);
                return string.CompareOrdinal(x.Uid, y.Uid);
            });
            return list;
        }

        string RankMsg(List<string> args)
        {
            List<RankReward> tiers;
            List<string> v = new List<string>();
            if (!State.RankRewards.TryGetValue(Arg(args, 0), out tiers))
                tiers = new List<RankReward>();
            v.Add(Int(tiers.Count));
            for (int i = 0; i < tiers.Count; i++)
            {
                RankReward t = tiers[i];
                v.Add(Int(i + 1));
                v.Add(Int(t.EndRank));
                v.Add(Int(t.ItemIdx) + ":" + Int(t.Count));
                v.Add(Int(i + 1) + ":" + (t.Description ?? string.Empty));
            }
            return Protocol.Reply("rank_msg", v.ToArray());
        }

        string RankMy(Connection c, List<string> args)
        {
            string type = Arg(args, 0);
            int top;
            if (!TryInt(Arg(args, 1), out top) || top < 0)
                return "MSG|12";
            List<Account> list = Ranking(type);
            int pos = list.IndexOf(c.Account);
            List<string> v = new List<string>();
            v.Add(pos < 0 ? "-" : Int(pos + 1));
            v.Add(Int(Score(c.Account, type)));
            for (int i = 0; i < top; i++)
            {
                if (i < list.Count)
                {
                    v.Add(list[i].Nick);
                    v.Add(Int(Score(list[i], type)));
                }
                else
                {
                    v.Add(string.Empty);
                    v.Add(string.Empty);
                }
            }
            return Protocol.Reply("rank_my", v.ToArray());
        }
    }
}
