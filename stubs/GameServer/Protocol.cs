// Stand-in for the game's socket server (PROTOCOL.md): the wire rules shared with the client's
// NetSocket and MSG_paser: the chunk hash, the CPC quoting, the token grammar and 0x00 framing.
using System;
using System.Collections.Generic;
using System.Text;

namespace GameServer
{
    public static class Protocol
    {
        // The same hash as Net_ST.GetHash (PROTOCOL.md 1.7).
        public static int Hash(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            if (bytes.Length == 0) return 0;

            int hash = 245245245;
            int seed = hash;
            unchecked
            {
                for (int pos = bytes.Length - 1; pos >= 0; pos--)
                {
                    hash ^= (bytes[pos] << ((seed = seed + bytes[pos]) & 31));
                }
                hash = (int)(((hash << 1) & 0xffffffff) ^ ((hash >> 1) & 0xffffffff));
                return (hash < 0) ? -hash : hash;
            }
        }

        // The writer rule of Net_ST.CPC: quote a value that holds '"' or '|'.
        public static string Cpc(string value)
        {
            if (value == null) return string.Empty;
            if (value.Contains("\"") || value.Contains("|"))
                return "\"" + value.Replace("\"", "\\\"") + "\"";
            return value;
        }

        // Builds the wire text of a normal reply: cmd|C|data, data = the CPC-encoded values joined by '|'.
        public static string Reply(string cmd, params string[] values)
        {
            StringBuilder data = new StringBuilder();
            for (int i = 0; i < values.Length; i++)
            {
                if (i > 0) data.Append('|');
                data.Append(Cpc(values[i]));
            }
            return ReplyRaw(cmd, data.ToString());
        }

        public static string ReplyRaw(string cmd, string data)
        {
            return cmd + "|" + Hash(data) + "|" + data;
        }

        // Splits text into tokens exactly as MSG_paser.NextTocken does; empty text has no tokens.
        public static List<string> Tokenize(string text)
        {
            List<string> tokens = new List<string>();
            if (string.IsNullOrEmpty(text))
                return tokens;
            Tokenizer t = new Tokenizer(text);
            while (!t.Done)
                tokens.Add(t.Next());
            return tokens;
        }

        // A port of MSG_paser's reading rules (PROTOCOL.md 1.4).
        public class Tokenizer
        {
            readonly string Text;
            int seek_old;
            int seek_new;

            public Tokenizer(string text)
            {
                Text = (text ?? string.Empty).TrimEnd('\0');
            }

            public bool Done { get { return seek_old == -1; } }

            public string Next()
            {
                if (seek_old == -1)
                    return string.Empty;

                bool look = false;
                if (seek_old + 1 < Text.Length && Text[seek_old] == '"')
                {
                    int offset = seek_old + 1;
                    look = true;
                    seek_old++;
                    do
                    {
                        seek_new = Text.IndexOf('"', offset);
                        if (seek_new == -1)
                            break;
                        if (Text.Length > seek_new - 1 && Text[seek_new - 1] == '\\')
                        {
                            offset = seek_new + 1;
                            continue;
                        }
                        else if (Text.Length - 1 == seek_new)
                        {
                            ++seek_new;
                            break;
                        }
                        else if (Text.Length > seek_new + 1 && Text[seek_new + 1] == '|')
                        {
                            ++seek_new;
                            break;
                        }
                        else
                        {
                            offset = seek_new + 1;
                            continue;
                        }
                    }
                    while (seek_new != -1);
                }
                else
                {
                    seek_new = Text.IndexOf('|', seek_old);
                }

                string token;
                if (seek_new == -1)
                {
                    token = Text.Substring(seek_old);
                    seek_old = -1;
                }
                else
                {
                    if (look)
                        token = Text.Substring(seek_old, seek_new - seek_old - 1).Replace("\\\"", "\"");
                    else
                        token = Text.Substring(seek_old, seek_new - seek_old);
                    seek_old = seek_new < Text.Length ? seek_new + 1 : -1;
                }
                return token;
            }
        }

        // Collects bytes and yields every complete 0x00-terminated frame (empty frames included).
        public class FrameReader
        {
            readonly List<byte> pending = new List<byte>();

            public List<string> Feed(byte[] buffer, int count)
            {
                List<string> frames = new List<string>();
                int start = 0;
                for (int i = 0; i < count; i++)
                {
                    if (buffer[i] != 0)
                        continue;
                    for (int j = start; j < i; j++)
                        pending.Add(buffer[j]);
                    start = i + 1;
                    frames.Add(Encoding.UTF8.GetString(pending.ToArray()));
                    pending.Clear();
                }
                for (int j = start; j < count; j++)
                    pending.Add(buffer[j]);
                return frames;
            }
        }

        public static byte[] Frame(string text)
        {
            byte[] body = Encoding.UTF8.GetBytes(text);
            byte[] frame = new byte[body.Length + 1];
            Buffer.BlockCopy(body, 0, frame, 0, body.Length);
            return frame;
        }
    }
}
