// Stand-in for the game's bundle server (not reachable here): serves the files of its folder
// (the version file and the scene bundles) over HTTP on 127.0.0.1, at the paths the game asks for.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

public sealed class BundleServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly string folder;

    /// <summary>host:port, the value for GAME_BUNDLE_HOST.</summary>
    public string Host { get; }

    BundleServer(string folder, int port)
    {
        this.folder = folder;
        Host = "127.0.0.1:" + port;
        listener.Prefixes.Add("http://" + Host + "/");
        listener.Start();
        Task.Run(Serve);
    }

    /// <summary>Serves the folder (by default the one next to the program that holds the game's bundle files).</summary>
    public static BundleServer Start(string folder = null)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return new BundleServer(folder ?? Path.Combine(AppContext.BaseDirectory, "BundleServer"), port);
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch { return; }
            string file = Path.GetFullPath(Path.Combine(folder, context.Request.Url.AbsolutePath.TrimStart('/')));
            if (file.StartsWith(Path.GetFullPath(folder)) && File.Exists(file))
            {
                byte[] data = File.ReadAllBytes(file);
                context.Response.ContentLength64 = data.Length;
                await context.Response.OutputStream.WriteAsync(data, 0, data.Length);
            }
            else context.Response.StatusCode = 404;
            context.Response.Close();
        }
    }

    public void Dispose()
    {
        if (listener.IsListening) listener.Close();
    }
}
