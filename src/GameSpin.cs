// Controller of GameS2W, SPIN2WIN TIMER, which no room opens: the members its callers use, with empty bodies.
using System;
using System.Collections.Generic;
using GameUtils;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every GameCentre member is present and does nothing, so a call changes neither the scene nor the
/// shared balance, and the game has no state of its own beyond the property values callers set.
/// </summary>
public class GameSpin : MonoBehaviour, GameCentre
{
    #region Scene objects
    /// <summary>
    /// Inspector references that the code here never reads.
    /// </summary>
    public GameObject wheel;
    public GameObject highlight;
    public GameObject infoPanel;
    public Text Result;
    public GameObject[] selectedChip;
    public Sprite[] chipSprite;
    public GameObject chipHighLight;
    #endregion

    #region GameCentre state
    /// <summary>
    /// Auto-properties that only hold what callers store; the dictionaries start empty and nothing
    /// here fills them.
    /// </summary>
    public Dictionary<string, int> seatBetDict { get; set; } = new Dictionary<string, int>();
    public Dictionary<string, int> groupBetDict { get; set; } = new Dictionary<string, int>();
    public Dictionary<string, int> previousBet { get; set; } = new Dictionary<string, int>();
    public Dictionary<string, int> previousGroupBet { get; set; } = new Dictionary<string, int>();
    public int curChip { get; set; }
    public int inPlay { get; set; }
    public bool powerSpinMode { get; set; }
    public int powerSpinValue { get; set; }
    public int tripleBetTabIndex { get; set; }
    public int gameTime { get; set; }
    #endregion

    #region Called by the game's scripts and UIManager
    public void EnablePlayButton(ButtonType bttonType, bool enable)
    {
    }

    /// <summary>
    /// Takes a section, a chip count and the pressed button, in the same shape as
    /// STW2.GameSpin.RandBet, but uses none of them.
    /// </summary>
    public void RandBet(int section, int randomChip, Button button)
    {
    }

    public void OnClearLeftRandom()
    {
    }

    public void HighlightWonNumber(string number, int totalWin, int s, int d, int t)
    {
    }

    public void EnableWinLabel(bool enable)
    {
    }

    /// <summary>
    /// The history takes an int bonus, as the STW2 version does, and writes no row.
    /// </summary>
    public void UpdateGamePlayHistory(int index, string data, int bonus)
    {
    }
    #endregion

    #region GameCentre
    /// <summary>
    /// Registers no listeners and selects no chip.
    /// </summary>
    public void Init(string rName)
    {
    }

    public void UpdateBalance(int v)
    {
    }

    public void UpdatePlayForChips(int v)
    {
    }

    public void UpdateStatusMsg(string msg)
    {
    }

    public void UpdateWonChips(string chips)
    {
    }

    /// <summary>
    /// No coroutine is started here, so there is nothing to stop.
    /// </summary>
    public void StopGame()
    {
    }

    public void ClearGame()
    {
    }

    /// <summary>
    /// None of the values is kept, so the getters later return only what callers set.
    /// </summary>
    public void UpdateInitResponse(int balance, int inplay, string roomID, int gameTime, string rules, int singleBetLimit, int doubleBetLimit, int tripleBetLimit, bool powerSpinMode, int powerSpinValue, List<SpinHistory> spinHistory, bool gameStarted, string spinID, string nextSpin, bool autoClaim)
    {
    }

    public void UpdateCurrentTimeResponse(int sec)
    {
    }

    public void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet)
    {
    }

    /// <summary>
    /// The draw is dropped: no wheel turns and no balance changes.
    /// </summary>
    public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int betAmount, int winAmount, TotalWinAmount TWA, List<SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
    {
    }

    public void UpdateCheckNetworkResponse(string cmd, SFSObject obj)
    {
    }

    public void UpdateStopResponse()
    {
    }

    public void UpdateBonusResponse(bool powerMode, int powerValue)
    {
    }

    public void UpdateResetResponse(ResetData rData)
    {
    }

    public void UpdateBetSavedResponse(GameHistory ticketData, int balance, string ticketID, string nextSpinHis)
    {
    }

    public void UpdateClaimTicketResponse(string ticketID, int bal)
    {
    }

    public void UpdateAutoClaimResponse(bool autoC)
    {
    }

    public void UpdateClaimTodayTicketResponse(int bal)
    {
    }

    public void UpdateNotClaimedResponse(string cmd, SFSObject obj)
    {
    }

    public void UpdateDeleteResponse(string tid, int balance)
    {
    }

    public void UpdateBetResponse(int bal, int betInplay)
    {
    }

    public void UpdateBetErrorResponse()
    {
    }

    public void UpdateStopBettingResponse()
    {
    }

    public void UpdateBetNotSavedResponse(int bal)
    {
    }

    public void UpdateClearResponse(int bal, int betInplay)
    {
    }

    public void UpdateBettingResponse(ISFSObject dt, int bal, int betInplay)
    {
    }

    public void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr)
    {
    }

    public void UpdateTransferPointResponse(int tPoint)
    {
    }

    public void UpdateAdjustPointResponse(int aPoint)
    {
    }

    /// <summary>
    /// onError is never invoked and no stake is recorded.
    /// </summary>
    public void SendBetRequest(string betName, Action<Exception> onError)
    {
    }

    public void SendClearSingleBetRequest(int lastB, string seat, bool v)
    {
    }

    public void SendBetArrayRequest(int v, bool row, int tab, string name, Action<Exception> onError)
    {
    }

    public void SendUndoGroupBetRequest(ISFSArray betArray)
    {
    }

    public void SendGroupBetRequest(string name1, string name2, Action<Exception> onError)
    {
    }

    /// <summary>
    /// gameTime changes only through its setter; this leaves it as it is.
    /// </summary>
    public void UpdateGameTimer(int v)
    {
    }
    #endregion
}
