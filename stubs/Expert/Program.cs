// Stand-in for the Expert design program, which can't be had here. It connects to the add-in's
// port (EXPERT_PORT, 50100 by default) on the loopback address. Without arguments it prints each
// transfer it receives, saves it to a file and asks the add-in to close its export form. With
// "send FILE" it sends that file to the add-in as Expert's results, and ends: the results are the
// user's, an edited copy of a saved transfer.
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Expert
{
    static class Program
    {
        static int Main(string[] args)
        {
            var port = int.TryParse(Environment.GetEnvironmentVariable("EXPERT_PORT"), out var p) ? p : 50100;
            using var client = Connect(port);
            var stream = client.GetStream();
            var writer = new StreamWriter(stream) { AutoFlush = true };
            if (args.Length == 2 && args[0] == "send")
            {
                writer.WriteLine(JToken.Parse(File.ReadAllText(args[1])).ToString(Formatting.None));
                Console.WriteLine($"Expert: sent {args[1]}");
                return 0;
            }
            var reader = new StreamReader(stream);
            string line;
            for (var count = 1; (line = reader.ReadLine()) != null; count++)
            {
                var transfer = JObject.Parse(line);
                Console.WriteLine($"Expert: received project \"{transfer["ProjectName"]}\"");
                foreach (var channel in transfer["ChannelList"]["@Items"])
                {
                    Console.WriteLine($"Expert:   element {channel["ElementId"]} \"{channel["ElementName"]}\" family {channel["FamilyName"]} length {channel["ElementLength"]} mm, "
                        + $"{channel["Bolts"]["@Items"].Count()} bolts, bolt type {channel["BoltType"]}, utilization {channel["Utilization"]} %");
                }
                var file = Path.Combine(Path.GetTempPath(), $"expert-transfer-{DateTime.Now:yyyyMMdd-HHmmss}-{count}.json");
                File.WriteAllText(file, transfer.ToString(Formatting.Indented));
                Console.WriteLine($"Expert: saved {file}");
                writer.WriteLine("CloseExportForm");
            }
            return 0;
        }

        /// <summary>Tries for ten seconds, since the add-in may start Expert before it listens.</summary>
        static TcpClient Connect(int port)
        {
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    return new TcpClient("127.0.0.1", port);
                }
                catch (SocketException) when (attempt < 20)
                {
                    Thread.Sleep(500);
                }
            }
        }
    }
}
