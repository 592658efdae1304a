using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

// A game server for one test on a free port: answers each request (path and query) with the JSON that answer() gives
// for it, or 500 when it gives null, and keeps the paths it was asked for.
internal sealed class TestServer : IDisposable
{
    /// <summary>
    /// Port 0 lets the system pick a free port; Root reads the chosen one back from the listener.
    /// </summary>
    private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
    private readonly List<string> _paths = new List<string>();

    public TestServer(Func<string, string> answer)
    {
        _listener.Start();
        Task.Run(() =>
        {
            try
            {
                while (true)
                {
                    using (var client = _listener.AcceptTcpClient())
                    {
                        var reader = new StreamReader(client.GetStream());
                        // The request line reads "GET /path?query HTTP/1.1", so the second
                        // space-separated part is the path with its query.
                        var path = reader.ReadLine().Split(' ')[1];
                        // Skips the headers up to the blank line that ends them; a request body is
                        // never read.
                        while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                        lock (_paths) _paths.Add(path);
                        var body = Encoding.UTF8.GetBytes(answer(path) ?? "");
                        // An answer of "" gives a 500 just as null does, because only the body's
                        // length picks the status.
                        var head = Encoding.ASCII.GetBytes((body.Length > 0 ? "HTTP/1.1 200 OK" : "HTTP/1.1 500 Internal Server Error")
                            + "\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                        client.GetStream().Write(head, 0, head.Length);
                        client.GetStream().Write(body, 0, body.Length);
                    }
                }
            }
            catch (Exception) { }
        });
    }

    public string Root { get { return "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port; } }

    public string[] Paths { get { lock (_paths) return _paths.ToArray(); } }

    public void Dispose() { _listener.Stop(); }
}
