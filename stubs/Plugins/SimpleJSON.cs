// Stand-in for the SimpleJSON library: JSON.Parse over a small real parser, nodes indexed by key,
// and Value giving a node's text (empty for a missing key).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONNode
    {
        private readonly Dictionary<string, JSONNode> m_Fields;
        private readonly string m_Value;

        internal JSONNode(string value, Dictionary<string, JSONNode> fields)
        {
            m_Value = value;
            m_Fields = fields;
        }

        public JSONNode this[string key]
        {
            get
            {
                JSONNode n;
                return m_Fields != null && m_Fields.TryGetValue(key, out n) ? n : new JSONNode(string.Empty, null);
            }
        }

        public string Value { get { return m_Value ?? string.Empty; } }

        public int AsInt
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
            }
        }

        /// <summary>
        /// Only true or a number with a nonzero whole part gives true; SimpleJSON uses
        /// bool.TryParse, else true for any non-empty text, so "0" is true there.
        /// </summary>
        public bool AsBool { get { return Value == "true" || AsInt != 0; } }

        /// <summary>
        /// Bare text, empty for an object; SimpleJSON's ToString writes the node back as JSON, with
        /// strings quoted.
        /// </summary>
        public override string ToString() { return Value; }
    }

    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            int i = 0;
            JSONNode n = ParseValue(text, ref i);
            return n;
        }

        private static void Skip(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i]))
                i++;
        }

        private static JSONNode ParseValue(string s, ref int i)
        {
            Skip(s, ref i);
            if (i >= s.Length)
                throw new FormatException("JSON: unexpected end");
            char c = s[i];
            if (c == '{')
            {
                Dictionary<string, JSONNode> fields = new Dictionary<string, JSONNode>();
                i++;
                Skip(s, ref i);
                while (i < s.Length && s[i] != '}')
                {
                    string key = ParseString(s, ref i);
                    Skip(s, ref i);
                    Expect(s, ref i, ':');
                    fields[key] = ParseValue(s, ref i);
                    Skip(s, ref i);
                    if (i < s.Length && s[i] == ',')
                        i++;
                    Skip(s, ref i);
                }
                Expect(s, ref i, '}');
                return new JSONNode(null, fields);
            }
            if (c == '[')
            {
                i++;
                Skip(s, ref i);
                while (i < s.Length && s[i] != ']')
                {
                    // Elements are parsed and dropped; SimpleJSON keeps them in a JSONArray
                    // indexed by number.
                    ParseValue(s, ref i);
                    Skip(s, ref i);
                    if (i < s.Length && s[i] == ',')
                        i++;
                    Skip(s, ref i);
                }
                Expect(s, ref i, ']');
                return new JSONNode(null, null);
            }
            if (c == '"')
                return new JSONNode(ParseString(s, ref i), null);
            int start = i;
            while (i < s.Length && ",}] \t\r\n".IndexOf(s[i]) < 0)
                i++;
            string word = s.Substring(start, i - start);
            return new JSONNode(word == "null" ? null : word, null);
        }

        private static void Expect(string s, ref int i, char c)
        {
            if (i >= s.Length || s[i] != c)
                throw new FormatException("JSON: expected '" + c + "' at " + i);
            i++;
        }

        private static string ParseString(string s, ref int i)
        {
            Expect(s, ref i, '"');
            StringBuilder sb = new StringBuilder();
            while (i < s.Length && s[i] != '"')
            {
                char c = s[i++];
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                char e = s[i++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 't': sb.Append('\t'); break;
                    case 'r': sb.Append('\r'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber));
                        i += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
            Expect(s, ref i, '"');
            return sb.ToString();
        }
    }
}
