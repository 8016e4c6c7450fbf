// Stand-in for the game's leaderboard server, on 127.0.0.1 at the port given as argument. Clients
// reach it as their HTTP proxy (http_proxy=http://127.0.0.1:PORT), so any host and path is served.
//   GET ...?name=NAME&score=N   stores the entry (in memory) and answers its rank
//   GET ... without them        answers the stored scores, best first, one "NAME SCORE" a line
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class Program
{
    static readonly List<(string name, int score)> scores = new List<(string, int)>();

    public static async Task Main(string[] args)
    {
        var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine("Leaderboard stand-in on 127.0.0.1:" + args[0]);
        while (true)
        {
            TcpClient client = await listener.AcceptTcpClientAsync();
            _ = Task.Run(() => Serve(client));
        }
    }

    static void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            // "GET http://host/path?query HTTP/1.1", or "GET /path?query HTTP/1.1" when asked directly.
            string[] request = (reader.ReadLine() ?? "").Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            string target = request.Length > 1 ? request[1] : "";
            var query = new Dictionary<string, string>();
            foreach (string pair in target.Contains('?') ? target.Substring(target.IndexOf('?') + 1).Split('&') : new string[0])
            {
                string[] parts = pair.Split('=', 2);
                query[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : "";
            }
            byte[] body = Encoding.UTF8.GetBytes(Answer(query));
            byte[] head = Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n");
            stream.Write(head);
            stream.Write(body);
        }
    }

    static string Answer(Dictionary<string, string> query)
    {
        lock (scores)
        {
            if (query.TryGetValue("name", out string name) && query.TryGetValue("score", out string text) && int.TryParse(text, out int score))
            {
                scores.Add((name, score));
                return $"{name}: rank {1 + scores.Count(s => s.score > score)} of {scores.Count}";
            }
            return string.Concat(scores.OrderByDescending(s => s.score).Select(s => $"{s.name} {s.score}\n"));
        }
    }
}
