// The start (host/): stand-in doing Unity's part. Main: starts the player, runs the frames in real time and takes typed commands from standard input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace Host
{
    public static class Program
    {
        const string Usage = "usage: Host [--version V] [--prefs FILE] [--input mouse|keyboard]\n" +
            "Then one command a line on standard input: " + Commands.Help;

        public static int Main(string[] args)
        {
            AppOptions options = new AppOptions();
            // Each option takes the following argument as its value; once Next has moved i on,
            // args[i - 1] is the option and args[i] its value.
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--version":
                    case "--prefs":
                    case "--input":
                        string value = Next(args, ref i);
                        // A missing value, or an --input value that Enum.TryParse cannot read into
                        // options.InputType (case ignored), ends the run with exit code 2.
                        if (value == null || (args[i - 1] == "--input" && !Enum.TryParse(value, true, out options.InputType)))
                        {
                            Console.Error.WriteLine(args[i] + " needs a value");
                            Console.Error.WriteLine(Usage);
                            return 2;
                        }
                        if (args[i - 1] == "--version")
                        {
                            options.Version = value;
                        }
                        else if (args[i - 1] == "--prefs")
                        {
                            options.PrefsFile = value;
                        }
                        break;
                    case "-h":
                    case "--help":
                        Console.WriteLine(Usage);
                        return 0;
                    default:
                        Console.Error.WriteLine("unknown argument " + args[i]);
                        Console.Error.WriteLine(Usage);
                        return 2;
                }
            }
            App.RegisterScenes();
            App app = new App(options);

            // Lines are read on their own thread and queued; the main thread runs the frames and
            // takes the queued commands between them.
            ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
            ManualResetEventSlim inputClosed = new ManualResetEventSlim(false);
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    lines.Enqueue(line);
                }
                // Set only after the last line is queued, so once it is set an empty queue means
                // every line has been run.
                inputClosed.Set();
            });
            // A background thread, so a reader still blocked in ReadLine does not hold the process
            // open.
            reader.IsBackground = true;
            reader.Start();

            app.Start();
            // Frame n is due n periods after start; e.g. were FramesPerSecond 50, the period would
            // be 20 ms and frame 10 due at 200 ms, and the loop sleeps only the time left until
            // then.
            TimeSpan period = TimeSpan.FromSeconds(1.0 / App.FramesPerSecond);
            Stopwatch clock = Stopwatch.StartNew();
            long frames = 0;
            while (!app.QuitRequested)
            {
                app.Frame();
                frames++;
                string command;
                // All queued commands run between two frames; once one asks to quit, later lines
                // are left unrun.
                while (!app.QuitRequested && lines.TryDequeue(out command))
                {
                    string output = app.Execute(command);
                    if (output.Length > 0)
                    {
                        Console.WriteLine(output);
                    }
                    Console.Out.Flush();
                    // A command that ran frames itself (wait) moves the clock on.
                    frames = Math.Max(frames, (long)(clock.Elapsed.Ticks / period.Ticks));
                }
                if (inputClosed.IsSet && lines.IsEmpty)
                {
                    break;
                }
                // A negative wait means the loop is behind, so the next frame runs at once without
                // sleeping.
                TimeSpan wait = TimeSpan.FromTicks(period.Ticks * frames) - clock.Elapsed;
                if (wait > TimeSpan.Zero)
                {
                    Thread.Sleep(wait);
                }
            }
            app.Quit();
            Console.Out.Flush();
            // Network threads of the scripts must not keep the process alive.
            Environment.Exit(0);
            return 0;
        }

        static string Next(string[] args, ref int i)
        {
            if (i + 1 >= args.Length)
            {
                return null;
            }
            i++;
            return args[i];
        }
    }
}
