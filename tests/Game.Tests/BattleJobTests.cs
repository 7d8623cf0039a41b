using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using GameServer;
using Player;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// J30, the main-line chapters, from the program's start: the world map, a zone's stages, a stage's panel,
    /// the battle start (C2S_BATTLE_BEGIN), the fight, its result (C2S_BATTLE_RESULT) and the way back.
    /// </summary>
    [Collection("Engine")]
    public class BattleJobTests
    {
        // from the main screen to the first stage's panel
        private const string ToFirstStage = PlayerRun.Login
            + "tap _WarBtn\nwait 2\ntap _goItemPrefab(Clone)#1\nwait 2\ntap m_PassItem(Clone)#1\nwait 2\n";

        [Fact]
        public void TheFirstStageIsFoughtToItsEndAndItsResultOpensTheNextStage()
        {
            // stage 101 with a fixed lineup (City_Common.SelectHero), so the fight starts from the stage panel
            string copy = PlayerRun.CopyAssets(null);
            SetCell(copy, "City_Common", "101", "SelectHero", "1001,1002,1003,0,0");
            GameServerHost server = new GameServerHost();
            server.Start(copy);
            try
            {
                int exp = server.Player.GetInt("Exp");
                string screen = PlayerRun.Run(copy, PlayerRun.NewSaveFolder(),
                    ToFirstStage + "tap BattlePanel(Clone)/m_WarBtn\nwait 24\nscreen\ntap m_BtnCon/m_WarBtn\nwait 4\nscreen\nquit\n");
                // the battle began (stamina taken), was fought by itself and won: the result panel and C2S_BATTLE_RESULT
                Assert.Equal(54, server.Player.GetInt("Strength"));
                Assert.Contains("BattleCompletePanel(Clone)/m_CompleteCon/m_WinCon/m_RoleInfoCon/m_ExpValueTxt \"EXP: +10\"", screen);
                Assert.Contains(server.GetRequestLog(), r => r.StartsWith("11/1 10001,1001,101,3,0,0,1001,1002,1003,0,0"));
                Assert.Equal(3, server.Player.m_Chapters.Find(c => c.m_iChapter == 101).m_iStar);
                Assert.Contains(server.Player.m_Chapters, c => c.m_iChapter == 102);
                Assert.Equal(exp + 10, server.Player.GetInt("Exp"));
                // the result's button leaves the battle for the main screen, which reopens the zone's stages
                // (the second screen follows the first one's last root)
                string back = screen.Substring(screen.IndexOf("MainThreadService", StringComparison.Ordinal));
                Assert.DoesNotContain("MainController", back);
                Assert.Contains("PassInfoPanel(Clone)/m_ChapterNameTxt \"Chapter 1\"", back);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void AStageNotYetOpenNamesTheStageToClearFirst()
        {
            GameServerHost server = new GameServerHost();
            server.Start(new GamePlayer().AssetsPath);
            try
            {
                string screen = PlayerRun.Run(null, PlayerRun.NewSaveFolder(),
                    PlayerRun.Login + "tap _WarBtn\nwait 2\ntap _goItemPrefab(Clone)#1\nwait 2\ntap m_PassItem(Clone)#2\nwait 1\nscreen\nquit\n");
                Assert.Contains("m_MsgTxt \"Clear Border Post first.\"", screen);
                Assert.DoesNotContain(server.GetRequestLog(), r => r.StartsWith("11/3 "));
            }
            finally
            {
                server.Stop();
            }
        }

        // one cell of cfg.sqr in the copy, and the version file's md5 of it
        private static void SetCell(string assets, string table, string key, string column, string value)
        {
            string cfg = Path.Combine(assets, "StreamingAssets", "cfg.sqr");
            string[] lines = File.ReadAllText(cfg, Encoding.UTF8).Split('\n');
            int start = Array.IndexOf(lines, "[" + table + "]");
            int col = Array.IndexOf(lines[start + 1].Split('\t'), column);
            for (int i = start + 2; i < lines.Length && !lines[i].StartsWith("["); i++)
            {
                string[] cells = lines[i].Split('\t');
                if (cells[0] == key)
                {
                    cells[col] = value;
                    lines[i] = string.Join("\t", cells);
                }
            }
            File.WriteAllText(cfg, string.Join("\n", lines), new UTF8Encoding(false));
            string md5 = Convert.ToHexString(MD5.HashData(File.ReadAllBytes(cfg))).ToLowerInvariant();
            foreach (string version in Directory.GetFiles(Path.Combine(assets, "StreamingAssets"), "*_Version.txt", SearchOption.AllDirectories))
            {
                string text = File.ReadAllText(version);
                int at = text.IndexOf("cfg.sqr,", StringComparison.Ordinal) + "cfg.sqr,".Length;
                File.WriteAllText(version, text.Substring(0, at) + md5 + text.Substring(at + 32));
            }
        }
    }
}
