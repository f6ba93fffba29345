/*
 * Serves in-memory files over HTTP on the loopback address. The constructor picks a free port,
 * starts the listener and starts a background thread running Serve. Serve answers each request
 * with the file matching the last path segment, or 404. Dispose closes the listener, which makes
 * GetContext throw and ends the serving loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UcfeSuite.Tests.Libucfe
{
    /// <summary>
    /// Local HTTP stand-in for the outside update site of the client updater: it serves the files
    /// given, by the last segment of the requested path, on 127.0.0.1.
    /// </summary>
    internal sealed class UpdateSite : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, byte[]> _files;

        public string Url { get; }

        public UpdateSite(Dictionary<string, byte[]> files)
        {
            _files = files;
            // Binding to port 0 lets the system choose a free port, which is read and released
            // before the HttpListener claims it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // A background thread does not keep the test process alive if the listener is never
            // closed.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                // Only the last path segment is matched, so any folder prefix in the request maps
                // to the same file.
                string name = Path.GetFileName(context.Request.Url.AbsolutePath);
                if (_files.TryGetValue(name, out byte[] content))
                    context.Response.OutputStream.Write(content, 0, content.Length);
                else
                    context.Response.StatusCode = 404;
                // Closing the response sends it; a found file goes out with the default status
                // 200.
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
