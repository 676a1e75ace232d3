// Stand-in for the notes catalogue's download host, which can't be had: serves the files of one folder with
// their Content-Length, 404 for others, in 4096-byte pieces with a pause between them, as a slow line would.
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace Stubs
{
    public sealed class NotesServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string folder;
        readonly TimeSpan pause;

        public NotesServer(string folder, string prefix, TimeSpan pause)
        {
            this.folder = folder;
            this.pause = pause;
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                try
                {
                    var context = await listener.GetContextAsync();
                    _ = Task.Run(() => Respond(context));
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        async Task Respond(HttpListenerContext context)
        {
            var path = Path.Combine(folder, Path.GetFileName(Uri.UnescapeDataString(context.Request.Url.AbsolutePath)));
            try
            {
                if (File.Exists(path))
                {
                    var bytes = File.ReadAllBytes(path);
                    context.Response.ContentLength64 = bytes.Length;
                    for (var sent = 0; sent < bytes.Length; sent += 4096)
                    {
                        await context.Response.OutputStream.WriteAsync(bytes, sent, Math.Min(4096, bytes.Length - sent));
                        await context.Response.OutputStream.FlushAsync();
                        await Task.Delay(pause);
                    }
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
            catch (Exception)
            {
                // The app hung up, as a stopped download does.
            }
        }

        public void Dispose() => listener.Close();
    }
}
