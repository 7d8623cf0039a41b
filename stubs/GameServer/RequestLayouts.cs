// Stand-in for the game server's request decoding: the layouts of the client's own
// Client2ServerList (format string, category byte, command byte), read by reflection, so that
// the server reads each request's fields in the order the client wrote them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace GameServer
{
    /// <summary>
    /// One decoded request: [category][command][UTF deviceId][fields by the layout's format].
    /// </summary>
    public class Request
    {
        public byte m_Category;
        public byte m_Command;
        public string m_sDeviceId;
        public string m_sFormat;
        public List<object> m_Fields = new List<object>();
        // the request's buffer, read up to the end of the layout's fields: what a client writes beyond its
        // layout (the eight-figure's settle) is read on from here
        public ByteBuffer m_Data;

        public int GetInt(int index)
        {
            return (index < m_Fields.Count && m_Fields[index] is int) ? (int)m_Fields[index] : 0;
        }

        public string GetString(int index)
        {
            return index < m_Fields.Count ? Convert.ToString(m_Fields[index]) : string.Empty;
        }

        public bool GetBool(int index)
        {
            return index < m_Fields.Count && m_Fields[index] is bool && (bool)m_Fields[index];
        }

        public override string ToString()
        {
            return string.Format("[{0}/{1} \"{2}\"] {3}", m_Category, m_Command, m_sFormat, string.Join(",", m_Fields));
        }
    }

    /// <summary>
    /// Format string of every (category, command), taken from the client's Client2ServerList.
    /// </summary>
    public class RequestLayouts
    {
        private Dictionary<int, string> m_Formats = new Dictionary<int, string>();

        public RequestLayouts()
        {
            Client2ServerList list = Client2ServerList.GetInst();
            foreach (FieldInfo field in typeof(Client2ServerList).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.FieldType != typeof(ArrayList))
                {
                    continue;
                }
                ArrayList layout = field.GetValue(list) as ArrayList;
                // C2S_LOGIN_JIANQU2 is never built, so it stays null.
                if (layout == null || layout.Count < 3)
                {
                    continue;
                }
                int key = Key(layout);
                if (!m_Formats.ContainsKey(key))
                {
                    m_Formats.Add(key, (string)layout[0]);
                }
            }
        }

        public static int Key(byte category, byte command)
        {
            return (category << 8) | command;
        }

        /// <summary>
        /// The (category, command) key of a Client2ServerList layout.
        /// </summary>
        public static int Key(ArrayList layout)
        {
            return Key(Convert.ToByte(layout[1]), Convert.ToByte(layout[2]));
        }

        public string GetFormat(byte category, byte command)
        {
            string format;
            return m_Formats.TryGetValue(Key(category, command), out format) ? format : null;
        }

        /// <summary>
        /// Reads one request payload. The fields stay empty when no layout names the pair (the
        /// client hand-builds a few requests without one).
        /// </summary>
        public Request Read(ByteBuffer data)
        {
            Request req = new Request();
            req.m_Category = data.readByte();
            req.m_Command = data.readByte();
            req.m_sDeviceId = data.readUTF();
            req.m_sFormat = GetFormat(req.m_Category, req.m_Command);
            req.m_Data = data;
            if (req.m_sFormat == null)
            {
                return req;
            }
            foreach (char c in req.m_sFormat)
            {
                switch (c)
                {
                    case 'I':
                        req.m_Fields.Add(data.readInt());
                        break;
                    case 's':
                        req.m_Fields.Add(data.readUTF());
                        break;
                    case 'b':
                        req.m_Fields.Add(data.readBoolean());
                        break;
                    case 'c':
                        req.m_Fields.Add(data.readByte());
                        break;
                    default:
                        throw new FormatException("unknown field code '" + c + "' in " + req.m_sFormat);
                }
            }
            return req;
        }
    }
}
