// Stand-in for the game's servers: starts them at Resources/BuildSetting.json's UrlOffical and runs until killed.
using System;
using System.IO;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        // Argument: the repository root (holding Resources/ and data/); by default the one above the project folder.
        public static void Main(string[] args)
        {
            var root = args.Length > 0 ? args[0] : FindRoot(AppContext.BaseDirectory) ?? FindRoot(Directory.GetCurrentDirectory());
            if (root == null)
            {
                Console.Error.WriteLine("Resources/BuildSetting.json not found; pass the repository root as the argument");
                Environment.Exit(1);
            }
            var setting = JsonDocument.Parse(File.ReadAllText(Path.Combine(root, "Resources", "BuildSetting.json"))).RootElement;
            var url = new Uri(setting.GetProperty("UrlOffical").GetString());
            var servers = new GameServers(root);
            servers.Start(url);
            Console.WriteLine("Game servers on " + url + " (data: " + Path.Combine(root, "data") + ")");
            Thread.Sleep(Timeout.Infinite);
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
