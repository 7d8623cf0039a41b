// Stand-in for the game server's first-login (create role) requests: the role's name, its place
// (state, county, city) and the rankings the create-role screen asks for, answered in RoleService's
// read order (ROLE_FIRST_LOGIN_INFO/NAME/PLACE) from the state of the role signed in. The first-login steps
// themselves (C2S_PLAYER_GUIDE type 1) are kept by GameHandlers.OnGuide.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
    public class FirstLoginHandlers : Handlers
    {
        // RoleService sub-commands
        private const byte ROLE_FIRST_LOGIN_INFO = 12;
        private const byte ROLE_FIRST_LOGIN_NAME = 13;
        private const byte ROLE_FIRST_LOGIN_PLACE = 20;

        // the first-login step after which the role has its name (LoginPanel.OnLoginSuccess: 3 and
        // above go to the main screen)
        private const int STEP_NAMED = 3;

        // the longest name: FirstLoginMainPanel.GetNameLength's weight (0.5 a plain letter, 1 a wide one)
        private const float NAME_MAX_LENGTH = 10f;

        public FirstLoginHandlers(GameServerHost host)
            : base(host)
        {
        }

        public void Register()
        {
            Client2ServerList c2s = Client2ServerList.GetInst();
            m_Host.Register(c2s.C2S_PLAYER_FIRST_LOGIN_NAME, OnFirstLoginName);
            m_Host.Register(c2s.C2S_PLAYER_FIRST_LOGIN_INFO, OnFirstLoginInfo);
            m_Host.Register(c2s.C2S_FIRST_LOGIN_PLACE, OnFirstLoginPlace);
        }

        private static ByteBuffer Reply(byte sub)
        {
            return Reply(ModuleDataFirst.MODULE_GAME_ROLE, sub);
        }

        /// <summary>
        /// The first-login step the server keeps (type 1 of the guide records): -1 when there is
        /// none yet (the flow at its start); 0 is "done".
        /// </summary>
        private int FirstLoginStep()
        {
            int[] step = Player.m_Guides.Find(g => g[0] == 1);
            return step == null ? -1 : step[1];
        }

        /// <summary>
        /// FIRST_LOGIN_NAME "IsssIIIs" (roleId, name or surname, given name, courtesy name, state,
        /// county, city, country). ROLE/13: true when the role takes the name, false when it
        /// cannot: the role was named already, the name is empty, too long, has a space or a
        /// filtered word (Lan_MsgFilter_Client), or another role holds it (TakenNames, or the
        /// role of another account signed in here).
        /// </summary>
        private List<ByteBuffer> OnFirstLoginName(Request req)
        {
            string name = req.GetString(1) + req.GetString(2);
            int step = FirstLoginStep();
            bool ok = (step < 0 || (step > 0 && step < STEP_NAMED)) && IsFreeName(name);
            ByteBuffer b = Reply(ROLE_FIRST_LOGIN_NAME);
            b.writeBoolean(ok);
            if (ok)
            {
                Player.Set("Name", name);
                if (req.GetString(2).Length > 0)
                {
                    Player.Set("FamilyName", req.GetString(1));
                }
                Player.Set("Zi", req.GetString(3));
                Player.Set("State", req.GetInt(4));
                Player.Set("County", req.GetInt(5));
                Player.Set("City", req.GetInt(6));
                Player.Set("Country", req.GetString(7));
            }
            return One(b);
        }

        private bool IsFreeName(string name)
        {
            if (name.Length == 0 || name.IndexOf(' ') >= 0 || NameLength(name) > NAME_MAX_LENGTH)
            {
                return false;
            }
            ConfigTable filters = m_Host.Config.GetTable("Lan_MsgFilter_Client");
            if (filters != null)
            {
                foreach (KeyValuePair<string, ConfigRow> row in filters.m_Data)
                {
                    string word = row.Value.GetValue("Filter");
                    if (!string.IsNullOrEmpty(word) && name.Contains(word))
                    {
                        return false;
                    }
                }
            }
            foreach (string taken in Player.GetString("TakenNames").Split(','))
            {
                if (taken.Trim() == name)
                {
                    return false;
                }
            }
            return !m_Host.RoleNames().Contains(name);
        }

        private static float NameLength(string name)
        {
            float length = 0;
            foreach (char c in name)
            {
                length += c > 0x7f ? 1f : 0.5f;
            }
            return length;
        }

        /// <summary>
        /// FIRST_LOGIN_INFO "IsI" (roleId, surname, county): the surname and county are kept, and
        /// ROLE/12 tells the role's standing: level, order, strength, reputation, recruiter,
        /// promotions, birthday, then the names ranked in that county (only this role here).
        /// </summary>
        private List<ByteBuffer> OnFirstLoginInfo(Request req)
        {
            Player.Set("FamilyName", req.GetString(1));
            Player.Set("County", req.GetInt(2));
            ByteBuffer b = Reply(ROLE_FIRST_LOGIN_INFO);
            b.writeInt(Player.GetInt("Level"));
            b.writeInt(1);
            b.writeInt(Player.GetInt("Strength"));
            b.writeInt(Player.GetInt("Reputation"));
            b.writeUTF(string.Empty);
            b.writeInt(0);
            b.writeUTF(DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            b.writeInt(1);
            b.writeUTF(req.GetString(1));
            b.writeInt(1);
            return One(b);
        }

        /// <summary>
        /// FIRST_LOGIN_PLACE "I": ROLE/20, the places ranked by reputation (state, county,
        /// reputation): only this role's place, once it has one.
        /// </summary>
        private List<ByteBuffer> OnFirstLoginPlace(Request req)
        {
            ByteBuffer b = Reply(ROLE_FIRST_LOGIN_PLACE);
            if (Player.GetInt("County") == 0)
            {
                b.writeInt(0);
                return One(b);
            }
            b.writeInt(1);
            b.writeInt(Player.GetInt("State"));
            b.writeInt(Player.GetInt("County"));
            b.writeInt(Player.GetInt("Reputation"));
            return One(b);
        }
    }
}
