// Stand-in for the game's servers: the REST side (version, report totals, printed results, update file) over HTTP on the given host.
using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Paths are matched by their end, whatever app prefix the client puts first
    /// (wheelgame/, gameserver/, valdario/, app/):
    ///   .../getversion                          -> {"P","D","M"}
    ///   .../playerGames?username&amp;fromDate&amp;toDate  -> report totals
    ///   .../printerGameResultREST[/index]?username&amp;game&amp;fromDate&amp;toDate -> {"data":[tickets]}
    ///   .../NPL-Live.exe                        -> the update file
    /// Dates are milliseconds since 1970 of a day's midnight (as the client sends them) or a date
    /// such as 2024-05-31 or 31-05-2024; a range takes whole days, both ends included.
    /// </summary>
    public class RestSide
    {
        readonly Server server;
        HttpListener listener;
        Thread thread;

        public RestSide(Server server)
        {
            this.server = server;
        }

        public int Port { get; private set; }

        public void Start(string host, int port)
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://" + host + ":" + port + "/");
            // A request names its host in its Host header: on loopback both names are taken.
            if (host == "127.0.0.1" || host == "localhost")
            {
                listener.Prefixes.Add("http://" + (host == "localhost" ? "127.0.0.1" : "localhost") + ":" + port + "/");
            }
            listener.Start();
            Port = port;
            thread = new Thread(Loop) { IsBackground = true, Name = "rest" };
            thread.Start();
        }

        public void Stop()
        {
            if (listener != null)
            {
                try
                {
                    listener.Stop();
                    listener.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        void Loop()
        {
            while (listener.IsListening)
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
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            try
            {
                HttpListenerRequest request = context.Request;
                string path = request.Url.AbsolutePath.TrimEnd('/');
                string app = path.TrimStart('/').Split('/')[0];
                string user = request.QueryString["username"];

                if (path.EndsWith("/getversion", StringComparison.OrdinalIgnoreCase))
                {
                    Json(context, 200, server.Version());
                }
                else if (path.EndsWith("/playerGames", StringComparison.OrdinalIgnoreCase))
                {
                    DateTime from, to;
                    if (!Range(request, out from, out to))
                    {
                        Json(context, 400, new JObject { ["error"] = "fromDate and toDate: milliseconds or a date" });
                        return;
                    }
                    Json(context, 200, server.PlayerGames(user ?? string.Empty, from, to));
                }
                else if (path.IndexOf("/printerGameResultREST", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    DateTime from, to;
                    if (!Range(request, out from, out to))
                    {
                        Json(context, 400, new JObject { ["error"] = "fromDate and toDate: milliseconds or a date" });
                        return;
                    }
                    string game = request.QueryString["game"];
                    bool moneyAsDouble = app.Equals("wheelgame", StringComparison.OrdinalIgnoreCase);
                    Json(context, 200, server.PrinterResults(user ?? string.Empty, string.IsNullOrEmpty(game) ? null : game, from, to, moneyAsDouble));
                }
                else if (path.EndsWith("/" + server.UpdateFileName, StringComparison.OrdinalIgnoreCase))
                {
                    byte[] bytes = server.UpdateFile();
                    context.Response.StatusCode = 200;
                    context.Response.ContentType = "application/octet-stream";
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.OutputStream.Close();
                }
                else
                {
                    Json(context, 404, new JObject { ["error"] = "no such path: " + path });
                }
            }
            catch (Exception e)
            {
                try
                {
                    Json(context, 500, new JObject { ["error"] = e.Message });
                }
                catch (Exception)
                {
                }
            }
        }

        static bool Range(HttpListenerRequest request, out DateTime from, out DateTime to)
        {
            to = DateTime.MinValue;
            return Day(request.QueryString["fromDate"], out from) && Day(request.QueryString["toDate"], out to);
        }

        /// <summary>
        /// The client builds its milliseconds from the local date's midnight counted as if it were
        /// UTC, so the UTC date of the milliseconds is the local day meant.
        /// </summary>
        static bool Day(string text, out DateTime day)
        {
            day = DateTime.MinValue;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            long millis;
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out millis))
            {
                day = DateTime.SpecifyKind(new DateTime(1970, 1, 1).AddMilliseconds(millis).Date, DateTimeKind.Local);
                return true;
            }
            string[] formats = { "yyyy-MM-dd", "dd-MM-yyyy", "dd/MM/yyyy", "yyyy/MM/dd", "d-M-yyyy", "d/M/yyyy" };
            if (DateTime.TryParseExact(text.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out day))
            {
                day = day.Date;
                return true;
            }
            return false;
        }

        static void Json(HttpListenerContext context, int status, JObject body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.OutputStream.Close();
        }
    }
}
