// Stand-in for the game's socket server (PROTOCOL.md 3.D): the player's own values (ge, se, ad,
// ap), another player's values by nick (ge_n) and the named arrays (ag, as).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        string ValueGet(Connection c, List<string> args)
        {
            string[] values = new string[args.Count];
            for (int i = 0; i < args.Count; i++)
                values[i] = State.GetValue(c.Account, args[i]);
            return Protocol.Reply("ge", values);
        }

        string ValueSet(Connection c, List<string> args)
        {
            Account a = c.Account;
            // A nick already used by another account refuses the whole request.
            for (int i = 0; i < args.Count; i += 2)
            {
                if (args[i] != "nick")
                    continue;
                string nick = Arg(args, i + 1);
                Account other = State.FindByNick(nick);
                if (nick.Length > 0 && other != null && other != a)
                    return "MSG|15";
            }
            for (int i = 0; i < args.Count; i += 2)
            {
                string name = args[i];
                if (name.Length == 0 && i + 1 >= args.Count)
                    continue;
                string value = Arg(args, i + 1);
                State.SetValue(a, name, value);
                if (name == "cs_msg")
                    State.Log(a.Uid, "cs_msg", name, value);
            }
            return Protocol.Reply("se", "ok");
        }

        string ValueAdd(Connection c, List<string> args)
        {
            Account a = c.Account;
            string name = Arg(args, 0);
            int add;
            if (!TryInt(Arg(args, 1), out add))
                return "MSG|12";

            if (name == "heart")
            {
                State.RegenHearts(a);
                bool wasFull = a.HeartCount >= State.MaxHeart;
                long n = (long)a.HeartCount + add;
                a.HeartCount = (int)Math.Max(0, Math.Min(State.MaxHeart, n));
                if (wasFull && a.HeartCount < State.MaxHeart)
                    a.HeartTime = State.Now;   // the charge timer starts when hearts drop below the cap
                return Protocol.Reply("ad", State.HeartText(a));
            }

            string cur = a.Get(name);
            int value = 0;
            if (cur.Length > 0 && !TryInt(cur, out value))
                return "MSG|12";
            long sum = (long)value + add;
            if (sum > int.MaxValue || sum < int.MinValue)
                return "MSG|12";
            State.SetValue(a, name, Int((int)sum));
            return Protocol.Reply("ad", Int((int)sum));
        }

        string ValueAppend(Connection c, List<string> args)
        {
            Account a = c.Account;
            string name = Arg(args, 0);
            State.SetValue(a, name, State.GetValue(a, name) + Arg(args, 1));
            return Protocol.Reply("ap", "ok");
        }

        string ValueGetNick(List<string> args)
        {
            Account other = State.FindByNick(Arg(args, 0));
            if (other == null)
                return Protocol.ReplyRaw("ge_n", string.Empty);
            string[] values = new string[Math.Max(0, args.Count - 1)];
            for (int i = 1; i < args.Count; i++)
                values[i - 1] = State.GetValue(other, args[i]);
            return Protocol.Reply("ge_n", values);
        }

        string ArrayGet(Connection c, List<string> args)
        {
            Dictionary<string, string> array;
            string value = string.Empty;
            if (c.Account.Arrays.TryGetValue(Arg(args, 0), out array))
            {
                if (!array.TryGetValue(Arg(args, 1), out value) || value == null)
                    value = string.Empty;
            }
            return Protocol.Reply("ag", value);
        }

        string ArraySet(Connection c, List<string> args)
        {
            Dictionary<string, string> array;
            string arrayName = Arg(args, 0);
            if (!c.Account.Arrays.TryGetValue(arrayName, out array))
            {
                array = new Dictionary<string, string>();
                c.Account.Arrays[arrayName] = array;
            }
            array[Arg(args, 1)] = Arg(args, 2);
            return Protocol.Reply("as", "ok");
        }
    }
}
