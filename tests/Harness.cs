// Starts the server stand-in and Players as a user would, and types commands into a Player.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameTests
{
    /// <summary>
    /// Root is the nearest folder, at or above the test binaries, that holds Game.sln. The
    /// programs, the data file and the working directory all hang off it.
    /// </summary>
    static class Paths
    {
        public static readonly string Root = FindRoot();
        /// <summary>
        /// Only a base path holding "/Release/" with forward slashes chooses Release; every other
        /// path gives Debug.
        /// </summary>
        public static readonly string Config = AppContext.BaseDirectory.Contains("/Release/") ? "Release" : "Debug";

        static string FindRoot()
        {
            // Path.GetDirectoryName gives null past the file system root, which ends the walk and
            // leads to the throw.
            for (string d = AppContext.BaseDirectory; d != null; d = Path.GetDirectoryName(d))
                if (File.Exists(Path.Combine(d, "Game.sln"))) return d;
            throw new InvalidOperationException("no Game.sln above " + AppContext.BaseDirectory);
        }

        /// <summary>
        /// For "Player" under a Debug run this gives
        /// Root/stubs/Player/bin/Debug/net10.0/Player.dll, which must already be built.
        /// </summary>
        public static string Program(string project) => Path.Combine(Root, "stubs", project, "bin", Config, "net10.0", project + ".dll");
    }

    /// <summary>A console program run with `dotnet`, its standard output read line by line.</summary>
    public class Proc : IDisposable
    {
        readonly Process m_Process;
        /// <summary>
        /// The output handler fills this on its own thread and ReadLine drains it, so each line
        /// waits here until a reader takes it.
        /// </summary>
        readonly BlockingCollection<string> m_Lines = new BlockingCollection<string>();
        public readonly List<string> Log = new List<string>();

        public Proc(string project, IDictionary<string, string> env)
        {
            var info = new ProcessStartInfo("dotnet", "\"" + Paths.Program(project) + "\"")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                UseShellExecute = false, WorkingDirectory = Paths.Root,
                StandardOutputEncoding = System.Text.Encoding.UTF8,
            };
            // These entries are added to the environment the child inherits, replacing any
            // variable of the same name.
            foreach (var kv in env) info.Environment[kv.Key] = kv.Value;
            m_Process = Process.Start(info);
            // The handlers are attached before BeginOutputReadLine and BeginErrorReadLine start
            // the reading, so no early line misses them. Null data marks the end of the stream and
            // is dropped.
            m_Process.OutputDataReceived += (s, e) => { if (e.Data != null) m_Lines.Add(e.Data); };
            // Error lines arrive on another thread, hence the lock around the add.
            m_Process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (Log) Log.Add(e.Data); };
            m_Process.BeginOutputReadLine();
            m_Process.BeginErrorReadLine();
        }

        public string ReadLine(TimeSpan timeout)
        {
            // This blocks up to the timeout for the next line. On timeout the exception carries
            // the last 40 error lines.
            if (!m_Lines.TryTake(out string line, timeout)) throw new TimeoutException("no output; log:\n" + string.Join("\n", Log.TakeLast(40)));
            return line;
        }

        /// <summary>
        /// Flushing sends the command at once, since Do waits for the reply right after.
        /// </summary>
        public void WriteLine(string line) { m_Process.StandardInput.WriteLine(line); m_Process.StandardInput.Flush(); }

        public bool Exited(int ms) => m_Process.WaitForExit(ms);

        public virtual void Dispose()
        {
            // Kill(true) ends the process and its children. An InvalidOperationException, raised
            // when the process is already gone, is ignored.
            try { if (!m_Process.HasExited) m_Process.Kill(true); } catch (InvalidOperationException) { }
            m_Process.Dispose();
        }
    }

    public sealed class Server : Proc
    {
        public readonly int Port;

        Server(int port, IDictionary<string, string> env) : base("GameServer", env) { Port = port; }

        /// <summary>A port nothing listens on now.</summary>
        public static int FreePort()
        {
            // Port 0 lets the system pick a free port, which is read back and then released so the
            // server can bind it.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static Server Start(IDictionary<string, string> settings = null)
        {
            int port = FreePort();
            var env = new Dictionary<string, string> { { "GAME_SERVER_PORT", port.ToString() } };
            // Settings are copied after the port, so a GAME_SERVER_PORT among them would replace
            // the chosen port while Port keeps the chosen value.
            if (settings != null) foreach (var kv in settings) env[kv.Key] = kv.Value;
            var server = new Server(port, env);
            // Lines before the one starting with "listening" are dropped. Each read waits up to 30
            // s, so a server that stays silent ends in a TimeoutException.
            while (!server.ReadLine(TimeSpan.FromSeconds(30)).StartsWith("listening")) { }
            return server;
        }
    }

    /// <summary>The Player on the fast clock, pointed at a server, with its own PlayerPrefs folder.</summary>
    public sealed class Player : Proc
    {
        public readonly string PrefsDir;

        Player(string prefs, IDictionary<string, string> env) : base("Player", env) { PrefsDir = prefs; }

        public static Player Start(Server server, string prefsDir = null)
        {
            // Each Player gets its own new temporary prefs folder unless one is passed in. Passing
            // another Player's folder makes the two share saved settings.
            prefsDir ??= Directory.CreateTempSubdirectory("prefs").FullName;
            return new Player(prefsDir, new Dictionary<string, string>
            {
                { "PLAYER_CLOCK", "fast" }, { "PLAYER_PREFS_DIR", prefsDir },
                { "GAME_SERVER", "127.0.0.1:" + (server?.Port ?? 1) },
            });
        }

        /// <summary>Types a command; the screen lines it printed, up to its "ok" (an "error" throws).</summary>
        public List<string> Do(string command)
        {
            WriteLine(command);
            var lines = new List<string>();
            while (true)
            {
                // A reply ends with a line starting "ok " or "error ", and every line before it
                // belongs to the answer. An error becomes an InvalidOperationException naming the
                // command, which Shown relies on.
                string line = ReadLine(TimeSpan.FromSeconds(60));
                if (line.StartsWith("ok ")) return lines;
                if (line.StartsWith("error ")) throw new InvalidOperationException(command + ": " + line);
                lines.Add(line);
            }
        }

        public List<string> Show(string path = null) => Do(path == null ? "show" : "show " + path);

        /// <summary>Lets game time pass until a shown line contains every one of the parts.</summary>
        public string WaitFor(params string[] parts) => WaitFor(40, parts);

        public string WaitFor(double seconds, params string[] parts)
        {
            var clock = Stopwatch.StartNew();
            while (true)
            {
                // The screen is read before any wait, so a line already there returns without game
                // time passing. All the parts must be in the same line.
                string hit = Show().FirstOrDefault(l => parts.All(l.Contains));
                if (hit != null) return hit;
                // The limit is real time on the Stopwatch, 40 s by default, not game time.
                if (clock.Elapsed.TotalSeconds > seconds)
                    throw new TimeoutException("no line with " + string.Join(" + ", parts) + "\n" + string.Join("\n", Show()) + "\nlog:\n" + string.Join("\n", Log.TakeLast(40)));
                // Between reads, 0.2 s of game time passes, then a short real pause.
                Do("wait 0.2");
                Thread.Sleep(20);
            }
        }

        public override void Dispose()
        {
            // quit asks the Player to end, and the code waits up to 3 s for it. Any failure, such
            // as a process already gone, is ignored, and base.Dispose then kills whatever still
            // runs.
            try { WriteLine("quit"); Exited(3000); } catch (Exception) { }
            base.Dispose();
        }
    }
}

