// The start (host/): stand-in doing Unity's part. The player: application settings, the scenes' builders, the first scene, the frames in real time.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Host.SceneBuilders;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public class AppOptions
    {
        /// <summary>Application.version; the server stand-in's data names the same.</summary>
        public string Version = "1.0";
        public string ProductName = "NPL-Live";
        public string Identifier = "com.npl.live";
        /// <summary>Application.dataPath; null: the folder of the program.</summary>
        public string DataPath;
        /// <summary>Where PlayerPrefs are kept; null: the engine stand-in's default.</summary>
        public string PrefsFile;
        /// <summary>UIManager's input mode: bets by click (Mouse) or typed into the seats (Keyboard).</summary>
        public UIManager.InputType InputType;
    }

    /// <summary>
    /// Does what the Unity player does for this project: sets the application's settings, loads
    /// the first scene, and runs the frames; Execute runs one typed command.
    /// </summary>
    public class App
    {
        public const double FramesPerSecond = 60.0;
        public const string FirstScene = "Loader";

        static readonly TimeSpan framePeriod = TimeSpan.FromSeconds(1.0 / FramesPerSecond);
        static readonly object registerLock = new object();
        static bool registered;

        readonly Commands commands;

        bool quit;

        /// <summary>Set by the quit command or by the scripts' Application.Quit.</summary>
        public bool QuitRequested
        {
            get { return quit || Application.QuitRequested; }
            set { quit = value; }
        }

        /// <summary>
        /// Registers every scene builder with the engine stand-in, so that LoadScene and
        /// LoadSceneAsync of those names build them. Safe to call more than once.
        /// </summary>
        public static void RegisterScenes()
        {
            lock (registerLock)
            {
                SceneManager.RegisterBuilder(FirstScene, SceneBuilders.FirstScene.Build);
                SceneManager.RegisterBuilder("wheel", WheelScene.Build);
                SceneManager.RegisterBuilder("GameAB", GameABScene.Build);
                SceneManager.RegisterBuilder("Game90", Game90Scene.Build);
                SceneManager.RegisterBuilder("GameTFC1", GameTFC1Scene.Build);
                SceneManager.RegisterBuilder("GameR", GameRScene.Build);
                SceneManager.RegisterBuilder("GameABC", GameABCScene.Build);
                SceneManager.RegisterBuilder("GameS2W2", GameS2W2Scene.Build);
                SceneManager.RegisterBuilder("GameTez", GameTezScene.Build);
                SceneManager.RegisterBuilder("GameJJ2", GameJJ2Scene.Build);
                SceneManager.RegisterBuilder("Game16C", Game16CScene.Build);
                SceneManager.RegisterBuilder("Game52C", Game52CScene.Build);
                SceneManager.RegisterBuilder("GameDC", GameDCScene.Build);
                SceneManager.RegisterBuilder("GameJJ3", GameJJ3Scene.Build);
                registered = true;
            }
        }

        public App(AppOptions o)
        {
            o = o ?? new AppOptions();
            Application.version = o.Version;
            Application.productName = o.ProductName;
            Application.identifier = o.Identifier;
            Application.dataPath = o.DataPath ?? Path.GetFullPath(AppContext.BaseDirectory).TrimEnd(Path.DirectorySeparatorChar);
            if (o.PrefsFile != null)
            {
                PlayerPrefs.FilePath = o.PrefsFile;
            }
            WheelScene.InputType = o.InputType;
            if (!registered)
            {
                RegisterScenes();
            }
            commands = new Commands(this);
        }

        /// <summary>Loads the first scene, as the player does when it starts.</summary>
        public void Start()
        {
            SceneManager.LoadScene(FirstScene);
        }

        /// <summary>One frame of the engine.</summary>
        public void Frame()
        {
            EngineLoop.Frame();
        }

        /// <summary>Runs one typed command and returns what it prints.</summary>
        public string Execute(string commandLine)
        {
            return commands.Execute(commandLine);
        }

        /// <summary>
        /// Runs frames in real time, about 60 a second, for that long, or until a quit is asked.
        /// </summary>
        public void RunFor(double seconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            long frames = 0;
            while (clock.Elapsed.TotalSeconds < seconds && !QuitRequested)
            {
                Frame();
                frames++;
                SleepUntil(clock, TimeSpan.FromTicks(framePeriod.Ticks * frames), seconds);
            }
        }

        /// <summary>
        /// Runs frames in real time until the condition holds (checked after each frame) or the
        /// time is up; tells which.
        /// </summary>
        public bool RunUntil(Func<bool> condition, double timeoutSeconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            long frames = 0;
            while (clock.Elapsed.TotalSeconds < timeoutSeconds)
            {
                Frame();
                frames++;
                if (condition())
                {
                    return true;
                }
                SleepUntil(clock, TimeSpan.FromTicks(framePeriod.Ticks * frames), timeoutSeconds);
            }
            return condition();
        }

        /// <summary>The object at a hierarchy path (inactive ones too), or null.</summary>
        public GameObject Find(string path)
        {
            return World.Find(path);
        }

        /// <summary>
        /// What the player does on quitting: OnApplicationQuit on every script that has one.
        /// </summary>
        public void Quit()
        {
            foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true))
            {
                MethodInfo m = mb.GetType().GetMethod("OnApplicationQuit", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m == null)
                {
                    continue;
                }
                try
                {
                    m.Invoke(mb, null);
                }
                catch (TargetInvocationException e)
                {
                    UnityEngine.Debug.LogException(e.InnerException);
                }
            }
        }

        static void SleepUntil(Stopwatch clock, TimeSpan target, double limitSeconds)
        {
            TimeSpan limit = TimeSpan.FromSeconds(limitSeconds);
            if (target > limit)
            {
                target = limit;
            }
            TimeSpan wait = target - clock.Elapsed;
            if (wait > TimeSpan.Zero)
            {
                Thread.Sleep(wait);
            }
        }
    }
}
