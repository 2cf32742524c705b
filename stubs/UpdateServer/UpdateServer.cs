// Stand-in for the remote update and analytics server that the update service asks: answers the
// update query from a folder of packages named <app>_<version>.zip, serves them with Range (the
// download resumes) and appends analytics posts to a file. Console, HttpListener on 127.0.0.1.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace UpdateServer
{
    public class UpdateServer
    {
        private readonly string _prefix;
        private readonly string _packagesFolder;
        private readonly string _analyticsFile;
        private readonly HttpListener _listener = new HttpListener();

        /// <param name="prefix">the server's address, e.g. http://127.0.0.1:8090/</param>
        /// <param name="packagesFolder">the folder of packages</param>
        /// <param name="analyticsFile">the file the analytics posts are appended to</param>
        public UpdateServer(string prefix, string packagesFolder, string analyticsFile)
        {
            _prefix = prefix.EndsWith("/") ? prefix : prefix + "/";
            _packagesFolder = packagesFolder;
            _analyticsFile = analyticsFile;
            _listener.Prefixes.Add(_prefix);
        }

        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("UpdateServer <packages folder> [http://127.0.0.1:8090/] [analytics file]");
                return 1;
            }
            var server = new UpdateServer(args.Length > 1 ? args[1] : "http://127.0.0.1:8090/", args[0],
                args.Length > 2 ? args[2] : Path.Combine(args[0], "analytics.log"));
            server.Start();
            Console.WriteLine("UpdateServer on " + server._prefix + " serving " + Path.GetFullPath(args[0]));
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        public void Start()
        {
            _listener.Start();
            _listener.BeginGetContext(Accept, null);
        }

        private void Accept(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(result);
                _listener.BeginGetContext(Accept, null);
            }
            catch (Exception)
            {
                return;
            }
            Handle(context);
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            response.KeepAlive = false;
            try
            {
                var path = request.Url.AbsolutePath;
                Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery + " " + request.Headers["Range"]);
                if (path == "/update")
                {
                    Query(request.QueryString["app"], request.QueryString["version"], response);
                }
                else if (path.StartsWith("/packages/"))
                {
                    Package(Path.Combine(_packagesFolder, Path.GetFileName(path)), request.Headers["Range"], response);
                }
                else if (path == "/analyze" && request.HttpMethod == "POST")
                {
                    using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    {
                        var body = reader.ReadToEnd();
                        lock (_analyticsFile)
                        {
                            File.AppendAllText(_analyticsFile, body.TrimEnd('\r', '\n') + Environment.NewLine);
                        }
                    }
                }
                else
                {
                    response.StatusCode = 404;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                response.StatusCode = 500;
            }
            response.Close();
        }

        /// <summary>
        /// The newest package of the app above the version asked, as UpdateInfo JSON; 204 where none.
        /// </summary>
        private void Query(string app, string version, HttpListenerResponse response)
        {
            var newest = Directory.GetFiles(_packagesFolder, app + "_*.zip")
                .Select(f => Path.GetFileNameWithoutExtension(f).Substring(app.Length + 1))
                .Where(v => ToVersion(v) != null && ToVersion(v) > ToVersion(version))
                .OrderByDescending(ToVersion).FirstOrDefault();
            if (newest == null)
            {
                response.StatusCode = 204;
                return;
            }
            var json = "{\"OriginVersionCode\":\"" + version + "\",\"TargtargetVersionCode\":\"" + newest
                       + "\",\"DownloadUrl\":\"" + _prefix + "packages/" + app + "_" + newest + ".zip\"}";
            var bytes = Encoding.UTF8.GetBytes(json);
            response.ContentType = "application/json";
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private static Version ToVersion(string code)
        {
            Version version;
            return Version.TryParse(code != null && code.Contains(".") ? code : code + ".0", out version) ? version : null;
        }

        /// <summary>
        /// The package file, from the Range's start where one is asked ("bytes=N-").
        /// </summary>
        private static void Package(string file, string range, HttpListenerResponse response)
        {
            if (!File.Exists(file))
            {
                response.StatusCode = 404;
                return;
            }
            using (var stream = File.OpenRead(file))
            {
                long start = 0;
                if (range != null && range.StartsWith("bytes="))
                {
                    start = long.Parse(range.Substring(6).Split('-')[0]);
                    if (start >= stream.Length)
                    {
                        response.StatusCode = 416;
                        return;
                    }
                    response.StatusCode = 206;
                    response.AddHeader("Content-Range", "bytes " + start + "-" + (stream.Length - 1) + "/" + stream.Length);
                }
                response.ContentLength64 = stream.Length - start;
                stream.Seek(start, SeekOrigin.Begin);
                stream.CopyTo(response.OutputStream);
            }
        }
    }
}
