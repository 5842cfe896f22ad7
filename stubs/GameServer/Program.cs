// Stand-in for the game's servers: the console program; runs the server until standard input closes or Ctrl-C.
using System;
using System.Globalization;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        const string Usage = "usage: GameServer [--host 127.0.0.1] [--sfs-port 9937] [--rest-port 9097] [--data DIR] [--seed N] [--round-seconds S]";

        public static int Main(string[] args)
        {
            ServerOptions options = new ServerOptions();
            for (int i = 0; i < args.Length; i += 2)
            {
                if (args[i] == "--help" || args[i] == "-h")
                {
                    Console.WriteLine(Usage);
                    return 0;
                }
                string value = i + 1 < args.Length ? args[i + 1] : null;
                try
                {
                    switch (value == null ? null : args[i])
                    {
                        case "--host": options.Host = value; break;
                        case "--sfs-port": options.SfsPort = int.Parse(value, CultureInfo.InvariantCulture); break;
                        case "--rest-port": options.RestPort = int.Parse(value, CultureInfo.InvariantCulture); break;
                        case "--data": options.DataDir = value; break;
                        case "--seed": options.Seed = int.Parse(value, CultureInfo.InvariantCulture); break;
                        case "--round-seconds": options.RoundSeconds = double.Parse(value, CultureInfo.InvariantCulture); break;
                        default: throw new FormatException("unknown or incomplete argument " + args[i]);
                    }
                }
                catch (FormatException e)
                {
                    Console.Error.WriteLine(e.Message);
                    Console.Error.WriteLine(Usage);
                    return 2;
                }
            }

            ManualResetEventSlim stop = new ManualResetEventSlim();
            Server server;
            try
            {
                server = new Server(options);
                server.Start();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("error: " + e.Message);
                return 1;
            }
            using (server)
            {
                Console.WriteLine("listening sfs " + server.Host + ":" + server.SfsPort + " rest http://" + server.Host + ":" + server.RestPort + "/ data " + server.DataDir);
                Console.Out.Flush();

                Console.CancelKeyPress += (s, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
                // Only a pipe or a terminal on standard input is watched: /dev/null (a background
                // start), a file or no input at all would end at once, so then only Ctrl-C or a
                // signal stops the server.
                if (StdinCanClose())
                {
                    new Thread(() =>
                    {
                        try
                        {
                            while (Console.In.ReadLine() != null)
                            {
                            }
                        }
                        catch (IOException)
                        {
                        }
                        stop.Set();
                    }) { IsBackground = true, Name = "stdin" }.Start();
                }
                stop.Wait();
            }
            return 0;
        }

        static bool StdinCanClose()
        {
            if (!Console.IsInputRedirected)
            {
                return true;
            }
            try
            {
                string target = new FileInfo("/proc/self/fd/0").LinkTarget ?? string.Empty;
                return target.StartsWith("pipe:") || target.StartsWith("socket:") || target.StartsWith("/dev/pts") || target.StartsWith("/dev/tty");
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
