// Stand-in for the game server's storage (PROTOCOL.md section 4): accounts, per-user values,
// mail, friends, ranking rewards, gacha tables, coupons, public values and logs, all in memory.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
    public class Account
    {
        public string Uid;
        public string LoginId = string.Empty;
        public string Password = string.Empty;
        public string SocialId = string.Empty;
        public string PwQuestion = string.Empty;
        public string PwAnswer = string.Empty;
        public string Store = string.Empty;
        public string Referrer = string.Empty;
        public string Lang = string.Empty;
        public string PushType = string.Empty;
        public DateTime LastLogin = DateTime.MinValue;
        public DateTime LastAttendance = DateTime.MinValue;     // the day of the last attendance step
        public DateTime BlockedUntil = DateTime.MinValue;       // blocked while now < BlockedUntil
        public string BlockReason = string.Empty;
        public bool Deleted;
        public string Testament = string.Empty;

        // Per-user values as strings (nick, gold, gem, pen, ...), except the hearts below.
        public Dictionary<string, string> Values = new Dictionary<string, string>();
        public int HeartCount;
        public DateTime HeartTime;                              // t0 of the heart regeneration

        // Named arrays of named values (ag / as).
        public Dictionary<string, Dictionary<string, string>> Arrays = new Dictionary<string, Dictionary<string, string>>();

        // Friends, stored by uid.
        public HashSet<string> Friends = new HashSet<string>();
        public List<FriendRequest> Requests = new List<FriendRequest>();   // incoming
        public int FriendMax;

        // Coupons redeemed: codes and categories.
        public HashSet<string> UsedCoupons = new HashSet<string>();
        public HashSet<string> UsedCouponCategories = new HashSet<string>();

        public string Get(string name)
        {
            string v;
            return Values.TryGetValue(name, out v) && v != null ? v : string.Empty;
        }

        public string Nick { get { return Get("nick"); } }
    }

    public class FriendRequest
    {
        public string FromUid;
        public DateTime Date;
    }

    public class Mail
    {
        public int Id;
        public string OwnerUid;
        public DateTime Date;
        public bool IsNew = true;
        public string SenderUid = string.Empty;
        public string SenderName = string.Empty;
        public string Title = string.Empty;
        public string Text = string.Empty;
        public string Data = string.Empty;
    }

    public class GachaEntry
    {
        public int Idx;
        public int Amount;
        public int Weight;
        public GachaEntry() { }
        public GachaEntry(int idx, int amount, int weight) { Idx = idx; Amount = amount; Weight = weight; }
    }

    public class GachaTable
    {
        public List<GachaEntry> Entries = new List<GachaEntry>();
        public string Info = string.Empty;
    }

    public class Coupon
    {
        public string Code;
        public string Category = string.Empty;   // "pre" = pre-registration; "" = no category limit
        public string Title = string.Empty;      // mail title text (after "i:")
        public string Data = string.Empty;       // reward: idx:cnt[,idx:cnt...]
        public bool SingleUse;                    // one redemption in total, else one per user
        public HashSet<string> UsedBy = new HashSet<string>();
    }

    public class RankReward
    {
        public int EndRank;
        public int ItemIdx;
        public int Count;
        public string Description = string.Empty;
        public RankReward() { }
        public RankReward(int endRank, int itemIdx, int count, string description)
        { EndRank = endRank; ItemIdx = itemIdx; Count = count; Description = description; }
    }

    public class LoginGoods
    {
        public int Day;      // 0-based, sent as Lo<day>
        public int Idx;
        public int Count;
        public LoginGoods() { }
        public LoginGoods(int day, int idx, int count) { Day = day; Idx = idx; Count = count; }
    }

    public class EventUrl
    {
        public string Image;
        public string Link;
        public EventUrl() { }
        public EventUrl(string image, string link) { Image = image; Link = link; }
    }

    public class Notice
    {
        public string Version = string.Empty;
        public string Text = string.Empty;                                        // any language
        public Dictionary<string, string> TextByLang = new Dictionary<string, string>();
    }

    public class LogEntry
    {
        public DateTime Time;
        public string Uid;
        public string Kind;      // log_add, log_mid, log_max, push, pay, cs_msg, fc, KILL_ME
        public string Name;
        public string Value;
    }

    // Starting values of a new account (PROTOCOL.md 4.2; the amounts are not in the client code).
    public class AccountDefaults
    {
        public int Gold = 0;
        public int Gem = 0;
        public int Heart = 100;
        public int Pen = 5;
        public int InvenMax = 30;
        public int FriendMax = 30;
        public string NormalItems = "0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0";
        public string AllParts = "21,22";
    }

    public class ServerState
    {
        // Every read or change of the state holds this lock.
        public readonly object Sync = new object();

        public Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        public List<Mail> Mails = new List<Mail>();
        public List<LogEntry> Logs = new List<LogEntry>();
        public List<string> Requests = new List<string>();   // every request frame received, in order

        public Dictionary<string, string> PublicValues = new Dictionary<string, string>();
        public List<LoginGoods> LoginGoods = new List<LoginGoods>();
        public List<EventUrl> EventUrls = new List<EventUrl>();
        public Dictionary<string, Notice> Notices = new Dictionary<string, Notice>();   // notice1, notice2
        public Dictionary<string, GachaTable> Gacha = new Dictionary<string, GachaTable>();
        public Dictionary<string, Coupon> Coupons = new Dictionary<string, Coupon>();
        public Dictionary<string, List<RankReward>> RankRewards = new Dictionary<string, List<RankReward>>();

        public AccountDefaults Defaults = new AccountDefaults();
        public int MaxHeart = 100;
        public string Maintenance;             // non-null: logins answered ERR|100|<text>

        public Func<DateTime> Clock = () => DateTime.Now;
        public Random Random = new Random();

        public int NextUid = 1001;
        public int NextMailId = 1;

        public ServerState()
        {
            PublicValues["ver_and"] = "0";
            PublicValues["table_ver"] = "0";
            PublicValues["table_url"] = string.Empty;
            PublicValues["charge_time"] = "300";

            LoginGoods.Add(new LoginGoods(0, 13, 500));
            LoginGoods.Add(new LoginGoods(1, 1, 1));
            LoginGoods.Add(new LoginGoods(2, 13, 1000));
            LoginGoods.Add(new LoginGoods(3, 4, 1));
            LoginGoods.Add(new LoginGoods(4, 13, 2000));
            LoginGoods.Add(new LoginGoods(5, 1, 2));
            LoginGoods.Add(new LoginGoods(6, 14, 10));

            GachaTable normal = new GachaTable();
            normal.Entries.Add(new GachaEntry(13, 300, 40));
            normal.Entries.Add(new GachaEntry(1, 1, 25));
            normal.Entries.Add(new GachaEntry(4, 1, 20));
            normal.Entries.Add(new GachaEntry(12, 1, 10));
            normal.Entries.Add(new GachaEntry(14, 3, 5));
            Gacha["normal"] = normal;

            GachaTable premium = new GachaTable();
            premium.Entries.Add(new GachaEntry(13, 3000, 30));
            premium.Entries.Add(new GachaEntry(14, 20, 20));
            premium.Entries.Add(new GachaEntry(5, 1, 20));
            premium.Entries.Add(new GachaEntry(6, 1, 15));
            premium.Entries.Add(new GachaEntry(1, 3, 15));
            Gacha["premium"] = premium;

            List<RankReward> beauty = new List<RankReward>();
            beauty.Add(new RankReward(1, 14, 100, "1"));
            beauty.Add(new RankReward(3, 14, 50, "2~3"));
            beauty.Add(new RankReward(10, 13, 5000, "4~10"));
            RankRewards["beauty"] = beauty;
        }

        public DateTime Now { get { return Clock(); } }

        public int ChargeTime
        {
            get
            {
                string v;
                int t;
                if (PublicValues.TryGetValue("charge_time", out v) && int.TryParse(v, out t) && t > 0)
                    return t;
                return 300;
            }
        }

        // ---- accounts ----

        public Account CreateAccount(string loginId, string password)
        {
            lock (Sync)
            {
                Account a = new Account();
                a.Uid = (NextUid++).ToString(CultureInfo.InvariantCulture);
                a.LoginId = loginId ?? string.Empty;
                a.Password = password ?? string.Empty;
                a.Values["nick"] = string.Empty;
                a.Values["hero_name"] = string.Empty;
                a.Values["target"] = "none";
                a.Values["gold"] = Defaults.Gold.ToString(CultureInfo.InvariantCulture);
                a.Values["gem"] = Defaults.Gem.ToString(CultureInfo.InvariantCulture);
                a.Values["pen"] = Defaults.Pen.ToString(CultureInfo.InvariantCulture);
                a.Values["inven_max"] = Defaults.InvenMax.ToString(CultureInfo.InvariantCulture);
                a.Values["beauty"] = "0";
                a.Values["beauty_list"] = string.Empty;
                a.Values["statvalue"] = "0,0,0,0";
                a.Values["totalvalue"] = "0,0,0,0";
                a.Values["normal_items"] = Defaults.NormalItems;
                a.Values["all_parts"] = Defaults.AllParts;
                a.Values["puton_parts"] = Defaults.AllParts;
                a.Values["cinema"] = string.Empty;
                a.Values["mission"] = string.Empty;
                a.Values["review"] = string.Empty;
                a.Values["login_combo"] = "0";
                a.HeartCount = Defaults.Heart;
                a.HeartTime = Now;
                a.FriendMax = Defaults.FriendMax;
                Accounts[a.Uid] = a;
                return a;
            }
        }

        public Account FindByUid(string uid)
        {
            lock (Sync)
            {
                Account a;
                if (uid != null && Accounts.TryGetValue(uid, out a) && !a.Deleted)
                    return a;
                return null;
            }
        }

        public Account FindByLoginId(string loginId)
        {
            lock (Sync)
            {
                if (string.IsNullOrEmpty(loginId)) return null;
                foreach (Account a in Accounts.Values)
                    if (!a.Deleted && a.LoginId == loginId) return a;
                return null;
            }
        }

        public Account FindBySocialId(string socialId)
        {
            lock (Sync)
            {
                if (string.IsNullOrEmpty(socialId)) return null;
                foreach (Account a in Accounts.Values)
                    if (!a.Deleted && a.SocialId == socialId) return a;
                return null;
            }
        }

        public Account FindByNick(string nick)
        {
            lock (Sync)
            {
                if (string.IsNullOrEmpty(nick)) return null;
                foreach (Account a in Accounts.Values)
                    if (!a.Deleted && a.Nick == nick) return a;
                return null;
            }
        }

        // ---- hearts (PROTOCOL.md 4.3) ----

        public void RegenHearts(Account a)
        {
            lock (Sync)
            {
                DateTime now = Now;
                if (a.HeartCount >= MaxHeart)
                {
                    a.HeartTime = now;
                    return;
                }
                int ct = ChargeTime;
                double elapsed = (now - a.HeartTime).TotalSeconds;
                if (elapsed < 0) { a.HeartTime = now; return; }
                int gained = (int)Math.Floor(elapsed / ct);
                if (gained > 0)
                {
                    a.HeartCount = Math.Min(MaxHeart, a.HeartCount + gained);
                    a.HeartTime = a.HeartTime.AddSeconds((double)gained * ct);
                    if (a.HeartCount >= MaxHeart) a.HeartTime = now;
                }
            }
        }

        // "<count>:<secondsToNext>"
        public string HeartText(Account a)
        {
            lock (Sync)
            {
                RegenHearts(a);
                int secs = 0;
                if (a.HeartCount < MaxHeart)
                {
                    secs = ChargeTime - (int)(Now - a.HeartTime).TotalSeconds;
                    if (secs < 0) secs = 0;
                }
                return a.HeartCount.ToString(CultureInfo.InvariantCulture) + ":" + secs.ToString(CultureInfo.InvariantCulture);
            }
        }

        // ---- values ----

        // The value the client reads back under a name (ge, ge_n, exist, ranking).
        public string GetValue(Account a, string name)
        {
            lock (Sync)
            {
                switch (name)
                {
                    case "heart": return HeartText(a);
                    case "password": return string.Empty;
                    case "invite": return a.Get("invite");
                    default: return a.Get(name);
                }
            }
        }

        public void SetValue(Account a, string name, string value)
        {
            lock (Sync)
            {
                value = value ?? string.Empty;
                switch (name)
                {
                    case "password":
                        a.Password = value;
                        break;
                    case "heart":
                        {
                            string count = value.Split(':')[0];
                            int n;
                            if (int.TryParse(count, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
                            {
                                a.HeartCount = Math.Max(0, Math.Min(MaxHeart, n));
                                a.HeartTime = Now;
                            }
                        }
                        break;
                    default:
                        a.Values[name] = value;
                        break;
                }
            }
        }

        public int MailNewCount(string uid)
        {
            lock (Sync)
            {
                int n = 0;
                foreach (Mail m in Mails)
                    if (m.OwnerUid == uid && m.IsNew) n++;
                return n;
            }
        }

        public Mail AddMail(string ownerUid, string senderUid, string senderName, string title, string text, string data)
        {
            lock (Sync)
            {
                Mail m = new Mail();
                m.Id = NextMailId++;
                m.OwnerUid = ownerUid;
                m.Date = Now;
                m.IsNew = true;
                m.SenderUid = senderUid ?? string.Empty;
                m.SenderName = senderName ?? string.Empty;
                m.Title = title ?? string.Empty;
                m.Text = text ?? string.Empty;
                m.Data = data ?? string.Empty;
                Mails.Add(m);
                return m;
            }
        }

        public List<Mail> MailsOf(string uid)
        {
            lock (Sync)
            {
                List<Mail> list = new List<Mail>();
                foreach (Mail m in Mails)
                    if (m.OwnerUid == uid) list.Add(m);
                list.Sort((x, y) => y.Id.CompareTo(x.Id));   // newest first
                return list;
            }
        }

        public void Log(string uid, string kind, string name, string value)
        {
            lock (Sync)
            {
                LogEntry e = new LogEntry();
                e.Time = Now;
                e.Uid = uid;
                e.Kind = kind;
                e.Name = name;
                e.Value = value;
                Logs.Add(e);
            }
        }

        public static string FormatDate(DateTime d)
        {
            return d.ToString("yy-MM-dd-HH-mm", CultureInfo.InvariantCulture);
        }
    }
}
