/*
 * Drives the running client through a TestSession against a local Server to check the header bar
 * and its dialogs end to end: entering and closing a game, logging out and quitting, mute,
 * password change, the report, sign-up and the update download. Every test owns one session in a
 * using block, so the client and its server are torn down after it even when an assertion fails.
 * Actions are command strings passed to s.Do ("click", "type") on scene paths, and anything
 * asynchronous is polled with s.Until and a timeout in seconds. The server's Received log and
 * BalanceOf show what the client actually sent and what it cost.
 */
using System;
using System.IO;
using System.Linq;
using GameServer;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    /// <summary>The header's buttons and the dialogs: password change, report, sign-up, update.</summary>
    public class HeaderDialogTests
    {
        /// <summary>
        /// Path prefixes that end in a slash, so a child's name can be appended directly.
        /// </summary>
        const string Bar = "Canvas/Header/Bar/";
        const string Game = "Canvas/GameAB/";

        /// <summary>
        /// Leaves through the exit button and its confirm dialog. It then waits up to 10 s until
        /// the login form is shown and the header is gone, so a half-finished switch does not pass.
        /// The caller must be logged in with the header showing.
        /// </summary>
        static void LogOut(TestSession s)
        {
            s.Do("click " + Bar + "ExitButton");
            Assert.True(s.Shown("Canvas/ExitDialog"));
            s.Do("click Canvas/ExitDialog/YesButton");
            Assert.True(s.Until(() => s.Shown("Canvas/Login") && !s.Shown("Canvas/Header"), 10), "the login form did not come back");
        }

        [Fact]
        public void LobbyTabShowsTheLobbyAndCloseGameLeavesTheGame()
        {
            using (TestSession s = new TestSession())
            {
                s.Enter("AB1", "Canvas/GameAB", seconds: 15);
                s.Do("click Canvas/Header/Tabs/LobbyTab");
                // The lobby tab opens the lobby over the game without closing it, so the lobby,
                // the front panel and the game are all shown at the same time.
                Assert.True(s.Shown("Canvas/Lobby") && s.Shown("Canvas/FrontPanel") && s.Shown("Canvas/GameAB"));
                s.Do("click " + Bar + "CloseGameButton");
                // The game's scene goes with it.
                Assert.True(s.Until(() => s.Find("Canvas/GameAB") == null && !World.Roots().Any(r => r.name == "GameCanvas"), 10), "the game stayed");
                // Closing is reported to the server as close_game under the logged-in user, not
                // only handled on the client.
                Assert.Contains(s.Server.Received, r => r.User == "player1" && r.Cmd == "close_game");
                Assert.True(s.Shown("Canvas/Lobby") && s.Shown(Bar + "ExitButton"));
            }
        }

        [Fact]
        public void TheSameRoomAgainFromTheLobbyTabOpensTheGameAndItTakesABet()
        {
            const string G = "Canvas/GameTFC1/";
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("TFC1", "Canvas/GameTFC1");
                GameObject first = s.Find("Canvas/GameTFC1");
                s.Do("click Canvas/Header/Tabs/LobbyTab");
                s.Do("click Canvas/Lobby/Panel/Games/TFC1");
                // ReferenceEquals against the earlier object proves that a new game object was
                // opened rather than the old one shown again. With 8 s rounds a timer of 7 or more
                // means the round has just started, and the hidden blocker means the table takes
                // clicks.
                Assert.True(s.Until(() => !ReferenceEquals(s.Find("Canvas/GameTFC1"), first) && s.Shown(G + "StatusBar") && s.Number(G + "StatusBar/TimerTxt") >= 7 && !s.Shown(G + "Table/ButtonBlocker"), 30), "the game did not open for bets");
                s.Do("click " + G + "Chips/Chip10");
                s.Do("click " + G + "Table/Cards/00");
                // One 10 chip on card 00 is debited on the server, so 9990 assumes that player1
                // starts this session with 10000.
                Assert.True(s.Until(() => s.Server.BalanceOf("player1") == 9990, 10), "the bet was not accepted");
            }
        }

        [Fact]
        public void LogOutFromAGameOrAfterOneBringsBackTheLoginForm()
        {
            using (TestSession s = new TestSession())
            {
                s.Enter("AB1", "Canvas/GameAB", seconds: 15);
                // First a logout from inside a game: the game object must be destroyed along with
                // the session.
                LogOut(s);
                Assert.Null(s.Find("Canvas/GameAB"));
                s.Enter("AB1", "Canvas/GameAB", seconds: 15);
                // Then a logout after the game has been closed back to the lobby.
                s.Do("click " + Bar + "CloseGameButton");
                Assert.True(s.Until(() => s.Find("Canvas/GameAB") == null && s.Shown("Canvas/Lobby"), 10));
                LogOut(s);
                // At the login form the exit asks again, and yes ends the program.
                s.Do("click Canvas/Login/BtnHolderBg/CloseButton");
                s.Do("click Canvas/ExitDialog/YesButton");
                // Yes on the exit dialog at the login form asks the application to quit rather
                // than going back anywhere.
                Assert.True(s.App.QuitRequested);
            }
        }

        [Fact]
        public void MuteSilencesTheSoundsAndUnmuteBringsThemBack()
        {
            using (TestSession s = new TestSession())
            {
                Assert.True(s.Login("player1", "pass1"));
                // The AudioSource is fetched once before the clicks, so both toggles are checked
                // on the same component.
                AudioSource music = s.Find("AudioManager/Music").GetComponent<AudioSource>();
                s.Do("click " + Bar + "MuteButton");
                // The button's sprite name shows the current state: muteOn while silenced, muteOff
                // otherwise.
                Assert.Equal("muteOn", s.Find(Bar + "MuteButton").GetComponent<Image>().sprite.name);
                // Muting both sets mute and disables the source, and unmuting reverses both.
                Assert.True(music.mute && !music.enabled);
                s.Do("click " + Bar + "MuteButton");
                Assert.Equal("muteOff", s.Find(Bar + "MuteButton").GetComponent<Image>().sprite.name);
                Assert.True(!music.mute && music.enabled);
            }
        }

        /// <summary>
        /// Fills the three password fields, submits, waits up to 5 s for the alert, reads its text
        /// and closes it, so the next call starts with the password dialog ready again. The
        /// password dialog must already be open. The returned text is compared against the
        /// Constants messages.
        /// </summary>
        static string ChangePassword(TestSession s, string current, string next, string confirm)
        {
            s.Do("type Canvas/PasswordDialog/CurPassword " + current);
            s.Do("type Canvas/PasswordDialog/NewPassword " + next);
            s.Do("type Canvas/PasswordDialog/ConfirmPassword " + confirm);
            s.Do("click Canvas/PasswordDialog/ChangeButton");
            Assert.True(s.Until(() => s.Shown("Canvas/AlertDialog"), 5), "no message");
            string message = s.Text("Canvas/AlertDialog/Text");
            s.Do("click Canvas/AlertDialog/CloseButton");
            return message;
        }

        [Fact]
        public void PasswordChangeTakesEffectAtTheNextLogin()
        {
            using (TestSession s = new TestSession())
            {
                Assert.True(s.Login("player2", "pass2"));
                s.Do("click " + Bar + "KeyButton");
                Assert.Equal(Constants.PASSWORD_CHANGED_MSG, ChangePassword(s, "pass2", "new2", "new2"));
                // On success the password dialog closes by itself.
                Assert.False(s.Shown("Canvas/PasswordDialog"));
                LogOut(s);
                s.Do("type Canvas/Login/UsernameField player2");
                s.Do("type Canvas/Login/PasswordField pass2");
                s.Do("click Canvas/Login/LoginButton");
                // The refusal comes back from the server, so the test waits for any non-empty
                // error text rather than checking at once.
                Assert.True(s.Until(() => s.Text("Canvas/Login/LoginErrorTxt").Length > 0, 10), "the old password was not refused");
                Assert.False(s.Shown("Canvas/Lobby"));
                Assert.True(s.Login("player2", "new2"));
            }
        }

        [Fact]
        public void PasswordChangeRefusesEmptyDifferingAndWrongCurrent()
        {
            using (TestSession s = new TestSession())
            {
                Assert.True(s.Login("player2", "pass2"));
                s.Do("click " + Bar + "KeyButton");
                // A confirmation of a single space is reported as empty.
                Assert.Equal(Constants.PASSWORD_CHANGED_EMPTY, ChangePassword(s, "pass2", "new2", " "));
                Assert.Equal(Constants.PASSWORD_CHANGED_CONF_INVALID, ChangePassword(s, "pass2", "new2", "other"));
                // The empty and mismatched cases are refused on the client: no password_change
                // request reaches the server.
                Assert.DoesNotContain(s.Server.Received, r => r.Cmd == "password_change");
                Assert.Equal(Constants.PASSWORD_CHANGED_INVALID, ChangePassword(s, "wrong", "new2", "new2"));
                // A wrong current password is only caught by the server, so exactly one request
                // was sent, and the dialog stays open after the failure.
                Assert.Single(s.Server.Received, r => r.Cmd == "password_change");
                Assert.True(s.Shown("Canvas/PasswordDialog"));
            }
        }

        [Fact]
        public void ReportShowsTheServersTotalsForTodayAndForPickedDates()
        {
            // Betting stops 6 s before the draw: 10 s rounds leave the bet a few seconds.
            using (TestSession s = new TestSession(roundSeconds: 10))
            {
                s.Enter("AB1", "Canvas/GameAB", seconds: 15);
                Button info = s.Find(Game + "Buttons/InfoButton").GetComponent<Button>();
                // A round's first seconds (the timer shows once the game has its init).
                int left = 0;
                // With betting ending 6 s before the draw, a timer of 8 or more leaves at least 2
                // s to place the chip. The interactable info button shows that the game has its
                // state.
                Assert.True(s.Until(() => int.TryParse(s.Text(Game + "StatusBar/TimerTxt"), out left) && left >= 8 && info.interactable, 25), "betting did not open");
                s.Do("click " + Game + "Chips/Chip10");
                s.Do("click " + Game + "Table/DoubleBetContainer/00");
                // The bet goes when betting stops; the info button comes back once the round is drawn.
                Assert.True(s.Until(() => s.Server.Received.Any(r => r.User == "player1" && r.Cmd == "bet"), 10), "no bet sent");
                // The info button is disabled during the round and comes back once the draw is
                // over, so the report is read only after the bet has settled.
                Assert.True(s.Until(() => info.interactable, 30), "the round did not finish");
                s.Do("click " + Game + "Buttons/InfoButton");
                s.Do("click " + Game + "InfoPanel/ReportButton");
                // The report opens on today's dates, so it shows the single 10 chip staked above.
                Assert.True(s.Until(() => s.Text("Canvas/Report/BetTxt") == "10.00", 5), "today: " + s.Text("Canvas/Report/BetTxt"));
                Assert.Equal("player1", s.Text("Canvas/Report/UserNameTxt"));
                // The commission the server reports for that one 10 bet.
                Assert.Equal("0.20", s.Text("Canvas/Report/CommiTxt"));
                // The month before today, whole: no records.
                PickDay(s, "FromDate", "1");
                // Day 28 exists in every month, so this range covers the previous month on any run
                // date.
                PickDay(s, "ToDate", "28");
                s.Do("click Canvas/Report/ViewButton");
                Assert.True(s.Until(() => s.Text("Canvas/Report/BetTxt") == "0.00", 5), "last month: " + s.Text("Canvas/Report/BetTxt"));
                // From the first of last month to today again.
                s.Do("click Canvas/Report/ToDate/DateButton");
                // PickDay left the ToDate calendar on last month, so one step forward is needed to
                // reach today's day again.
                s.Do("click Canvas/Report/ToDate/Panel/NextMonth");
                s.Do("click Canvas/Report/ToDate/Panel/Days/" + DateTime.Today.Day);
                // The date button shows dd-MM-yyyy.
                Assert.Equal(DateTime.Today.ToString("dd-MM-yyyy"), s.Text("Canvas/Report/ToDate/DateButton/Text"));
                s.Do("click Canvas/Report/ViewButton");
                Assert.True(s.Until(() => s.Text("Canvas/Report/BetTxt") == "10.00", 5), "to today: " + s.Text("Canvas/Report/BetTxt"));
            }
        }

        [Fact]
        public void AReportTheWebServerDoesNotAnswerGivesTheReportButtonBack()
        {
            // This test starts its own servers. Each one is built with a different port set to 0,
            // so the web requests and the game connection go to separate instances, and stopping
            // one leaves the other running.
            using (TestSession s = new TestSession(startServer: false))
            using (Server web = new Server(new ServerOptions { Host = TestSession.Address, SfsPort = 0 }))
            {
                // The version check and the report go to the web server; the game server stays up when it goes down.
                web.Start();
                s.Server = new Server(new ServerOptions { Host = TestSession.Address, RestPort = 0 });
                s.Server.Start();
                s.Enter("AB1", "Canvas/GameAB", seconds: 15);
                // The web server is stopped only after the game is open, so the report request is
                // the one that fails.
                web.Stop();
                Button info = s.Find(Game + "Buttons/InfoButton").GetComponent<Button>();
                Assert.True(s.Until(() => info.interactable, 30), "the info button did not come");
                s.Do("click " + Game + "Buttons/InfoButton");
                s.Do("click " + Game + "InfoPanel/ReportButton");
                Button report = s.Find(Game + "InfoPanel/ReportButton").GetComponent<Button>();
                // The report button is disabled right after the click, while its request is
                // pending.
                Assert.False(report.interactable);
                // Once the request fails it must become usable again within 10 s.
                Assert.True(s.Until(() => report.interactable, 10), "the report button stays disabled");
            }
        }

        /// <summary>Opens the calendar, goes one month back and picks the day.</summary>
        static void PickDay(TestSession s, string calendar, string day)
        {
            // Opens the calendar, goes one month back and picks the day, then checks that the
            // panel closed and that the date belongs to last month. The text is dd-MM-yyyy, so
            // Substring(3) leaves MM-yyyy to compare with today's month minus one.
            string c = "Canvas/Report/" + calendar + "/";
            s.Do("click " + c + "DateButton");
            Assert.True(s.Shown(c + "Panel"));
            s.Do("click " + c + "Panel/PrevMonth");
            s.Do("click " + c + "Panel/Days/" + day);
            Assert.False(s.Shown(c + "Panel"));
            Assert.Equal(DateTime.Today.AddMonths(-1).ToString("MM-yyyy"), s.Text(c + "DateButton/Text").Substring(3));
        }

        [Fact]
        public void SignUpOpensAnEmptyPanelThatChecksItsFields()
        {
            using (TestSession s = new TestSession())
            {
                // The sign-up button appears only after the login form is ready, which can take a
                // while at startup.
                Assert.True(s.Until(() => s.Shown("Canvas/Login/SignUpButton"), 20));
                Assert.False(s.Shown("Canvas/Signup"));
                s.Do("click Canvas/Login/SignUpButton");
                Assert.True(s.Shown("Canvas/Signup"));
                Assert.Equal(string.Empty, s.Find("Canvas/Signup/UsernameField").GetComponent<InputField>().text);
                // Each row holds a field, the text typed into it and the message expected after
                // submit. Fields keep their text between rows, so each row clears the previous
                // error and exposes the next check: " " fails the username, 31/02/1990 is not a
                // real date, and "newbie@" has no domain. The order matters.
                string[][] steps =
                {
                    new[] { "UsernameField", " ", Constants.SIGNUP_EMPTY_USERNAME },
                    new[] { "UsernameField", "newbie", Constants.SIGNUP_INVALID_DOB },
                    new[] { "DobField", "31/02/1990", Constants.SIGNUP_INVALID_DOB },
                    new[] { "DobField", "15/08/1990", Constants.SIGNUP_EMPTY_EMAIL },
                    new[] { "EmailField", "newbie@", Constants.SIGNUP_INVALID_EMAIL },
                    new[] { "EmailField", "newbie@example.com", Constants.SIGNUP_LOGGING_IN },
                };
                foreach (string[] step in steps)
                {
                    s.Do("type Canvas/Signup/" + step[0] + " " + step[1]);
                    s.Do("click Canvas/Signup/SubmitButton");
                    Assert.Equal(step[2], s.Text("Canvas/Signup/MsgTxt"));
                }
                // Closing the panel also empties its fields, as the email check below shows.
                s.Do("click Canvas/Signup/CloseButton");
                Assert.False(s.Shown("Canvas/Signup"));
                Assert.Equal(string.Empty, s.Find("Canvas/Signup/EmailField").GetComponent<InputField>().text);
            }
        }

        [Fact]
        public void AnotherVersionDownloadsTheUpdateFile()
        {
            // A client version different from the server's starts the update download straight
            // away instead of the login.
            using (TestSession s = new TestSession(version: "0.9"))
            {
                // The client saves it as TEMP\NPL-Live.exe, a Windows path; running it is the Windows step.
                string saved = Environment.GetEnvironmentVariable("TEMP") + "\\NPL-Live.exe";
                try
                {
                    // The dialog's text reads "Saved in disk" once the whole file is written.
                    Assert.True(s.Until(() => s.Text("Canvas/UpdateDialog/Text") == "Saved in disk", 15), "update: " + s.Text("Canvas/UpdateDialog/Text"));
                    // The saved file must match the server's update.bin byte for byte.
                    Assert.Equal(File.ReadAllBytes(Path.Combine(s.Server.DataDir, "update.bin")), File.ReadAllBytes(saved));
                    // The progress slider ends at 1, a full download.
                    Assert.Equal(1f, s.Find("Canvas/UpdateDialog/Slider").GetComponent<Slider>().value);
                    // No login form is created while the update runs.
                    Assert.Null(s.Find("Canvas/Login"));
                }
                finally
                {
                    // The downloaded file is removed even if an assertion fails.
                    File.Delete(saved);
                }
            }
            // A server without the update file: the error is shown and nothing is saved or run.
            string noUpdate = Path.Combine(Path.GetTempPath(), "games-tests-data-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(noUpdate);
            // Copies every data file except update.bin into a fresh directory, so the second
            // server is the same apart from the missing update.
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data")).Where(f => Path.GetFileName(f) != "update.bin"))
            {
                File.Copy(file, Path.Combine(noUpdate, Path.GetFileName(file)));
            }
            // The server is started inside the try, so the temporary directory is removed even if
            // startup fails.
            using (TestSession s = new TestSession(startServer: false, version: "0.9"))
            {
                string saved = Environment.GetEnvironmentVariable("TEMP") + "\\NPL-Live.exe";
                try
                {
                    s.Server = new Server(new ServerOptions { Host = TestSession.Address, DataDir = noUpdate });
                    s.Server.Start();
                    Assert.True(s.Until(() => s.Text("Canvas/UpdateDialog/Text").StartsWith("Download failed"), 15), "update: " + s.Text("Canvas/UpdateDialog/Text"));
                    // A failed download leaves no file behind.
                    Assert.False(File.Exists(saved));
                }
                finally
                {
                    File.Delete(saved);
                    // Recursive, because the directory still holds the copied data files.
                    Directory.Delete(noUpdate, true);
                }
            }
        }
    }
}
