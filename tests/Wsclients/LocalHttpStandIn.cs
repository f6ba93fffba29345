/*
 * Serves HTTP on a free loopback port for client tests. The constructor picks a port, starts an
 * HttpListener and launches a background loop. The loop records each request in Requests and then
 * writes the reply that the caller's function returns. Because a request is queued before its
 * reply is sent, it is already in Requests by the time the client's call returns. Dispose closes
 * the listener, which ends the loop.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace UcfeSuite.Tests.Wsclients
{
    /// <summary>
    /// A local stand-in of an outside HTTP server on 127.0.0.1: it keeps each request it receives
    /// and answers it with what the test's function gives (status, content type, body).
    /// </summary>
    internal sealed class LocalHttpStandIn : IDisposable
    {
        /// <summary>
        /// Snapshot of one request: method, path with query, a copy of the headers and the body
        /// read as UTF-8.
        /// </summary>
        public class Received
        {
            public string Method;
            public string PathAndQuery;
            public WebHeaderCollection Headers;
            public string Body;
        }

        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Item1 is the status code, Item2 the content type and Item3 the body text, which is sent
        /// as UTF-8.
        /// </summary>
        private readonly Func<Received, Tuple<int, string, string>> answer;

        public LocalHttpStandIn(Func<Received, Tuple<int, string, string>> answer)
        {
            this.answer = answer;
            // Binding to port 0 lets the system pick a free port; the probe is stopped at once so
            // that HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            // Serve runs on the thread pool and is not awaited, so the constructor returns once
            // the listener has started.
            Task.Run(Serve);
        }

        public string Url { get; }

        public ConcurrentQueue<Received> Requests { get; } = new ConcurrentQueue<Received>();

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Closing the listener in Dispose makes this pending call throw, and the catch
                    // turns that into the end of the loop.
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                // The headers are copied into a new collection that the test keeps after the
                // context is closed.
                var received = new Received
                {
                    Method = context.Request.HttpMethod,
                    PathAndQuery = context.Request.Url.PathAndQuery,
                    Headers = new WebHeaderCollection { context.Request.Headers }
                };
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    received.Body = reader.ReadToEnd();
                // The request is queued before the answer function runs, so the function and the
                // test both see the same record.
                Requests.Enqueue(received);
                Tuple<int, string, string> reply = answer(received);
                byte[] bytes = Encoding.UTF8.GetBytes(reply.Item3);
                context.Response.StatusCode = reply.Item1;
                context.Response.ContentType = reply.Item2;
                // The length comes from the encoded bytes, not from the string, because non-ASCII
                // characters take more than one byte.
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
