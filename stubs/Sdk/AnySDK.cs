// Stand-in for AnySDK, the China channel sign-in aggregator (namespace anysdk: AnySDK,
// AnySDKUser, AnySDKUtil). Nobody signs in: init and setListener keep their arguments; login
// reports a failed login (code 5, never the success code 2) to the listener's method, called by
// name as the SDK's send-message would; there is no channel id and no user id (empty strings).
// Messages are flat JSON objects, e.g. {"code":"5","msg":"..."}.

using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace anysdk
{
    public class AnySDK
    {
        static AnySDK instance;

        public static AnySDK getInstance()
        {
            if (instance == null)
            {
                instance = new AnySDK();
            }
            return instance;
        }

        public string appKey;
        public string appSecret;
        public string privateKey;
        public string oauthLoginServer;

        public void init(string appKey, string appSecret, string privateKey, string oauthLoginServer)
        {
            this.appKey = appKey;
            this.appSecret = appSecret;
            this.privateKey = privateKey;
            this.oauthLoginServer = oauthLoginServer;
        }

        /// <summary>No channel is connected.</summary>
        public string getChannelId()
        {
            return string.Empty;
        }
    }

    public class AnySDKUser
    {
        /// <summary>The SDK's code for a failed login.</summary>
        public const int kLoginFail = 5;

        static AnySDKUser instance;

        public static AnySDKUser getInstance()
        {
            if (instance == null)
            {
                instance = new AnySDKUser();
            }
            return instance;
        }

        public MonoBehaviour listener;
        public string listenerMethod;

        public void setListener(MonoBehaviour listener, string methodName)
        {
            this.listener = listener;
            this.listenerMethod = methodName;
        }

        /// <summary>Nobody signs in: the listener hears a failed login.</summary>
        public void login()
        {
            Notify(kLoginFail, "login is not available");
        }

        /// <summary>No user is signed in.</summary>
        public string getUserID()
        {
            return string.Empty;
        }

        void Notify(int code, string msg)
        {
            if (listener == null || listenerMethod == null)
            {
                return;
            }

            MethodInfo method = listener.GetType().GetMethod(listenerMethod,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new System.Type[] { typeof(string) }, null);
            if (method == null)
            {
                Debug.LogWarning("[AnySDK stand-in] " + listener.GetType().Name + " has no method " + listenerMethod + "(string)");
                return;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("{\"code\":\"").Append(code).Append("\",\"msg\":\"").Append(msg).Append("\"}");
            method.Invoke(listener, new object[] { sb.ToString() });
        }
    }

    public static class AnySDKUtil
    {
        /// <summary>
        /// Parses a flat JSON object of strings and numbers ({"code":"5","msg":"..."}) into a
        /// dictionary of strings. Anything else gives the pairs read up to that point.
        /// </summary>
        public static Dictionary<string, string> stringToDictionary(string message)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (message == null)
            {
                return result;
            }

            int i = message.IndexOf('{');
            if (i < 0)
            {
                return result;
            }
            i++;

            while (true)
            {
                string key;
                i = SkipSpaces(message, i);
                if (i >= message.Length || message[i] != '"')
                {
                    break;
                }
                i = ReadString(message, i, out key);
                i = SkipSpaces(message, i);
                if (i >= message.Length || message[i] != ':')
                {
                    break;
                }
                i = SkipSpaces(message, i + 1);

                string value;
                if (i < message.Length && message[i] == '"')
                {
                    i = ReadString(message, i, out value);
                }
                else
                {
                    int start = i;
                    while (i < message.Length && message[i] != ',' && message[i] != '}')
                    {
                        i++;
                    }
                    value = message.Substring(start, i - start).Trim();
                }
                result[key] = value;

                i = SkipSpaces(message, i);
                if (i < message.Length && message[i] == ',')
                {
                    i++;
                    continue;
                }
                break;
            }
            return result;
        }

        static int SkipSpaces(string s, int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i]))
            {
                i++;
            }
            return i;
        }

        // Reads the quoted string starting at s[i] == '"'; returns the index after the closing quote.
        static int ReadString(string s, int i, out string value)
        {
            StringBuilder sb = new StringBuilder();
            i++;
            while (i < s.Length && s[i] != '"')
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    i++;
                    char c = s[i];
                    switch (c)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 't': sb.Append('\t'); break;
                        case 'r': sb.Append('\r'); break;
                        case 'u':
                            if (i + 4 < s.Length)
                            {
                                sb.Append((char)System.Convert.ToInt32(s.Substring(i + 1, 4), 16));
                                i += 4;
                            }
                            break;
                        default: sb.Append(c); break;
                    }
                }
                else
                {
                    sb.Append(s[i]);
                }
                i++;
            }
            value = sb.ToString();
            return i < s.Length ? i + 1 : i;
        }
    }
}
