// Stand-in for the time server ServerTime asks: a loopback HTTP server on a free port that answers
// any GET or HEAD with 200 and a Date header (now). The host starts it and points ServerTime's URL
// setting at Start()'s answer.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public sealed class TimeServer : IDisposable
{
    TcpListener listener;

    // Returns the server's URL, "http://127.0.0.1:PORT/".
    public string Start()
    {
        listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
        return "http://" + IPAddress.Loopback + ":" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
    }

    public void Stop() { listener?.Stop(); }

    public void Dispose() { Stop(); }

    void Serve()
    {
        var l = listener;
        while (true)
        {
            TcpClient client;
            try { client = l.AcceptTcpClient(); }
            catch (Exception) { return; } // stopped
            using (client)
            {
                try
                {
                    client.ReceiveTimeout = 5000;
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string method = (reader.ReadLine() ?? "").Split(' ')[0];
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    string status = method == "GET" || method == "HEAD" ? "200 OK" : "405 Method Not Allowed";
                    byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nDate: " + DateTime.UtcNow.ToString("r")
                        + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                    stream.Write(answer, 0, answer.Length);
                }
                catch (IOException) { }
            }
        }
    }
}
