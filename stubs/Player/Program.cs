// Stand-in for the Unity player executable: starts the game (GamePlayer) and runs frames until Application.Quit,
// reading one command a line from standard input between frames (see GamePlayer). The end of the input quits.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            GamePlayer player = new GamePlayer();
            Queue<string> lines = new Queue<string>();
            bool inputEnded = false;
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    lock (lines)
                    {
                        lines.Enqueue(line);
                    }
                }
                lock (lines)
                {
                    inputEnded = true;
                }
            });
            reader.IsBackground = true;
            player.Start();
            reader.Start();
            while (!player.IsQuitting)
            {
                string next = null;
                bool ended;
                lock (lines)
                {
                    if (lines.Count > 0)
                    {
                        next = lines.Dequeue();
                    }
                    ended = inputEnded && lines.Count == 0 && next == null;
                }
                if (next != null)
                {
                    Console.Out.Write(player.Command(next));
                    Console.Out.Flush();
                    continue;
                }
                if (ended)
                {
                    break;
                }
                // no command waiting: the game goes on
                player.RunFrames(1);
            }
            player.Quit();
            return 0;
        }
    }
}
