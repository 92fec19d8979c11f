// Stand-in for the game's high-score server (hiscores.php), which can't be had here: a plain HTTP server
// on 127.0.0.1 that keeps the scores it is sent in memory. myState=write adds sendName with sendScores
// under sendGame; myState=read answers the scores of sendGame as lines "Name ... Score", best first.
// The game keeps its own address; the setting http_proxy=http://127.0.0.1:PORT sends its requests here,
// so the server answers whatever host a request names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;

public class HighScoreServer
{
    private readonly TcpListener listener;
    private readonly List<(string game, string name, int score)> scores = new List<(string, string, int)>();

    public HighScoreServer(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
    }

    public void Start()
    {
        listener.Start();
        Task.Run(async () =>
        {
            while (true) { Answer(await listener.AcceptTcpClientAsync()); }
        });
    }

    public void Stop() => listener.Stop();

    // One request a connection: the request line and headers, then a url-encoded form of Content-Length bytes.
    private void Answer(TcpClient client)
    {
        using NetworkStream stream = client.GetStream();
        var reader = new StreamReader(stream, Encoding.ASCII);
        int length = 0;
        for (string header = reader.ReadLine(); !string.IsNullOrEmpty(header); header = reader.ReadLine())
        {
            if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) { length = int.Parse(header.Substring(15)); }
        }
        var buffer = new char[length];
        for (int read = 0; read < length;) { read += reader.Read(buffer, read, length - read); }
        var form = HttpUtility.ParseQueryString(new string(buffer));
        string status = "200 OK", answer = "";
        lock (scores)
        {
            if (form["myState"] == "write" && int.TryParse(form["sendScores"], out int score))
            {
                scores.Add((form["sendGame"], form["sendName"], score));
            }
            else if (form["myState"] == "read")
            {
                answer = string.Join("\n", scores.Where(s => s.game == form["sendGame"]).OrderByDescending(s => s.score)
                                                 .Select(s => s.name + " ... " + s.score));
            }
            else { status = "400 Bad Request"; }
        }
        byte[] body = Encoding.UTF8.GetBytes(answer);
        byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
        stream.Write(head, 0, head.Length);
        stream.Write(body, 0, body.Length);
        client.Close();
    }

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        new HighScoreServer(port).Start();
        Console.WriteLine("High-score stand-in on http://127.0.0.1:" + port + "/ (stop with Ctrl+C)");
        Task.Delay(-1).Wait();
    }
}
