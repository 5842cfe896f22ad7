using System;
using System.IO;
using System.Runtime.CompilerServices;
using GameServer;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Games.Tests
{
    /// <summary>
    /// One run of the program as a user has it: the server stand-in on a loopback address of its
    /// own, the host's scenes, and the typed commands. The engine is static, so sessions run one
    /// at a time.
    /// </summary>
    public sealed class TestSession : IDisposable
    {
        /// <summary>A loopback address of this test run; the client reads it through GAMES_SERVER_HOST.</summary>
        public static readonly string Address;

        static TestSession()
        {
            System.Random r = new System.Random();
            Address = "127." + r.Next(1, 255) + "." + r.Next(1, 255) + "." + r.Next(2, 255);
        }

        [ModuleInitializer]
        internal static void PointClientAtTestServer()
        {
            Environment.SetEnvironmentVariable("GAMES_SERVER_HOST", Address);
        }

        public readonly App App;
        public Server Server;
        readonly string dir;

        public TestSession(bool startServer = true, string version = "1.0", double roundSeconds = 12, int seed = 7, string prefsFile = null)
        {
            EngineLoop.Reset();
            dir = Path.Combine(Path.GetTempPath(), "games-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("TEMP", dir);
            if (startServer)
            {
                StartServer(roundSeconds, seed);
            }
            App = new App(new AppOptions { Version = version, DataPath = dir, PrefsFile = prefsFile ?? Path.Combine(dir, "prefs.json") });
            App.Start();
        }

        public void StartServer(double roundSeconds = 12, int seed = 7)
        {
            serverStart = DateTime.Now;
            Server = new Server(new ServerOptions { Host = Address, Seed = seed, RoundSeconds = roundSeconds });
            Server.Start();
        }

        DateTime serverStart;

        /// <summary>Runs the frames until the server has run that long (its rooms' first round ends after roundSeconds).</summary>
        public void WaitForServerTime(double seconds)
        {
            App.RunFor(Math.Max(0, seconds - (DateTime.Now - serverStart).TotalSeconds));
        }

        public string Do(string command)
        {
            return App.Execute(command);
        }

        public bool Until(Func<bool> condition, double seconds = 10)
        {
            return App.RunUntil(condition, seconds);
        }

        public GameObject Find(string path)
        {
            return App.Find(path);
        }

        public bool Shown(string path)
        {
            GameObject go = Find(path);
            return go != null && go.activeInHierarchy;
        }

        public string Text(string path)
        {
            GameObject go = Find(path);
            return go == null ? null : go.GetComponent<Text>().text;
        }

        /// <summary>The whole number a Text shows, or -1.</summary>
        public int Number(string path)
        {
            int n;
            return int.TryParse(Text(path), out n) ? n : -1;
        }

        /// <summary>Waits for the login form to be usable, then logs in; true once the lobby shows.</summary>
        public bool Login(string user, string password)
        {
            Assert.True(Until(() => Shown("Canvas/Login/LoginButton") && Find("Canvas/Login/LoginButton").GetComponent<Button>().interactable, 20), "the login form is not enabled");
            Do("type Canvas/Login/UsernameField " + user);
            Do("type Canvas/Login/PasswordField " + password);
            Do("click Canvas/Login/LoginButton");
            return Until(() => Shown("Canvas/Lobby"), 10);
        }

        /// <summary>Logs in, opens the room from the lobby and waits until the game's root shows.</summary>
        public void Enter(string room, string gamePath, string user = "player1", string password = "pass1", double seconds = 10)
        {
            Assert.True(Login(user, password));
            Do("click Canvas/Lobby/Panel/Games/" + room);
            Assert.True(Until(() => Shown(gamePath), seconds), "the game did not open");
        }

        /// <summary>The balance the header shows, or -1.</summary>
        public int HeaderBalance()
        {
            return Number("Canvas/Header/Bar/Balance/BalChipTxt");
        }

        public void Dispose()
        {
            App.Quit();
            App.RunFor(0.2);
            EngineLoop.Reset();
            if (Server != null)
            {
                Server.Stop();
            }
            try
            {
                Directory.Delete(dir, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
