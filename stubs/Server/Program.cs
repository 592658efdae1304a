// Stand-in for the game's servers: starts them at Resources/BuildSetting.json's UrlOffical and runs until killed.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        // Arguments: the repository root (holding Resources/ and data/; by default the one above the project folder), and a
        // newer release to announce: version=<apk version>, code=<script version>, resource=<tables' version>, or the next
        // defend-home event: defend=<minutes until it opens>, or close=<activity id> to end a running activity now; lines of
        // standard input in that form publish one while the servers run.
        public static void Main(string[] args)
        {
            var root = args.Any(a => !a.Contains('=')) ? args.First(a => !a.Contains('=')) : FindRoot(AppContext.BaseDirectory) ?? FindRoot(Directory.GetCurrentDirectory());
            if (root == null)
            {
                Console.Error.WriteLine("Resources/BuildSetting.json not found; pass the repository root as the argument");
                Environment.Exit(1);
            }
            var setting = JsonDocument.Parse(File.ReadAllText(Path.Combine(root, "Resources", "BuildSetting.json"))).RootElement;
            var url = new Uri(setting.GetProperty("UrlOffical").GetString());
            var servers = new GameServers(root);
            foreach (var arg in args.Where(a => a.Contains('='))) Publish(servers, arg);
            servers.Start(url);
            Console.WriteLine("Game servers on " + url + " (data: " + Path.Combine(root, "data") + ")");
            string line;
            while ((line = Console.ReadLine()) != null) Publish(servers, line.Trim());
            Thread.Sleep(Timeout.Infinite);
        }

        private static void Publish(GameServers servers, string setting)
        {
            var pair = setting.Split('=', 2);
            if (pair[0] == "version") servers.Version = pair[1];
            else if (pair[0] == "code") servers.CodeVersion = int.Parse(pair[1]);
            else if (pair[0] == "resource") servers.ResourceVersion = int.Parse(pair[1]);
            else if (pair[0] == "defend") servers.OpenDefend(int.Parse(pair[1]));
            else if (pair[0] == "close") servers.CloseActivity(int.Parse(pair[1]));
            else return;
            Console.WriteLine("Published " + setting);
        }

        private static string FindRoot(string dir)
        {
            for (; dir != null; dir = Path.GetDirectoryName(dir))
            {
                if (File.Exists(Path.Combine(dir, "Resources", "BuildSetting.json"))) return dir;
            }
            return null;
        }
    }
}
