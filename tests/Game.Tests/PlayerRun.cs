using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Player;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Runs the player as the README starts it, on a save and a copy of the data that a test gives.
    /// </summary>
    public static class PlayerRun
    {
        // the commands that sign in from the login screen and wait for the main screen; with payment on, a real
        // login opens the limited gift (LoadingScene.OnLoadingFinish), which its back button closes
        public const string Login = "wait 5\ntap m_LoginBtn\nwait 6\ntap _GiftInfo/BackBtn\nwait 1\n";

        // a save in which the first-run prologue battle has been played, as a second start has
        public const string PlayedSave = "<Msg><BattleShow><sDataType sDataType=\"全局数据\" /><sMsg sMsg=\"False\" /></BattleShow></Msg>";

        // the same, after a login on server 1
        public const string LoginedSave = "<Msg><BattleShow><sDataType sDataType=\"全局数据\" /><sMsg sMsg=\"False\" /></BattleShow>"
            + "<LoginedServerIds><sDataType sDataType=\"全局数据\" /><sMsg sMsg=\"1\" /></LoginedServerIds></Msg>";

        // what the last Run wrote to standard error: the engine stand-in's log, with each exception a script threw
        public static string LastErrors = string.Empty;

        public static string NewSaveFolder(string save = PlayedSave)
        {
            string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // no save at all: a first start
            if (save != null)
            {
                File.WriteAllText(Path.Combine(folder, "ClientData.xml"), save);
            }
            return folder;
        }

        // a copy of the data, with the one server record of ip.txt changed
        public static string CopyAssets(Action<string[]> changeServer)
        {
            string assets = new GamePlayer().AssetsPath;
            string copy = Path.Combine(Path.GetTempPath(), "game-assets-" + Guid.NewGuid().ToString("N"));
            foreach (string dir in new[] { "Settings", "StreamingAssets", "Resources" })
            {
                CopyFolder(Path.Combine(assets, dir), Path.Combine(copy, dir));
            }
            if (changeServer != null)
            {
                string ipPath = Path.Combine(copy, "StreamingAssets", "ip.txt");
                string[] fields = File.ReadAllText(ipPath).Trim().TrimStart('\uFEFF').Split(',');
                changeServer(fields);
                WriteServerList(copy, "\uFEFF" + string.Join(",", fields) + "\n");
            }
            return copy;
        }

        // writes a copy's ip.txt and, as the CDN publishes a changed file, its md5 in the version file
        public static void WriteServerList(string copy, string text)
        {
            string ipPath = Path.Combine(copy, "StreamingAssets", "ip.txt");
            string versionPath = Path.Combine(copy, "StreamingAssets", "Android_ChineseSimplified", "Android_ChineseSimplified_Version.txt");
            string oldMd5 = Convert.ToHexStringLower(MD5.HashData(File.ReadAllBytes(ipPath)));
            File.WriteAllText(ipPath, text);
            string newMd5 = Convert.ToHexStringLower(MD5.HashData(File.ReadAllBytes(ipPath)));
            File.WriteAllText(versionPath, File.ReadAllText(versionPath).Replace("ip.txt," + oldMd5, "ip.txt," + newMd5));
        }

        // the player as the README starts it, in a process of its own: it reads the input, and when a
        // second part is given, that part follows once the output shows the marker and the action has run;
        // an account given is the SDK's guest account (GAME_ACCOUNT), else the device's own
        public static string Run(string assets, string save, string input, string marker = null, Action between = null, string rest = null, string account = null)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"));
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            if (assets != null)
            {
                info.Environment["GAME_ASSETS_PATH"] = assets;
            }
            info.Environment["GAME_PERSISTENT_PATH"] = save;
            if (account != null)
            {
                info.Environment["GAME_ACCOUNT"] = account;
            }
            // half the player's usual pace: more real time for each game second, so a busy machine keeps up
            info.Environment["GAME_PLAYER_SPEED"] = "2";
            using (Process p = Process.Start(info))
            {
                StringBuilder errors = new StringBuilder();
                p.ErrorDataReceived += (s, e) => { lock (errors) { errors.AppendLine(e.Data); } };
                p.BeginErrorReadLine();
                p.StandardInput.Write(input);
                StringBuilder output = new StringBuilder();
                if (marker != null)
                {
                    p.StandardInput.Flush();
                    string line;
                    while ((line = p.StandardOutput.ReadLine()) != null && !line.Contains(marker))
                    {
                        output.AppendLine(line);
                    }
                    between();
                    p.StandardInput.Write(rest);
                }
                p.StandardInput.Close();
                output.Append(p.StandardOutput.ReadToEnd());
                Assert.True(p.WaitForExit(60000));
                // the standard error read to its end
                p.WaitForExit();
                LastErrors = errors.ToString();
                return output.ToString();
            }
        }

        private static void CopyFolder(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }
    }
}
