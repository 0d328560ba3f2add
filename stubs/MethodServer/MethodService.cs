// A small stand-in of the Method service, which can't be had here: on 127.0.0.1 it answers a
// request for a short pay link with its sector and key with a new link of its own making, and
// refuses any other. Run: mono MethodServer.exe PORT SECTOR KEY
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MethodServer
{
    public sealed class MethodService : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        private readonly string _prefix;

        private readonly long _sector;

        private readonly string _key;

        public MethodService(int port, long sector, string key)
        {
            _prefix = $"http://127.0.0.1:{port}/";
            _sector = sector;
            _key = key;

            _listener.Prefixes.Add(_prefix);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            using (new MethodService(int.Parse(args[0]), long.Parse(args[1]), args[2]))
            {
                Console.WriteLine($"Method service stand-in on http://127.0.0.1:{args[0]}/");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;

                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }

                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            int status;
            object answer;

            try
            {
                var request = JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
                var accepted = context.Request.Url.AbsolutePath == "/shortlink"
                               && (long?) request["sector"] == _sector && (string) request["key"] == _key;

                status = accepted ? 200 : 403;
                answer = accepted ? (object) new { link = $"{_prefix}pay/{Guid.NewGuid():N}" } : new { error = "access denied" };
            }
            catch (JsonException)
            {
                status = 400;
                answer = new { error = "bad request" };
            }

            var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
