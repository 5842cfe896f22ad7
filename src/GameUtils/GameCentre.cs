/*
 * Defines the contract a game screen implements for a server-driven betting round, plus the enums
 * shared across games. Server replies reach the game through the Update...Response methods, some
 * carrying SmartFox SFSObject or ISFSArray payloads. Outgoing bets leave through the
 * Send...Request methods. The properties expose the bet dictionaries, current chip, in-play total
 * and power spin state, which both paths read and replace.
 */
using ABC1;
using GameUtils;
using Sfs2X.Entities.Data;
using System;
using System.Collections.Generic;

namespace GameUtils
{
    public interface GameCentre
    {
        void Init(string rName);
        void UpdateBalance(int v);
        void UpdatePlayForChips(int v);
        void UpdateStatusMsg(string msg);
        void UpdateWonChips(string chips);
        void StopGame();
        void ClearGame();
        /// <summary>
        /// Fifteen values arrive together: balance, in-play, single, double and triple bet limits,
        /// power spin state, spin history and whether the game has already started.
        /// </summary>
        void UpdateInitResponse(int balance, int inplay, string roomID, int gameTime, string rules, int singleBetLimit, int doubleBetLimit, int tripleBetLimit, bool powerSpinMode, int powerSpinValue, List<SpinHistory> spinHistory, bool gameStarted, string spinID, string nextSpin, bool autoClaim);
        void UpdateCurrentTimeResponse(int sec);
        void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet);
        /// <summary>
        /// Carries a round result together with the new balance and power spin state, so one call
        /// refreshes both.
        /// </summary>
        void UpdateLuckyResponse(string luckyNumber, bool hasWin, int betAmount, int winAmount, TotalWinAmount TWA, List<SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV);
        void UpdateCheckNetworkResponse(string cmd, SFSObject obj);
        void UpdateStopResponse();
        void UpdateBonusResponse(bool powerMode, int powerValue);
        void UpdateResetResponse(ResetData rData);
        void UpdateBetSavedResponse(GameHistory ticketData, int balance, string ticketID, string nextSpinHis);
        void UpdateClaimTicketResponse(string ticketID, int bal);
        void UpdateAutoClaimResponse(bool autoC);
        void UpdateClaimTodayTicketResponse(int bal);
        void UpdateNotClaimedResponse(string cmd, SFSObject obj);
        void UpdateDeleteResponse(string tid, int balance);
        void UpdateBetResponse(int bal, int betInplay);
        void UpdateBetErrorResponse();
        void UpdateStopBettingResponse();
        void UpdateBetNotSavedResponse(int bal);
        void UpdateClearResponse(int bal, int betInplay);
        void UpdateBettingResponse(ISFSObject dt, int bal, int betInplay);
        void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr);
        void UpdateTransferPointResponse(int tPoint);
        void UpdateAdjustPointResponse(int aPoint);
        /// <summary>
        /// Returns nothing, so a failure reaches the caller only by invoking onError with the
        /// exception.
        /// </summary>
        void SendBetRequest(string betName, Action<Exception> onError);
        void SendClearSingleBetRequest(int lastB, string seat, bool v);
        void SendBetArrayRequest(int v, bool row, int tab, string name, Action<Exception> onError);
        void SendUndoGroupBetRequest(ISFSArray betArray);
        void SendGroupBetRequest(string name1, string name2, Action<Exception> onError);
        void UpdateGameTimer(int v);

        /// <summary>
        /// String keys map to integer amounts, and the setter lets any holder replace the whole
        /// dictionary, so a reference kept elsewhere can go stale after a set.
        /// </summary>
        Dictionary<string, int> seatBetDict { get; set; }
        int curChip { get; set; }
        Dictionary<string, int> groupBetDict { get; set; }
        int inPlay { get; set; }
        bool powerSpinMode { get; set; }
        int powerSpinValue { get; set; }
        /// <summary>
        /// Same type as seatBetDict and groupBetDict, so a whole bet set can be stored here and
        /// later assigned back.
        /// </summary>
        Dictionary<string, int> previousBet { get; set; }
        Dictionary<string, int> previousGroupBet { get; set; }
        int tripleBetTabIndex { get; set; }
        int gameTime { get; set; }
    }

    /// <summary>
    /// Values are explicit, so reordering members keeps their integers, and default(GameType) is
    /// NO_GAME.
    /// </summary>
    public enum GameType
    {
        NO_GAME = 0,
        GameJJ1 = 1,
        Game16C = 2,
        DOUBLE_CHANCE = 3,
        TC1 = 4,
        GameS2W = 5,
        GameS2W2 = 6,
        RT1 = 7,
        Game52C = 8,
        ABC1 = 9,
        TFC1 = 10,
        GameJJ2 = 11,
        GameJJ3 = 12,
        HR1 = 13,
        DC_AB1 = 14,
    }

    /// <summary>
    /// Most values sit one below their multiplier: TWOX is 1 and FIVE_X is 4. NONE takes 5, so
    /// SIX_X is 6 and breaks that pattern.
    /// </summary>
    public enum PowerSpinType
    {
        N = 0,
        TWOX = 1,
        THREE_X = 2,
        FOUR_X = 3,
        FIVE_X = 4,
        NONE = 5,
        SIX_X = 6
    }

    /// <summary>
    /// Only INITIATED is numbered; the rest follow by position, so COUNTDOWN is 1 and LAST_WARNING
    /// is 7. Inserting a member shifts every later value.
    /// </summary>
    public enum GameState
    {
        INITIATED = 0,
        COUNTDOWN,
        WAITING_TO_END_TIME,
        SPINNING,
        SHOWING_RESULT,
        STOP_BETTING,
        STOP_COUNTDOWN,
        LAST_WARNING
    }

    /// <summary>
    /// This enum and the ones after it number members from 0 by position, so each first member
    /// (FULL, ALL_CLAIM, REMOVE and so on) is that type's default.
    /// </summary>
    public enum RandomBet
    {
        FULL,
        PARTIAL,
        NONE
    }

    public enum PrintType
    {
        ALL_CLAIM,
        AUTO_CLAIM,
        BETSAVED,
        REPRINT,
        CLAIM,
        CANCEL
    }

    public enum ButtonType
    {
        REMOVE,
        EVENS,
        ODDS,
        CLEAR,
        INFO,
        REPEAT,
        DOUBLE,
        TRIPLE,
        BET
    }

    public enum InfoPanelType
    {
        COMMON,
        UNIQUE
    }

    public enum GameSpinState
    {
        SESSION, SPINNING
    }

    public enum GameTimerType
    {
        TIMER, SPIN
    }

    public enum GameDeviceType
    {
        PRINT,
        NORMAL
    }

    public enum TimeFormat
    {
        SEC,
        MIN_SEC
    }
}

namespace ABC1
{
    /// <summary>
    /// Zero-based, with ACE at 0 and KING at 12, so adding one gives 1 to 13.
    /// </summary>
    public enum CardValue
    {
        ACE = 0,
        TWO = 1,
        THREE = 2,
        FOUR = 3,
        FIVE = 4,
        SIX = 5,
        SEVEN = 6,
        EIGHT = 7,
        NINE = 8,
        TEN = 9,
        JACK = 10,
        QUEEN = 11,
        KING = 12
    }

    /// <summary>
    /// Four suits numbered 0 to 3 in declaration order, with Spade first.
    /// </summary>
    public enum CardSuite
    {
        Spade,
        Heart,
        Club,
        Diamond
    }
}