namespace GameTests
{
    /// <summary>What a player types to get through the account screens, and the checks and waits the tests share.</summary>
    static class Game
    {
        /// <summary>
        /// The table is built on the first call to Tr and then shared by all tests.
        /// </summary>
        static Dictionary<string, string> s_Texts;

        /// <summary>The Chinese text of a translation key, as the game shows it.</summary>
        public static string Tr(string key)
        {
            if (s_Texts == null)
            {
                // Filled before it is shared: test classes run in parallel and would read a half-filled table.
                var texts = new Dictionary<string, string>();
                // The first row is skipped as the header. Each other row is split on tabs into the
                // key and its text; rows with fewer than two cells are passed over, and a repeated
                // key keeps its last text.
                foreach (string line in File.ReadLines(Path.Combine(Paths.Root, "src", "Resources", "Data", "TranslationTable.txt")).Skip(1))
                {
                    string[] cells = line.Split('\t');
                    if (cells.Length > 1) texts[cells[0]] = cells[1];
                }
                s_Texts = texts;
            }
            // A key missing from the table throws KeyNotFoundException.
            return s_Texts[key];
        }

        public static void Register(Player p, string user, string password)
        {
            p.WaitFor("UserLoginWindow");
            p.Do("click RegisterBtn");
            p.Do("type RegisterUser " + user);
            p.Do("type RegisterPassword " + password);
            p.Do("type RegisterPassword1 " + password);
            p.Do("click agreementToggle");
            p.Do("click confirmBtn");
            // Register waits for the message holding MessageBox_2's text and closes it before
            // returning.
            p.WaitFor("MessageBoxWindow", Tr("MessageBox_2"));
            p.Do("click SureBtn");
        }

        public static void Login(Player p, string user, string password)
        {
            // Login returns right after the click without waiting, so callers wait for the screen
            // they expect.
            p.Do("type User " + user);
            p.Do("type Password " + password);
            p.Do("click LoginBtn");
        }

        /// <summary>A new account, logged in, on the home screen.</summary>
        public static void NewPlayer(Player p, string user)
        {
            Register(p, user, "abc12345");
            Login(p, user, "abc12345");
            p.WaitFor("HomeWindow", "UserName: text " + user);
        }

        /// <summary>Whether an active object is at that path.</summary>
        public static bool Shown(Player p, string path)
        {
            // Showing a path the Player cannot show answers with "error", which Do raises as
            // InvalidOperationException and this method turns into false.
            try { p.Show(path); return true; }
            catch (InvalidOperationException) { return false; }
        }

        /// <summary>How many shown lines contain the part.</summary>
        public static int Count(List<string> screen, string part) => screen.Count(l => l.Contains(part));

        /// <summary>Lets game time pass until the condition holds.</summary>
        public static void Until(Player p, Func<bool> done)
        {
            // The condition is checked between waits of 0.2 s of game time. After 101 waits (20.2
            // s of game time), the next failed check throws with the current screen.
            for (int i = 0; !done(); i++)
            {
                if (i > 100) throw new TimeoutException(string.Join("\n", p.Show()));
                p.Do("wait 0.2");
                Thread.Sleep(20);
            }
        }
    }
}
