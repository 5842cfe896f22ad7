/*
 * Plays Horse Race through a TestSession whose server runs 8-second rounds. The panels, betting
 * table and race are checked against the known winners and against the server's balances and
 * received commands. Horses are numbered 1 to 10 on the track and score card but sit on table
 * seats 0 to 9, so Seat maps each horse by its last digit. Each test waits for a round still
 * taking bets, places chips by clicking, then follows the countdown, race and win dialog into the
 * next round.
 */
using System;
using System.Linq;
using GameServer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// Horse Race (room HR1) played from the lobby: short rounds of 8 seconds, of which the first 3
    /// take bets, and the server's seed 7, so the winning horses are known.
    /// </summary>
    public class HR1Tests
    {
        const string G = "Canvas/GameTez/";

        /// <summary>Room HR1's winning horses with the seed 7, in order.</summary>
        static readonly string[] Draws = { "2", "7", "8", "9", "3", "1", "9", "5" };

        static string Msg(TestSession s)
        {
            return s.Text(G + "StatusBar/InstructionPanel/MsgTxt");
        }

        /// <summary>Waits for a round that still has a second or more for bets.</summary>
        static void UntilBettingOpens(TestSession s)
        {
            // All three must hold: a timer of 7 or more, the betting panel shown, and its
            // ButtonBlocker hidden. The 40-second limit spans several rounds.
            Assert.True(s.Until(() => s.Number(G + "StatusBar/TimerTxt") >= 7 && s.Shown(G + "Betting") && !s.Shown(G + "Betting/ButtonBlocker"), 40), "no round opened for bets");
        }

        /// <summary>A horse's seat: horse 10 bets on seat 0.</summary>
        static string Seat(int horse)
        {
            return G + "Betting/Horses/" + horse % 10;
        }

        static string Chips(TestSession s, int horse)
        {
            return s.Text(Seat(horse) + "/Chip/Text");
        }

        static float X(TestSession s, int horse)
        {
            // Horse positions are compared along x in the track's local space, the direction the
            // race is run.
            return s.Find(G + "Track/Horse" + horse).transform.localPosition.x;
        }

        [Fact]
        public void EnteringShowsBalanceRoomTimerScoreCardAndPreviousRaceInfoOpensAndClosesToTheLobby()
        {
            DateTime start = DateTime.Now;
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                Assert.True(s.Login("player1", "pass1"));
                // the first race is drawn 8 s after the server starts; entering after it shows it
                s.Do("wait " + Math.Max(0, 9 - (DateTime.Now - start).TotalSeconds).ToString(System.Globalization.CultureInfo.InvariantCulture));
                s.Do("click Canvas/Lobby/Panel/Games/HR1");
                Assert.True(s.Until(() => s.Shown(G + "PrevSpinPanel"), 10), "the previous race is not shown");
                // The first winner, Draws[0], is horse 2, which the panel shows by number, by name
                // and by the horse2 photo.
                Assert.Equal("2  HORSE 2", s.Text(G + "PrevSpinPanel/MsgTxt"));
                Assert.Equal("horse2", s.Find(G + "PrevSpinPanel/HorsePhoto").GetComponent<UnityEngine.UI.Image>().sprite.name);
                Assert.Equal(Draws[0], s.Text(G + "ScoreCard/Row0/LuckyNo"));
                // Only Row0 is filled, so the game was entered after exactly one race.
                Assert.Equal(string.Empty, s.Text(G + "ScoreCard/Row1/LuckyNo"));
                Assert.Equal(s.Server.BalanceOf("player1"), s.Number(G + "StatusBar/BalanceTxt"));
                Assert.Equal(s.Server.BalanceOf("player1"), s.HeaderBalance());
                Assert.Contains("TZ", s.Text(G + "StatusBar/RoomIdTxt"));

                UntilBettingOpens(s);
                // The previous-race panel is gone once betting opens.
                Assert.False(s.Shown(G + "PrevSpinPanel"));
                // The timer is read before the info panel opens; after 1.2 seconds it must have
                // dropped by at least one while staying above 0.
                int left = s.Number(G + "StatusBar/TimerTxt");
                s.Do("click " + G + "Betting/Buttons/InfoButton");
                Assert.True(s.Shown(G + "InfoPanel/GameHistoryCont"));
                s.Do("click " + G + "InfoPanel/CloseButton");
                Assert.False(s.Shown(G + "InfoPanel"));
                s.Do("wait 1.2");
                Assert.InRange(s.Number(G + "StatusBar/TimerTxt"), 1, left - 1);

                // This screen closes through the header's CloseGameButton, which must reach the
                // lobby and send close_game.
                s.Do("click Canvas/Header/Bar/CloseGameButton");
                Assert.True(s.Until(() => s.Shown("Canvas/Lobby") && !s.Shown("Canvas/GameTez"), 10), "the game did not close to the lobby");
                Assert.Contains(s.Server.Received, r => r.Cmd == "close_game");
            }
        }

        [Fact]
        public void HorseEvensAndOddsBetsUndoDoubleAndClearWorkOnTheTable()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("HR1", "Canvas/GameTez");
                UntilBettingOpens(s);
                int before = s.HeaderBalance();
                s.Do("click " + G + "Betting/Chips/Chip10");
                // Two clicks put 20 on horse 3; the right click takes back the last 10.
                s.Do("click " + Seat(3));
                s.Do("click " + Seat(3));
                Assert.Equal("20", Chips(s, 3));
                s.Do("rclick " + Seat(3));
                Assert.Equal("10", Chips(s, 3));

                // evens are horses 2, 4, 6, 8 and 10; odds 1, 3, 5, 7 and 9
                s.Do("click " + G + "Betting/EVENS");
                // Each even horse gets one 10 chip, horse 10 on seat 0 included; odd horse 1 stays
                // empty.
                Assert.All(new[] { 2, 4, 6, 8, 10 }, h => Assert.Equal("10", Chips(s, h)));
                Assert.Equal(string.Empty, Chips(s, 1));
                s.Do("click " + G + "Betting/ODDS");
                // Horse 3 already held 10, so ODDS brings it to 20.
                Assert.Equal("20", Chips(s, 3));
                Assert.All(new[] { 1, 5, 7, 9 }, h => Assert.Equal("10", Chips(s, h)));
                // 10 on horse 3 plus 50 from the evens plus 50 from the odds makes 110.
                Assert.Equal("110", s.Text(G + "StatusBar/InPlayTxt"));

                // Double doubles every horse, so horse 3 goes from 20 to 40 and the total from 110
                // to 220.
                s.Do("click " + G + "Betting/Buttons/DoubleButton");
                Assert.Equal("40", Chips(s, 3));
                Assert.Equal("20", Chips(s, 10));
                Assert.Equal("220", s.Text(G + "StatusBar/InPlayTxt"));
                Assert.Equal(before - 220, s.HeaderBalance());

                // Clear empties all ten horses and gives the whole 220 back to the balance.
                s.Do("click " + G + "Betting/Buttons/ClearButton");
                Assert.All(Enumerable.Range(1, 10), h => Assert.Equal(string.Empty, Chips(s, h)));
                Assert.Equal("0", s.Text(G + "StatusBar/InPlayTxt"));
                Assert.Equal(before, s.HeaderBalance());
            }
        }

        [Fact]
        public void BetsAreSentTheRaceIsWonAndShownAndTheNextRoundRepeatsThem()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("HR1", "Canvas/GameTez");
                UntilBettingOpens(s);
                // The number of filled score-card rows picks the coming winner; with one filled
                // row it is Draws[1], horse 7.
                int draw = int.Parse(Draws[Enumerable.Range(0, 10).Count(i => s.Text(G + "ScoreCard/Row" + i + "/LuckyNo") != string.Empty)]);
                // Takes the horse after the winner and wraps 10 back to 1, so it always differs
                // from the winner: 7 gives 8, and 10 gives 1.
                int other = draw % 10 + 1;
                string room = s.Text(G + "StatusBar/RoomIdTxt");
                int before = s.HeaderBalance();
                s.Do("click " + G + "Betting/Chips/Chip20");
                s.Do("click " + Seat(draw));
                s.Do("click " + Seat(other));
                Assert.Equal("40", s.Text(G + "StatusBar/InPlayTxt"));
                Assert.Equal(before - 40, s.HeaderBalance());

                // sent at stop_betting and accepted
                Assert.True(s.Until(() => Msg(s) == "Your bet have been accepted", 10), "the bet was not accepted");
                // The filter keeps only the bet command that carries seats.
                Received sent = s.Server.Received.Single(r => r.Cmd == "bet" && r.Params.Contains("seat"));
                JArray bets = (JArray)JObject.Parse(sent.Params)["bets"];
                // Seats are sent as the horse's last digit, so a bet on horse 10 is sent as seat
                // 0.
                Assert.Equal(new[] { draw % 10 + "=20", other % 10 + "=20" }.OrderBy(x => x),
                    bets.Select(b => (string)b["seat"] + "=" + (int)b["bet"]).OrderBy(x => x));
                Assert.Equal(before - 40, s.Server.BalanceOf("player1"));

                // the countdown, then the race: every horse runs, the winner crosses the line first
                Assert.True(s.Until(() => s.Shown(G + "Track/CountDownTxt"), 5), "no countdown on the track");
                // The finish line is taken as 600 units past the winner's position when the
                // countdown appears.
                float line = X(s, draw) + 600f;
                // The other horse moving past the winner's starting position shows the horses are
                // running.
                Assert.True(s.Until(() => X(s, other) > line - 600f, 10), "the horses did not run");
                Assert.True(s.Until(() => s.Shown(G + "InfoLayer/WinDialog"), 10), "no win dialog");
                // When the win dialog opens, the winner stands exactly on the line and every other
                // horse is short of it.
                Assert.Equal(line, X(s, draw));
                Assert.All(Enumerable.Range(1, 10).Where(h => h != draw), h => Assert.True(X(s, h) < line));
                Assert.Equal(draw.ToString(), s.Text(G + "InfoLayer/WinDialog/HorseBadge/Text"));
                Assert.Equal("HORSE " + draw, s.Text(G + "InfoLayer/WinDialog/HorseTxt"));
                // The 20 on the winner comes back as 180; the 20 on the other horse is lost, so
                // the balance ends at before - 40 + 180.
                Assert.Equal("180", s.Text(G + "InfoLayer/WinDialog/WinTxt"));
                Assert.Equal("YOU WIN", Msg(s));
                Assert.Equal(before - 40 + 180, s.Server.BalanceOf("player1"));
                Assert.Equal(before - 40 + 180, s.HeaderBalance());
                Assert.Equal(before - 40 + 180, s.Number(G + "StatusBar/BalanceTxt"));
                Assert.Equal(draw.ToString(), s.Text(G + "ScoreCard/Row0/LuckyNo"));

                // the next round, and Repeat puts the bets back
                UntilBettingOpens(s);
                // The status message returns to the betting prompt once the new round opens.
                Assert.Equal("Place your chips", Msg(s));
                Assert.NotEqual(room, s.Text(G + "StatusBar/RoomIdTxt"));
                Assert.Equal(string.Empty, Chips(s, draw));
                // Repeat puts back the last round's 20 on each of the two horses.
                s.Do("click " + G + "Betting/Buttons/RepeatButton");
                Assert.Equal("20", Chips(s, draw));
                Assert.Equal("20", Chips(s, other));
                Assert.Equal("40", s.Text(G + "StatusBar/InPlayTxt"));
            }
        }

        [Fact]
        public void BetsPastTheLimitOrTheBalanceShowTheirMessages()
        {
            using (TestSession s = new TestSession(roundSeconds: 8))
            {
                s.Enter("HR1", "Canvas/GameTez");
                UntilBettingOpens(s);
                s.Do("click " + G + "Betting/Chips/Chip100");
                // a horse takes 5000 at most
                for (int i = 0; i < 51; i++)
                {
                    s.Do("click " + Seat(1));
                }
                // Fifty clicks of 100 reach the 5000 limit; the 51st is refused.
                Assert.Equal("5000", Chips(s, 1));
                Assert.Equal("Maximum bet limit reached", Msg(s));
                // The limit message shows both in the status bar and in the alert dialog.
                Assert.Equal("Maximum bet limit reached", s.Text("Canvas/AlertDialog/Text"));

                // horse 1 at its limit does not stop the evens, which it is not part of
                s.Do("click " + G + "Betting/EVENS");
                // EVENS puts 100 on each of the five even horses. That spends 500 more, leaving
                // 4500, so the balance started at 10000.
                Assert.Equal("100", Chips(s, 4));
                Assert.Equal(4500, s.HeaderBalance());

                // a second horse spends the other 4500; then neither a horse nor the evens find points
                for (int i = 0; i < 45; i++)
                {
                    s.Do("click " + Seat(2));
                }
                // Forty-five clicks of 100 spend the remaining 4500, and horse 2 ends at 4600,
                // under its limit.
                Assert.Equal(0, s.HeaderBalance());
                s.Do("click " + G + "Betting/EVENS");
                // With no points left, EVENS adds nothing, and horse 4 keeps its 100.
                Assert.Equal("100", Chips(s, 4));
                Assert.Equal("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT", Msg(s));
                // The alert dialog carries a longer form of the status-bar message.
                Assert.Equal("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR", s.Text("Canvas/AlertDialog/Text"));
                // A single horse with no points left gets no chip either, and the balance stays at
                // 0.
                s.Do("click " + Seat(3));
                Assert.Equal(string.Empty, Chips(s, 3));
                Assert.Equal(0, s.HeaderBalance());
            }
        }
    }
}
