/*
 * Runs the whole client through TestSession to check everything before a game opens: the version
 * check at start-up, waiting for the game server, login and its error messages, remembered
 * credentials, the lobby's room buttons, room access and recovery after the server stops. Tests
 * find UI objects by canvas path, type and click with Do commands, and poll with Until. Some tests
 * replace, stop or restart the session's Server to make the connection fail at a chosen moment.
 */
using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    /// <summary>The shell's jobs: start-up, connect, log in, lobby, connection lost.</summary>
    public class ShellTests
    {
        /// <summary>
        /// Prefix of the lobby's room buttons, each named after its room.
        /// </summary>
        const string Games = "Canvas/Lobby/Panel/Games/";

        static bool LoginEnabled(TestSession s)
        {
            // Login counts as possible only when the button is both shown and interactable. This
            // is how the tests tell that the form is still waiting for the connection.
            return s.Shown("Canvas/Login/LoginButton") && s.Find("Canvas/Login/LoginButton").GetComponent<Button>().interactable;
        }

        static string Input(TestSession s, string path)
        {
            return s.Find(path).GetComponent<InputField>().text;
        }

        [Fact]
        public void StartUpLoadsTheMainSceneOnlyForTheServersVersion()
        {
            using (TestSession s = new TestSession())
            {
                Assert.True(s.Until(() => s.Shown("Canvas/Login"), 10));
                // With the default version, the login screen comes up and shows it as V 1.0.
                Assert.Equal("V 1.0", s.Text("Canvas/Login/VersionTxt"));
            }
            string download;
            // A client on 0.9 does not match the server's version, so it shows the update dialog
            // and never loads the login screen.
            using (TestSession s = new TestSession(version: "0.9"))
            {
                // The update leaves this file in the temp folder; the test deletes it once the
                // session is closed.
                download = Environment.GetEnvironmentVariable("TEMP") + "\\NPL-Live.exe";
                Assert.True(s.Until(() => s.Shown("Canvas/UpdateDialog"), 10));
                Assert.Null(s.Find("Canvas/Login"));
            }
            File.Delete(download);
            // Without a server the version check fails. The alert shows the connection error, and
            // even after another 0.3 s the login screen is not loaded.
            using (TestSession s = new TestSession(startServer: false))
            {
                Assert.True(s.Until(() => s.Shown("Canvas/AlertDialog"), 10));
                Assert.Equal("Error Connecting to server", s.Text("Canvas/AlertDialog/Text"));
                s.App.RunFor(0.3);
                Assert.Null(s.Find("Canvas/Login"));
            }
        }

        [Fact]
        public void TheLoginFormWaitsForTheConnectionAndADownServerEndsInTheNetworkError()
        {
            using (TestSession s = new TestSession(startServer: false))
            {
                // The web server answers the version check; the game server is not there.
                s.Server = new Server(new ServerOptions { Host = TestSession.Address, SfsPort = 0 });
                s.Server.Start();
                // While the game server cannot be reached, the form shows the retry panel and
                // keeps login disabled. After that, the network error dialog takes the retry
                // panel's place.
                Assert.True(s.Until(() => s.Shown("Canvas/RetryConPanel"), 10));
                Assert.True(s.Shown("Canvas/Login"));
                Assert.False(LoginEnabled(s));
                Assert.True(s.Until(() => s.Shown("Canvas/NetworkErrorPanel/AlertDialog"), 10));
                Assert.False(s.Shown("Canvas/RetryConPanel"));
                Assert.False(LoginEnabled(s));
            }
        }

        [Fact]
        public void GoodCredentialsReachTheLobbyWithTheUsersRooms()
        {
            using (TestSession s = new TestSession())
            {
                Assert.True(s.Login("player2", "pass2"));
                // The user name is shown in upper case after Welcome.
                Assert.Equal("Welcome, PLAYER2", s.Text("Canvas/Header/Bar/UserNameTxt"));
                Assert.Equal("500", s.Text("Canvas/Header/Bar/Balance/BalChipTxt"));
                Assert.False(s.Shown("Canvas/Login"));
                // Lists only buttons active in the hierarchy, in child order, so the lobby must
                // show player2's rooms TFC1 then AB1 and hide every other room.
                string[] shown = s.Find("Canvas/Lobby/Panel/Games").GetComponentsInChildren<Button>()
                    .Where(b => b.gameObject.activeInHierarchy).Select(b => b.name).ToArray();
                Assert.Equal(new[] { "TFC1", "AB1" }, shown);
            }
        }

        [Fact]
        public void AnEmptyFieldAWrongPasswordAndAnUnknownUserEachShowTheirMessage()
        {
            using (TestSession s = new TestSession())
            {
                Assert.True(s.Until(() => LoginEnabled(s), 20));
                // Each attempt types both fields, clicks login, waits up to 5 s for a non-empty
                // error label and returns its text.
                Func<string, string, string> attempt = (user, password) =>
                {
                    s.Do("type Canvas/Login/UsernameField " + user);
                    s.Do("type Canvas/Login/PasswordField " + password);
                    s.Do("click Canvas/Login/LoginButton");
                    s.Until(() => s.Text("Canvas/Login/LoginErrorTxt") != string.Empty, 5);
                    return s.Text("Canvas/Login/LoginErrorTxt");
                };
                Assert.Equal("Empty username or password..", attempt("player2", ""));
                Assert.Equal("Incorrect pasword", attempt("player2", "pass1"));
                Assert.Equal("Invalid Username", attempt("nobody", "pass2"));
                // After three refusals the lobby has never opened, and the form can still be used.
                Assert.False(s.Shown("Canvas/Lobby"));
                Assert.True(LoginEnabled(s));
            }
        }

        [Fact]
        public void RememberMeFillsTheFieldsAtTheNextStart()
        {
            // A fresh prefs file for each run keeps this test apart from other tests and earlier
            // runs. The finally block deletes it.
            string prefs = Path.Combine(Path.GetTempPath(), "games-tests-prefs-" + Guid.NewGuid().ToString("N") + ".json");
            try
            {
                using (TestSession s = new TestSession(prefsFile: prefs))
                {
                    Assert.True(s.Until(() => LoginEnabled(s), 20));
                    // The RememberMe toggle is set on before logging in, so the login below is
                    // stored in the prefs file.
                    s.Do("type Canvas/Login/RememberMe on");
                    Assert.True(s.Login("player2", "pass2"));
                }
                using (TestSession s = new TestSession(prefsFile: prefs))
                {
                    Assert.True(s.Until(() => LoginEnabled(s), 20));
                    Assert.Equal("player2", Input(s, "Canvas/Login/UsernameField"));
                    Assert.Equal("pass2", Input(s, "Canvas/Login/PasswordField"));
                    Assert.True(s.Find("Canvas/Login/RememberMe").GetComponent<Toggle>().isOn);
                    // Unticked, the next login is forgotten.
                    s.Do("type Canvas/Login/RememberMe off");
                    s.Do("click Canvas/Login/LoginButton");
                    Assert.True(s.Until(() => s.Shown("Canvas/Lobby"), 10));
                }
                // Not to be remembered, the password is not kept on disk.
                Assert.DoesNotContain("pass2", File.ReadAllText(prefs));
                using (TestSession s = new TestSession(prefsFile: prefs))
                {
                    Assert.True(s.Until(() => LoginEnabled(s), 20));
                    // The third start finds nothing remembered: the user name is empty and the
                    // toggle is off.
                    Assert.Equal(string.Empty, Input(s, "Canvas/Login/UsernameField"));
                    Assert.False(s.Find("Canvas/Login/RememberMe").GetComponent<Toggle>().isOn);
                }
            }
            finally
            {
                File.Delete(prefs);
            }
        }

        [Fact]
        public void OpeningOwnRoomEntersItsGame()
        {
            using (TestSession s = new TestSession())
            {
                Assert.True(s.Login("player2", "pass2"));
                s.Do("click " + Games + "AB1");
                Assert.True(s.Until(() => s.Shown("Canvas/GameAB"), 10));
                Assert.False(s.Shown("Canvas/Lobby"));
                Assert.True(s.Shown("Canvas/Header"));
                // Checks the client's state too, not only the canvas: gameType is DC_AB1, and the
                // server must see spawnMe from player2 within 5 s.
                Assert.Equal(GameUtils.GameType.DC_AB1, UIManager.Instance.gameType);
                Assert.True(s.Until(() => s.Server.Received.Any(r => r.User == "player2" && r.Cmd == "spawnMe"), 5));
            }
        }

        [Fact]
        public void ARoomThatIsNotTheUsersIsRefused()
        {
            using (TestSession s = new TestSession())
            {
                Assert.True(s.Login("player1", "pass1"));
                // Exiting through the header's dialog returns to the login form, so the same
                // session can log in again as player2.
                s.Do("click Canvas/Header/Bar/ExitButton");
                s.Do("click Canvas/ExitDialog/YesButton");
                // The lobby fills its buttons once, so player2 still sees player1's rooms.
                Assert.True(s.Login("player2", "pass2"));
                s.Do("click " + Games + "HR1");
                Assert.True(s.Until(() => s.Shown("Canvas/AlertDialog"), 5));
                Assert.Equal("You are not authorized to join this room...", s.Text("Canvas/AlertDialog/Text"));
                Assert.True(s.Shown("Canvas/Lobby"));
                // The refusal comes from the server: the client sent join_room naming HR1, showed
                // the alert, and stayed in the lobby.
                Assert.Contains(s.Server.Received, r => r.User == "player2" && r.Cmd == "join_room" && r.Params.Contains("HR1"));
            }
        }

        [Fact]
        public void TheConnectionLostBringsBackTheLoginFormWithTheRetryPanel()
        {
            using (TestSession s = new TestSession())
            {
                Assert.True(s.Login("player2", "pass2"));
                // Stopping the session's server drops the connection while the lobby is open.
                s.Server.Stop();
                Assert.True(s.Until(() => s.Shown("Canvas/RetryConPanel"), 10));
                Assert.True(s.Shown("Canvas/Login"));
                Assert.False(s.Shown("Canvas/Lobby"));
                Assert.False(s.Shown("Canvas/Header"));
                // The server is back before the retry: the form connects again and logs in.
                s.StartServer();
                // The retry panel closes with no network error dialog, and a normal login then
                // succeeds.
                Assert.True(s.Until(() => !s.Shown("Canvas/RetryConPanel"), 10));
                Assert.False(s.Shown("Canvas/NetworkErrorPanel"));
                Assert.True(s.Login("player2", "pass2"));
            }
        }
    }
}
