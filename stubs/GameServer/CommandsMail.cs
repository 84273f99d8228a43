// Stand-in for the game's socket server (PROTOCOL.md 3.E): the mail box (list, claim, read,
// delete, send by nick or by uid).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        string MailList(Connection c, List<string> args)
        {
            int start, count;
            if (!TryInt(Arg(args, 0), out start) || start < 0) start = 0;
            if (!TryInt(Arg(args, 1), out count) || count < 0) count = int.MaxValue;

            List<Mail> mails = State.MailsOf(c.Account.Uid);
            List<string> v = new List<string>();
            int n = 0;
            for (int i = start; i < mails.Count && n < count; i++, n++)
            {
                Mail m = mails[i];
                v.Add(Int(m.Id));
                v.Add(ServerState.FormatDate(m.Date));
                v.Add(m.IsNew ? "true" : "false");
                v.Add(m.SenderUid);
                v.Add(m.SenderName);
                v.Add(m.Title);
                v.Add(m.Data);
            }
            v.Insert(0, Int(n));
            return Protocol.Reply("m_l", v.ToArray());
        }

        Mail OwnMail(Connection c, string id)
        {
            int mailId;
            if (!TryInt(id, out mailId))
                return null;
            foreach (Mail m in State.Mails)
                if (m.Id == mailId && m.OwnerUid == c.Account.Uid)
                    return m;
            return null;
        }

        // Marks the mail as taken; the client grants its content itself.
        string MailGet(Connection c, List<string> args)
        {
            Mail m = OwnMail(c, Arg(args, 0));
            if (m != null)
                m.IsNew = false;
            return Protocol.Reply("m_g", "ok");
        }

        string MailRead(Connection c, List<string> args)
        {
            foreach (string id in args)
            {
                Mail m = OwnMail(c, id);
                if (m != null)
                    m.IsNew = false;
            }
            return Protocol.Reply("m_r", "ok");
        }

        string MailDelete(Connection c, List<string> args)
        {
            foreach (string id in args)
            {
                Mail m = OwnMail(c, id);
                if (m != null)
                    State.Mails.Remove(m);
            }
            return Protocol.Reply("m_d", "ok");
        }

        string MailSendNick(Connection c, List<string> args)
        {
            Account to = State.FindByNick(Arg(args, 0));
            if (to == null)
                return Protocol.Reply("m_s_nick", "no");
            State.AddMail(to.Uid, c.Account.Uid, Arg(args, 1), Arg(args, 2), Arg(args, 3), Arg(args, 4));
            return Protocol.Reply("m_s_nick", "ok");
        }

        string MailSend(Connection c, List<string> args)
        {
            Account to = State.FindByUid(Arg(args, 0));
            if (to == null)
                return Protocol.Reply("m_s", "no");
            State.AddMail(to.Uid, c.Account.Uid, Arg(args, 1), Arg(args, 2), Arg(args, 3), Arg(args, 4));
            return Protocol.Reply("m_s", "ok");
        }
    }
}
