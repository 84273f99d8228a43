// Stand-in for the game's socket server (PROTOCOL.md 3.H-3.J): gacha tables and draws, coupons,
// and the logs and unused commands (log_add/mid/max, push, pay).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        string GachaMsg(List<string> args)
        {
            GachaTable table;
            List<string> v = new List<string>();
            if (!State.Gacha.TryGetValue(Arg(args, 0), out table))
                table = new GachaTable();
            v.Add(Int(table.Entries.Count));
            foreach (GachaEntry e in table.Entries)
            {
                v.Add(Int(e.Idx) + ":" + Int(e.Amount));
                v.Add(Int(e.Weight));
            }
            v.Add(table.Info ?? string.Empty);
            return Protocol.Reply("gacha_msg", v.ToArray());
        }

        // A weighted draw; the client pays for it and grants the result itself.
        string GachaUse(List<string> args)
        {
            GachaTable table;
            if (!State.Gacha.TryGetValue(Arg(args, 0), out table))
                return "MSG|12";
            long total = 0;
            foreach (GachaEntry e in table.Entries)
                if (e.Weight > 0) total += e.Weight;
            if (total <= 0)
                return "MSG|10";
            long roll = (long)(State.Random.NextDouble() * total);
            foreach (GachaEntry e in table.Entries)
            {
                if (e.Weight <= 0) continue;
                if (roll < e.Weight)
                    return Protocol.Reply("gacha", Int(e.Idx) + ":" + Int(e.Amount));
                roll -= e.Weight;
            }
            GachaEntry last = table.Entries.FindLast(e => e.Weight > 0);
            return Protocol.Reply("gacha", Int(last.Idx) + ":" + Int(last.Amount));
        }

        // success / fake / used / already_pre / already_etc; a success mails the reward.
        string UseCoupon(Connection c, List<string> args)
        {
            Account a = c.Account;
            string code = Arg(args, 0);
            Coupon coupon;
            if (!State.Coupons.TryGetValue(code, out coupon))
            {
                foreach (Coupon k in State.Coupons.Values)
                {
                    if (string.Equals(k.Code, code, StringComparison.OrdinalIgnoreCase)) { coupon = k; break; }
                }
            }
            if (coupon == null)
                return Protocol.Reply("coupon", "fake");
            if (a.UsedCoupons.Contains(coupon.Code) || (coupon.SingleUse && coupon.UsedBy.Count > 0))
                return Protocol.Reply("coupon", "used");
            string category = coupon.Category ?? string.Empty;
            if (category.Length > 0 && a.UsedCouponCategories.Contains(category))
                return Protocol.Reply("coupon", category == "pre" ? "already_pre" : "already_etc");

            a.UsedCoupons.Add(coupon.Code);
            if (category.Length > 0)
                a.UsedCouponCategories.Add(category);
            coupon.UsedBy.Add(a.Uid);
            string title = string.IsNullOrEmpty(coupon.Title) ? coupon.Code : coupon.Title;
            State.AddMail(a.Uid, string.Empty, string.Empty, "i:" + title, string.Empty, coupon.Data);
            return Protocol.Reply("coupon", "success");
        }

        string LogAdd(Connection c, string cmd, List<string> args)
        {
            int v;
            if (!TryInt(Arg(args, 1), out v))
                return "MSG|12";
            State.Log(c.Account.Uid, cmd, Arg(args, 0), Int(v));
            return Protocol.Reply(cmd, "ok");
        }

        string Push(Connection c, List<string> args)
        {
            State.Log(c.Account.Uid, "push", Arg(args, 0), Arg(args, 1) + "|" + Arg(args, 2));
            return Protocol.Reply("push", "ok");
        }

        string PayLog(Connection c, List<string> args)
        {
            State.Log(c.Account.Uid, "pay", Arg(args, 0), string.Join("|", args));
            return Protocol.Reply("pay", "ok");
        }
    }
}
