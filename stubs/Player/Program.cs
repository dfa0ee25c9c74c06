// Stand-in for the Unity player: loads scene Main from the manifest, runs frames (30 a game
// second) until quit, and takes the device's typed commands on standard input (see Device).
// Setting PLAYER_CLOCK: "real" (default) paces frames in real time for a person; "fast" runs
// frames only for commands, as fast as they go, for a test.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            foreach (string name in new[] { "Assembly-CSharp", "FrameWork", "DOTween", "Plugins" })
            {
                try { Assembly.Load(name); } catch (Exception) { }
            }
            bool fast = Environment.GetEnvironmentVariable("PLAYER_CLOCK") == "fast";
            var device = new Device(Console.Out);
            Application.UrlOpened += url => Console.Out.WriteLine("url " + url);
            SceneManager.LoadScene("Main");
            EngineLoop.Frame();

            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            var clock = Stopwatch.StartNew();
            long frames = 0;
            while (!Application.QuitRequested && !device.QuitRequested)
            {
                if (device.FramesToRun > 0)
                {
                    device.FramesToRun--;
                    RunFrame(fast, clock, ref frames, device.TakeInput());
                    if (device.FramesToRun == 0) device.FinishWait();
                    continue;
                }
                string command;
                if (fast)
                {
                    if (!lines.TryTake(out command, Timeout.Infinite)) break;
                }
                else if (!lines.TryTake(out command))
                {
                    if (lines.IsCompleted) break;
                    RunFrame(fast, clock, ref frames, null);
                    continue;
                }
                device.Execute(command);
            }
            PlayerPrefs.Save();
            Console.Out.WriteLine("quit");
            Console.Out.Flush();
            return 0;
        }

        static void RunFrame(bool fast, Stopwatch clock, ref long frames, Action input)
        {
            EngineLoop.Frame(input);
            frames++;
            if (fast) return;
            long due = (long)(frames * 1000 / 30.0);
            long now = clock.ElapsedMilliseconds;
            if (due > now) Thread.Sleep((int)(due - now));
        }
    }
}
