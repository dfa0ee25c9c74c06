// Stand-in for the game's server: a console program on 127.0.0.1 that keeps accounts and player
// state in memory and answers the client's requests from that state and the table data.
// Wire: one JSON object a line, UTF-8, ending in '\n', both ways; every message has "actionId"
// (a request's as a number or a string) and its fields at top level. A new connection gets
// nothing until it sends. Settings (environment variables):
//   GAME_SERVER_PORT     port (12001)
//   GAME_SERVER_DATA     folder of the data tables (default Resources/Data beside the program)
//   GAME_SERVER_GUIDE    guide state of new accounts: 1-7, or 100 / "over" (default 1)
//   GAME_SERVER_VERSION  the current client version that 20016 names (default 1.0.0)
//   GAME_SERVER_NOTICE   the notice of 20010 as "title|content" (empty: none)
//   GAME_SERVER_PURSE    coins and diamonds of a new account as "coins,diamonds" (500,50)
//   GAME_SERVER_BOX_OPEN ms every box takes to open (default: its OpenTime in the item table)
//   GAME_SERVER_LEVEL    level of a new account, which opens its soldiers and skills (1)
//   GAME_SERVER_SIGNIN   the sign-in days a new account has behind it (0)
//   GAME_SERVER_MATCH_*, GAME_SERVER_FLAG_RATE, GAME_SERVER_RES_RATE: the match's (Match.cs)
// Logs to standard error; standard output gets only "listening <port>" once ready.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main()
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            int port = int.Parse(Setting("GAME_SERVER_PORT", "12001"));
            Game.Load(Setting("GAME_SERVER_DATA", Path.Combine(AppContext.BaseDirectory, "Resources", "Data")));
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.Out.WriteLine("listening " + port);
            Console.Out.Flush();
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(new Session(client).Run) { IsBackground = true }.Start();
            }
        }

        public static string Setting(string name, string fallback)
        {
            return Environment.GetEnvironmentVariable(name) ?? fallback;
        }

        public static void Log(string text)
        {
            Console.Error.WriteLine("[server] " + text);
        }
    }
}
