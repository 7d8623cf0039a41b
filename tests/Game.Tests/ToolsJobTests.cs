using System;
using System.IO;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The GM and test tools, from the program's start: the 3-second middle-button hold (SCR_TestTools) shows the
    /// GM button and the log button of a GM role and nothing without GM rights; GMPanel sends the typed commands,
    /// which the server carries out; the log window lists the messages of the kinds switched on and opens one.
    /// </summary>
    [Collection("Engine")]
    public class ToolsJobTests
    {
        // a command the player answers with a line of its own: it splits the output into the screens between
        private const string Split = "tap --\n";
        private const string SplitLine = "tap: no active object --";

        private const string Tools = "PRE_MainTools(Clone)/";
        private const string Wnd = "PRE_MainTools(Clone)/GacError/GacLog/GacLogWnd/";

        // the player started after a login, on the server's seed plus the lines given; the output cut at Split
        private static string[] Run(GameServerHost server, string seedLines, string input)
        {
            string copy = PlayerRun.CopyAssets(null);
            string seed = Path.Combine(copy, "player.txt");
            File.WriteAllText(seed, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "player.txt")) + "\n" + seedLines);
            server.Start(copy, seed);
            string output = PlayerRun.Run(copy, PlayerRun.NewSaveFolder(), PlayerRun.Login + input + "quit\n");
            return output.Split(new[] { SplitLine }, StringSplitOptions.None);
        }

        private static string Send(params string[] commands)
        {
            string input = string.Empty;
            foreach (string command in commands)
            {
                input += "type m_CommandInput " + command + "\ntap m_SendBtn\nwait 1\n";
            }
            return input;
        }

        [Fact]
        public void HoldShowsTheToolsWhoseGmCommandsTheServerCarriesOutAndWhoseLogListsTheMessages()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string[] screens = Run(server, string.Empty, "hold 4\nscreen\n" + Split + "tap GM(Clone)\nwait 1\nscreen\n" + Split
                    + Send("role Coin 9999", "additem 800001 5", "additem 800009 5", "additems 300001 2", "addhero 1004", "addhero 1001", "delhero 1003",
                        "addtitle 2", "fettercoin 50", "passall", "passelite", "mail", "checkreset", "check", "skipguide 0", "hello")
                    + "tap m_CloseBtn\nwait 1\nscreen\n" + Split
                    + "tap GacErrorBtn\nwait 1\nscreen\n" + Split + "tap LogToggle\nwait 1\nscreen\n" + Split
                    + "tap GacLogItem#1\nwait 1\nscreen\n" + Split + "tap CloseBtn\nwait 1\ntap CloseBtn\nwait 1\nscreen\n" + Split
                    + "tap _goCangKuBtn\nwait 1\nscreen\n");
                Assert.Equal(8, screens.Length);
                // the hold: the GM button and the log button; GMPanel still hidden
                Assert.Contains(Tools + "GMTools/GM(Clone)/Text \"GM\"", screens[0]);
                Assert.Contains(Tools + "GacError/GacLog/_objPanel/GacErrorBtn/Text \"Log\"", screens[0]);
                Assert.DoesNotContain(Tools + "GMTools/GMPanel", screens[0]);
                // the GM button opens GMPanel and hides itself until it closes
                Assert.Contains(Tools + "GMTools/GMPanel/m_CommandInput [input: \"\"]", screens[1]);
                Assert.DoesNotContain(Tools + "GMTools/GM(Clone)", screens[1]);
                Assert.Contains(Tools + "GMTools/GM(Clone)", screens[2]);
                Assert.Contains("PlayerMoneyInfo(Clone)/m_GoldTxt \"9999\"", screens[2]);
                Assert.Contains("m_goHeroPerfab(Clone)/DesName \"Lu Feng\"", screens[2]);
                Assert.Contains(server.GetRequestLog(), r => r == "15/1 10001,hello");
                PlayerState p = server.Player;
                Assert.Equal(9999, p.GetInt("Coin"));
                Assert.Equal(15, p.GetItem(800001).m_iCount);
                Assert.Equal(12, p.GetItem(300001).m_iCount);
                // the bag shows the server's counts: the client adds what the replies give to what it had
                string bagItem = "UICamera/_uiLayerB/PRE_BagPanel(Clone)/bagRect/List/_goItemParent/_goItemPrefab(Clone)/";
                string between = "\n(?:" + Regex.Escape(bagItem) + "(?:background|icon|mark)\n)*" + Regex.Escape(bagItem);
                Assert.Matches(Regex.Escape(bagItem) + "numbg/num \"15\"" + between + "nameLb \"Iron Ore\"", screens[7]);
                Assert.Matches(Regex.Escape(bagItem) + "numbg/num \"12\"" + between + "nameLb \"Small Manual\"", screens[7]);
                // an id of no item table is refused
                Assert.Null(p.GetItem(800009));
                // 1004 joins, 1001 is owned already (refused), 1003 leaves
                Assert.NotNull(p.GetHero(1004));
                Assert.Single(p.m_Heroes, h => h.m_iId == 1001);
                Assert.Null(p.GetHero(1003));
                Assert.Contains(2, p.m_Titles);
                Assert.Equal(PlayerState.Load(Path.Combine(AppContext.BaseDirectory, "player.txt")).GetInt("FetterCoin") + 50, p.GetInt("FetterCoin"));
                Assert.True(p.m_Chapters.FindAll(c => c.m_iType == 0).TrueForAll(c => c.m_iStar == 3));
                Assert.Contains(p.m_Mails, m => m.m_iType == 3 && !m.m_bRead);
                Assert.Equal(1, p.GetInt("CheckTimes"));
                Assert.True(p.GetBool("CheckState"));
                // the log window: errors only at first (none), then the Log messages; a row opens its message
                Assert.Contains(Wnd + "ErrorToggle [on]", screens[3]);
                Assert.DoesNotContain(Wnd + "List/_Grid/GacLogItem", screens[3]);
                Assert.DoesNotContain(Tools + "GacError/GacLog/_objPanel", screens[3]);
                Assert.Contains(Wnd + "LogToggle [on]", screens[4]);
                Assert.Contains(Wnd + "List/_Grid/GacLogItem/Text \"", screens[4]);
                Assert.Contains(Wnd + "Msg/Text \"信息类型：  Log", screens[5]);
                // the close button hides the message, then closes the window
                Assert.DoesNotContain(Wnd, screens[6]);
                Assert.Contains(Tools + "GacError/GacLog/_objPanel/GacErrorBtn", screens[6]);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void HoldShowsNothingWithoutGmRights()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string[] screens = Run(server, "Gm\t0\n", "hold 4\nscreen\n");
                Assert.Contains("MainScenePanel/_playerName \"Player\"", screens[0]);
                Assert.DoesNotContain(Tools, screens[0]);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
