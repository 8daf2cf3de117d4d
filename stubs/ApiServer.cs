// Stand-in for the SDK's API server: serves the files under server/ over HTTP on a free loopback
// port (a GET gets the file at its path, the query ignored; 404 when there is none) and records each
// request's path and query. Only a test's own SetAnswer changes what a path answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public sealed class ApiServer : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    private readonly Dictionary<string, string> answers = new Dictionary<string, string>();
    private readonly List<string> requests = new List<string>();

    public ApiServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        listener.Prefixes.Add(Url);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    /// <summary>The address, ending in a slash.</summary>
    public string Url { get; private set; }

    /// <summary>Each request so far, as its path and query, e.g. "event?type=14&amp;p0=1...".</summary>
    public List<string> Requests { get { lock (requests) return new List<string>(requests); } }

    public void SetAnswer(string path, string body) { lock (answers) answers[path] = body; }

    public void Dispose() { listener.Close(); }

    private void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); } catch (Exception) { return; }
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/'));
            lock (requests) requests.Add(path + context.Request.Url.Query);
            string file = Path.Combine(AppContext.BaseDirectory, "server", path);
            byte[] body = null;
            lock (answers) if (answers.ContainsKey(path)) body = Encoding.UTF8.GetBytes(answers[path]);
            if (body == null && File.Exists(file)) body = File.ReadAllBytes(file);
            context.Response.StatusCode = body == null ? 404 : 200;
            context.Response.OutputStream.Write(body ?? new byte[0], 0, body == null ? 0 : body.Length);
            context.Response.Close();
        }
    }
}
