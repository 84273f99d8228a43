// Stand-in for the game's socket server (PROTOCOL.md 1.5-1.8, 3.A-3.C): request parsing, the
// chunk check, the session rule, and the connection, public value and account commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GameServer
{
    public partial class Server
    {
        // Commands allowed without a session (PROTOCOL.md 4.12; logout also answers without one,
        // so that the older device can log out after ERR|4).
        static readonly HashSet<string> NoSession = new HashSet<string>
        {
            "pv", "id", "jo", "login", "login_s", "login_p", "exit", "logout"
        };

        static readonly HashSet<string> Known = new HashSet<string>
        {
            "exit", "logout", "KILL_ME", "pv", "id", "jo", "login", "login_s", "login_p", "li", "exist",
            "ge", "se", "ad", "ap", "ge_n", "ag", "as",
            "m_l", "m_g", "m_r", "m_d", "m_s_nick", "m_s",
            "friend", "rand", "pa", "fc", "rank_msg", "rank_my", "gacha_msg", "gacha", "coupon",
            "log_add", "log_mid", "log_max", "push", "pay"
        };

        static string Arg(List<string> args, int i)
        {
            return i < args.Count && args[i] != null ? args[i] : string.Empty;
        }

        static string Int(int v) { return v.ToString(CultureInfo.InvariantCulture); }

        static bool TryInt(string s, out int v)
        {
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
        }

        // Called with State.Sync held; returns the reply frame text, or null for none.
        string Process(Connection c, string frame)
        {
            if (frame == "exit")
            {
                Unbind(c);
                c.Close();
                return null;
            }

            int p1 = frame.IndexOf('|');
            string cmd = p1 < 0 ? frame : frame.Substring(0, p1);
            if (cmd.Length == 0)
                return "ERR|2";
            if (!Known.Contains(cmd))
                return "ERR|1";
            if (p1 < 0)
                return "ERR|0";   // no chunk

            int p2 = frame.IndexOf('|', p1 + 1);
            string chunk = p2 < 0 ? frame.Substring(p1 + 1) : frame.Substring(p1 + 1, p2 - p1 - 1);
            string rest = p2 < 0 ? string.Empty : frame.Substring(p2 + 1);

            if (VerifyChunk && chunk != Int(Protocol.Hash(rest)))
                return "ERR|0";

            if (c.Account == null && !NoSession.Contains(cmd))
                return "ERR|11";

            List<string> args = Protocol.Tokenize(rest);

            switch (cmd)
            {
                case "logout": return Logout(c);
                case "KILL_ME": return KillMe(c, args);
                case "pv": return PublicValue(c, args);
                case "id": return FindId(args);
                case "jo": return Join(args);
                case "login": return Login(c, args);
                case "login_s": return LoginSocial(c, args);
                case "login_p": return LoginLostPass(c, args);
                case "li": return SocialLink(c, args);
                case "exist": return Exist(args);
                case "ge": return ValueGet(c, args);
                case "se": return ValueSet(c, args);
                case "ad": return ValueAdd(c, args);
                case "ap": return ValueAppend(c, args);
                case "ge_n": return ValueGetNick(args);
                case "ag": return ArrayGet(c, args);
                case "as": return ArraySet(c, args);
                case "m_l": return MailList(c, args);
                case "m_g": return MailGet(c, args);
                case "m_r": return MailRead(c, args);
                case "m_d": return MailDelete(c, args);
                case "m_s_nick": return MailSendNick(c, args);
                case "m_s": return MailSend(c, args);
                case "friend": return Friend(c, args);
                case "rand": return RandomNick(c);
                case "pa": return Parent(c, args);
                case "fc": return FriendCheck(c, args);
                case "rank_msg": return RankMsg(args);
                case "rank_my": return RankMy(c, args);
                case "gacha_msg": return GachaMsg(args);
                case "gacha": return GachaUse(args);
                case "coupon": return UseCoupon(c, args);
                case "log_add":
                case "log_mid":
                case "log_max":
                    return LogAdd(c, cmd, args);
                case "push": return Push(c, args);
                case "pay": return PayLog(c, args);
            }
            return "ERR|1";
        }

        // ---- 3.A connection and session ----

        string Logout(Connection c)
        {
            Unbind(c);
            return Protocol.Reply("logout", "ok");
        }

        string KillMe(Connection c, List<string> args)
        {
            Account a = c.Account;
            a.Deleted = true;
            a.Testament = Arg(args, 0);
            foreach (Account other in State.Accounts.Values)
            {
                other.Friends.Remove(a.Uid);
                other.Requests.RemoveAll(r => r.FromUid == a.Uid);
            }
            State.Log(a.Uid, "KILL_ME", string.Empty, a.Testament);
            Unbind(c);
            return Protocol.Reply("KILL_ME", "ok");
        }

        // ---- 3.B public values ----

        string PublicValue(Connection c, List<string> args)
        {
            string name = Arg(args, 0);
            switch (name)
            {
                case "login_goods":
                    {
                        List<string> v = new List<string>();
                        v.Add(Int(State.LoginGoods.Count));
                        foreach (LoginGoods g in State.LoginGoods)
                        {
                            v.Add("Lo" + Int(g.Day));
                            v.Add(Int(g.Idx) + ":" + Int(g.Count));
                        }
                        return Protocol.Reply("pv", v.ToArray());
                    }
                case "event_urls":
                    {
                        if (args.Count < 2)
                        {
                            // The single-token form (Net_ST.Call_EVENT_LIST): the image urls joined by ','.
                            List<string> urls = new List<string>();
                            foreach (EventUrl e in State.EventUrls) urls.Add(e.Image);
                            return Protocol.Reply("pv", string.Join(",", urls));
                        }
                        List<string> v = new List<string>();
                        v.Add(Int(State.EventUrls.Count));
                        foreach (EventUrl e in State.EventUrls)
                        {
                            v.Add(e.Image ?? string.Empty);
                            v.Add(e.Link ?? string.Empty);
                        }
                        return Protocol.Reply("pv", v.ToArray());
                    }
                case "notice1":
                case "notice2":
                    {
                        string savedVer = Arg(args, 1);
                        string lang = Arg(args, 2);
                        Notice n;
                        if (!State.Notices.TryGetValue(name, out n))
                            return Protocol.Reply("pv", string.Empty, string.Empty);
                        string text;
                        if (!n.TextByLang.TryGetValue(lang, out text))
                            text = n.Text;
                        if (savedVer == n.Version)
                            text = string.Empty;   // the client keeps its saved text
                        return Protocol.Reply("pv", text ?? string.Empty, n.Version ?? string.Empty);
                    }
                case "charge_time":
                    return Protocol.Reply("pv", Int(State.ChargeTime));
            }
            string value;
            if (State.PublicValues.TryGetValue(name, out value))
                return Protocol.Reply("pv", value ?? string.Empty);
            return Protocol.ReplyRaw("pv", string.Empty);
        }

        // ---- 3.C account, login and identity ----

        string FindId(List<string> args)
        {
            string socialId = Arg(args, 0);
            string userId = Arg(args, 1);
            Account a = userId.Length > 0 ? State.FindByLoginId(userId) : State.FindBySocialId(socialId);
            if (a == null)
                return "MSG|13";
            return Protocol.Reply("id", a.Uid, a.PwQuestion);
        }

        string Join(List<string> args)
        {
            string id = Arg(args, 0);
            if (State.FindByLoginId(id) != null)
                return "MSG|15";
            Account a = State.CreateAccount(id, Arg(args, 1));
            a.SocialId = Arg(args, 2);
            a.PwQuestion = Arg(args, 3);
            a.PwAnswer = Arg(args, 4);
            a.Store = Arg(args, 6);
            a.Referrer = Arg(args, 7);
            return Protocol.Reply("jo", a.Uid);
        }

        // Checks block/maintenance, binds the session and runs the daily attendance; null = allowed.
        string StartSession(Connection c, Account a, string lang, string pushType)
        {
            if (State.Maintenance != null)
                return "ERR|100|" + State.Maintenance;
            DateTime now = State.Now;
            if (a.BlockedUntil > now)
                return "ERR|5|" + a.BlockedUntil.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) + "|" + a.BlockReason;

            Bind(c, a);
            a.Lang = lang ?? string.Empty;
            a.PushType = pushType ?? string.Empty;
            a.LastLogin = now;
            Attendance(a, now);
            return null;
        }

        // PROTOCOL.md 4.11: the first login of a day advances login_combo and mails that day's goods.
        void Attendance(Account a, DateTime now)
        {
            DateTime today = now.Date;
            if (a.LastAttendance.Date == today)
                return;
            int combo = 0;
            int days = State.LoginGoods.Count;
            int prev;
            if (a.LastAttendance != DateTime.MinValue && a.LastAttendance.Date == today.AddDays(-1)
                && TryInt(a.Get("login_combo"), out prev) && prev + 1 < days)
                combo = prev + 1;
            a.LastAttendance = today;
            a.Values["login_combo"] = Int(combo);
            foreach (LoginGoods g in State.LoginGoods)
            {
                if (g.Day == combo)
                    State.AddMail(a.Uid, string.Empty, string.Empty, "i:Lo" + Int(g.Day), string.Empty, Int(g.Idx) + ":" + Int(g.Count));
            }
        }

        // The 26-token login record (PROTOCOL.md 3.L).
        string LoginRecord(string cmd, Account a)
        {
            string beauty = a.Get("beauty");
            string pen = a.Get("pen");
            int penValue;
            if (!TryInt(pen, out penValue)) pen = Int(State.Defaults.Pen);
            string review = a.Get("review");
            return Protocol.Reply(cmd,
                a.Uid,                              // 1
                a.LoginId,                          // 2
                string.Empty,                       // 3
                a.Nick,                             // 4
                beauty,                             // 5
                a.Get("gold"),                      // 6
                a.Get("gem"),                       // 7
                State.HeartText(a),                 // 8
                string.Empty,                       // 9
                string.Empty,                       // 10
                Int(State.MailNewCount(a.Uid)),     // 11
                a.Get("normal_items"),              // 12
                a.Get("all_parts"),                 // 13
                a.Get("puton_parts"),               // 14
                a.Get("target").Length == 0 ? "none" : a.Get("target"),   // 15
                string.Empty,                       // 16
                a.Get("statvalue"),                 // 17
                a.Get("totalvalue"),                // 18
                a.Get("hero_name"),                 // 19
                a.Get("inven_max"),                 // 20
                pen,                                // 21
                a.Get("beauty_list"),               // 22
                a.Get("cinema"),                    // 23
                review,                             // 24
                string.Empty,                       // 25
                review);                            // 26
        }

        string Login(Connection c, List<string> args)
        {
            Account a = State.FindByUid(Arg(args, 0));
            if (a == null)
                return "MSG|13";
            if (a.Password != Arg(args, 1))
                return "MSG|18";
            string err = StartSession(c, a, Arg(args, 2), Arg(args, 3));
            if (err != null)
                return err;
            return LoginRecord("login", a);
        }

        string LoginSocial(Connection c, List<string> args)
        {
            Account a = State.FindBySocialId(Arg(args, 1));
            if (a == null)
                return "MSG|13";
            string err = StartSession(c, a, Arg(args, 3), Arg(args, 4));
            if (err != null)
                return err;
            return LoginRecord("login_s", a);
        }

        string LoginLostPass(Connection c, List<string> args)
        {
            Account a = State.FindByUid(Arg(args, 0));
            if (a == null)
                return "MSG|13";
            if (a.PwAnswer != Arg(args, 1))
                return "MSG|10";
            string err = StartSession(c, a, Arg(args, 2), Arg(args, 3));
            if (err != null)
                return err;
            return Protocol.Reply("login_p", "ok");
        }

        string SocialLink(Connection c, List<string> args)
        {
            c.Account.SocialId = Arg(args, 0);
            return Protocol.Reply("li", "ok");
        }

        string Exist(List<string> args)
        {
            string name = Arg(args, 0);
            string value = Arg(args, 1);
            bool found = false;
            foreach (Account a in State.Accounts.Values)
            {
                if (a.Deleted) continue;
                string v = (name == "id" || name == "login_id") ? a.LoginId : State.GetValue(a, name);
                if (v == value && (value.Length > 0 || a.Values.ContainsKey(name)))
                {
                    found = true;
                    break;
                }
            }
            return Protocol.Reply("exist", found ? "yes" : "no");
        }
    }
}
