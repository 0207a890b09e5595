// Stand-in for the vendor's update site: serves the files under site/ (beside the program) over
// HTTP at http://localhost:47831/, the address of the manifest URL in solvoMexOutlookAddin.config:
// solvomex/Manifest.xml (the update manifest, values Common.Encrypt-ed), the installer it links to
// and its release notes. A query (the add-in's ?email=&pcid=) is taken and not used; a missing
// file answers 404. No state: each request is written to the console.
//   mono stubs/UpdateSite/bin/Debug/net48/UpdateSite.exe
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace UpdateSite
{
    public class UpdateSite : IDisposable
    {
        public const string Address = "http://localhost:47831/";

        private readonly HttpListener listener = new HttpListener();
        // CodeBase: the program's own folder also when a test runner shadow-copies it.
        private readonly string root = Path.Combine(Path.GetDirectoryName(new Uri(typeof(UpdateSite).Assembly.CodeBase).LocalPath), "site");

        /// <summary>Serves the site until disposed.</summary>
        public static UpdateSite Start()
        {
            var site = new UpdateSite();
            site.listener.Prefixes.Add(Address);
            site.listener.Start();
            new Thread(site.Serve) { IsBackground = true }.Start();
            return site;
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url);
                using (HttpListenerResponse response = context.Response)
                {
                    string path = Path.GetFullPath(Path.Combine(root, context.Request.Url.AbsolutePath.TrimStart('/')));
                    if (!path.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(path))
                    {
                        response.StatusCode = 404;
                        continue;
                    }
                    byte[] body = File.ReadAllBytes(path);
                    response.ContentType = path.EndsWith(".xml") ? "text/xml" : path.EndsWith(".html") ? "text/html" : "application/octet-stream";
                    response.ContentLength64 = body.Length;
                    response.OutputStream.Write(body, 0, body.Length);
                }
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        public static void Main()
        {
            using (Start())
            {
                Console.WriteLine("Update site at " + Address + "solvomex/Manifest.xml; stop it with Ctrl+C.");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
