// Stand-in for the magazine's content server: a small static-file server on 127.0.0.1 that serves one
// folder, for the example and the tests. It is not the real server.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class ContentServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly string folder;
    public readonly string url;

    public ContentServer(string folder)
    {
        this.folder = Path.GetFullPath(folder) + Path.DirectorySeparatorChar;
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        url = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(url);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            ThreadPool.QueueUserWorkItem(_ => Reply(context));
        }
    }

    void Reply(HttpListenerContext context)
    {
        string path = Path.GetFullPath(Path.Combine(folder, Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/'))));
        if (path.StartsWith(folder) && File.Exists(path))
        {
            byte[] body = File.ReadAllBytes(path);
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }
        else context.Response.StatusCode = 404;
        context.Response.Close();
    }

    public void Dispose() { listener.Close(); }
}
