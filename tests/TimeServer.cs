/*
 * Minimal HTTP responder for clock tests. It listens on a loopback port, and a background loop
 * answers each connection with an empty 200 response whose Date header carries the fixed time in
 * RFC 1123 form. Url reports the chosen port, and Dispose stops the listener.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

/// <summary>A time server on 127.0.0.1 whose answers carry the given time in their Date header.</summary>
public sealed class TimeServer : IDisposable
{
    /// <summary>
    /// Port 0 lets the system choose a free port.
    /// </summary>
    private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

    public TimeServer(DateTime utc)
    {
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                using (TcpClient client = await listener.AcceptTcpClientAsync())
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader request = new StreamReader(stream);
                    // Reads up to the blank line that ends the request headers before answering.
                    while (!string.IsNullOrEmpty(await request.ReadLineAsync())) { }
                    byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nDate: " + utc.ToString("r") + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                    await stream.WriteAsync(answer, 0, answer.Length);
                }
            }
        });
    }

    public string Url { get { return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/"; } }

    public void Dispose()
    {
        listener.Stop();
    }
}
