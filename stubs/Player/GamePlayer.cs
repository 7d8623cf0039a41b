// Stand-in for the Unity player: points the engine stand-in at src/Assets, loads the first scene ("LoginScene",
// its roots from SceneTable), runs frames, and takes a person's commands (one a line):
//   tap PATH          a click on the active object at that path or name (EventSystem.Tap of the UI stand-in);
//                     PATH#N picks the N-th (from 1, in screen order) of the objects that match, for list items
//   type PATH TEXT    TEXT typed into the InputField at PATH
//   wait SECONDS      frames for that much game time
//   hold SECONDS      the middle mouse button held down for that much game time, then let go (Input.GetMouseButton(2))
//   screen            every active object's path, with its Text, InputField and Toggle contents
//   quit              Application.Quit: the game's OnApplicationQuit, then everything is destroyed
// Usable from a test in the same process: new GamePlayer().Start(); player.Command("screen").
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public class GamePlayer
    {
        // src/Assets (found from the working folder upwards unless GAME_ASSETS_PATH says)
        public string AssetsPath;
        // Application.persistentDataPath: GAME_PERSISTENT_PATH, or a fresh temp folder
        public string PersistentPath;
        // game seconds per frame
        public float FrameTime = 1f / 30f;
        // game seconds per real second while running frames (so background network replies arrive in
        // time); 0 runs frames without waiting. GAME_PLAYER_SPEED sets it.
        public float Speed = 4f;

        private Stopwatch m_clock = new Stopwatch();
        private double m_gameSeconds;
        private bool m_started;

        public GamePlayer()
        {
            AssetsPath = Environment.GetEnvironmentVariable("GAME_ASSETS_PATH");
            if (string.IsNullOrEmpty(AssetsPath))
            {
                AssetsPath = FindAssets();
            }
            PersistentPath = Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH");
            if (string.IsNullOrEmpty(PersistentPath))
            {
                PersistentPath = Path.Combine(Path.GetTempPath(), "game-persistent-" + Guid.NewGuid().ToString("N"));
            }
            string speed = Environment.GetEnvironmentVariable("GAME_PLAYER_SPEED");
            float s;
            if (!string.IsNullOrEmpty(speed) && float.TryParse(speed, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out s))
            {
                Speed = s;
            }
        }

        private static string FindAssets()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string p = Path.Combine(d.FullName, "src", "Assets");
                    if (Directory.Exists(Path.Combine(p, "Resources")) || Directory.Exists(Path.Combine(p, "Settings")))
                    {
                        return p;
                    }
                }
            }
            return Path.GetFullPath(Path.Combine("src", "Assets"));
        }

        public bool IsQuitting
        {
            get { return EngineLoop.IsQuitting; }
        }

        // a fresh engine, the first scene loaded and a few frames run
        public void Start()
        {
            EngineLoop.Reset();
            Directory.CreateDirectory(PersistentPath);
            EngineLoop.Configure(AssetsPath, Path.Combine(AssetsPath, "StreamingAssets"), PersistentPath, Path.Combine(AssetsPath, "Resources"));
            SceneManager.BuildScenes = new List<string>(SceneTable.BuildScenes);
            string settings = Path.Combine(AssetsPath, "Settings");
            SceneManager.SceneBuilder = name => SceneTable.Build(name, settings);
            m_clock.Restart();
            m_gameSeconds = 0;
            m_started = true;
            SceneManager.LoadScene(SceneTable.BuildScenes[0]);
            RunFrames(2);
        }

        public void RunFrames(int count)
        {
            for (int i = 0; i < count && !EngineLoop.IsQuitting; i++)
            {
                Pace();
                EngineLoop.RunFrame(FrameTime);
                m_gameSeconds += FrameTime;
            }
        }

        // waits until real time has caught up with game time / Speed
        private void Pace()
        {
            if (Speed <= 0f)
            {
                return;
            }
            double due = m_gameSeconds / Speed;
            double now = m_clock.Elapsed.TotalSeconds;
            if (due > now)
            {
                Thread.Sleep(TimeSpan.FromSeconds(Math.Min(due - now, 1.0)));
            }
            else if (now - due > 0.5)
            {
                // do not race to catch up after a slow frame
                m_clock.Restart();
                m_gameSeconds = 0;
            }
        }

        public void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime));
            RunFrames(frames);
        }

        // runs one command line; returns what it prints
        public string Command(string line)
        {
            if (!m_started)
            {
                Start();
            }
            line = (line ?? "").Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return "";
            }
            string verb = line;
            string rest = "";
            int sp = line.IndexOf(' ');
            if (sp > 0)
            {
                verb = line.Substring(0, sp);
                rest = line.Substring(sp + 1).Trim();
            }
            switch (verb)
            {
                case "tap":
                    return Tap(rest);
                case "type":
                    return Type(rest);
                case "wait":
                    float s;
                    if (!float.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out s))
                    {
                        return "wait: give a number of seconds\n";
                    }
                    Wait(s);
                    return "";
                case "hold":
                    float h;
                    if (!float.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out h))
                    {
                        return "hold: give a number of seconds\n";
                    }
                    Input.SetMouseButton(2, true);
                    Wait(h);
                    Input.SetMouseButton(2, false);
                    RunFrames(1);
                    return "";
                case "screen":
                    return Screen();
                case "quit":
                    Quit();
                    return "";
            }
            return "unknown command: " + verb + " (tap PATH, type PATH TEXT, wait SECONDS, hold SECONDS, screen, quit)\n";
        }

        public void Quit()
        {
            Application.Quit();
            if (m_started)
            {
                EngineLoop.Shutdown();
                m_started = false;
            }
        }

        private string Tap(string path)
        {
            GameObject go = FindActive(path);
            if (go == null)
            {
                return "tap: no active object " + path + "\n";
            }
            // a finger's tap lasts a frame: the press is held over one frame before it is let go
            bool handled = EventSystem.PointerDown(go);
            RunFrames(1);
            handled = handled && EventSystem.PointerUp();
            RunFrames(1);
            return handled ? "" : "tap: nothing took the tap on " + PathOf(go) + "\n";
        }

        private string Type(string rest)
        {
            int sp = rest.IndexOf(' ');
            string path = sp < 0 ? rest : rest.Substring(0, sp);
            string text = sp < 0 ? "" : rest.Substring(sp + 1);
            GameObject go = FindActive(path);
            if (go == null)
            {
                return "type: no active object " + path + "\n";
            }
            bool ok = EventSystem.TypeText(go, text);
            RunFrames(1);
            return ok ? "" : "type: no input field at " + PathOf(go) + "\n";
        }

        // the active object at the path (full, or its end) or with the name; the last one on screen wins,
        // or with "#N" the N-th one (from 1)
        public GameObject FindActive(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            string p = path.TrimStart('/');
            int nth = 0;
            int hash = p.LastIndexOf('#');
            if (hash > 0 && int.TryParse(p.Substring(hash + 1), out nth) && nth > 0)
            {
                p = p.Substring(0, hash);
            }
            GameObject found = null;
            foreach (GameObject go in ActiveObjects())
            {
                string full = PathOf(go);
                if (full == p || full.EndsWith("/" + p, StringComparison.Ordinal))
                {
                    found = go;
                    if (--nth == 0)
                    {
                        break;
                    }
                }
            }
            return nth > 0 ? null : found;
        }

        public static string PathOf(GameObject go)
        {
            StringBuilder sb = new StringBuilder(go.name);
            for (Transform t = go.transform.parent; t != null; t = t.parent)
            {
                sb.Insert(0, t.name + "/");
            }
            return sb.ToString();
        }

        // every active object, depth first, scene by scene
        public IEnumerable<GameObject> ActiveObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in EngineLoop.RootObjects())
            {
                Collect(root.transform, list);
            }
            return list;
        }

        private static void Collect(Transform t, List<GameObject> list)
        {
            if (t == null || !t.gameObject.activeSelf)
            {
                return;
            }
            list.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++)
            {
                Collect(t.GetChild(i), list);
            }
        }

        public string Screen()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject go in ActiveObjects())
            {
                sb.Append(PathOf(go));
                InputField input = go.GetComponent<InputField>();
                Text text = go.GetComponent<Text>();
                Toggle toggle = go.GetComponent<Toggle>();
                if (input != null)
                {
                    sb.Append(" [input: \"").Append(Escape(input.text)).Append("\"]");
                }
                if (text != null && text.enabled)
                {
                    sb.Append(" \"").Append(Escape(text.text)).Append('"');
                }
                if (toggle != null)
                {
                    sb.Append(toggle.isOn ? " [on]" : " [off]");
                }
                sb.Append('\n');
            }
            return sb.ToString();
        }

        private static string Escape(string s)
        {
            return (s ?? "").Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "").Replace("\"", "\\\"");
        }
    }
}
