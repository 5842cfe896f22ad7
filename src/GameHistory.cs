/*
 * Serializable records of past play. GameHistory groups one round's played and won chips, game id,
 * lucky number and bonus spin with its seat bets, split into S, D and T lists plus group bets.
 * ResultHistory holds date, result and lucky text, and Bets and GroupBets describe single
 * placements with their prize.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class GameHistory 
{
    public int playedChips;
    public int winChips;
    public int ticketId;
    public string gameId;
    public string luckyNo;
    public int bonusSpinVal;
    public List<Bets> BetS = new List<Bets>();
    public List<Bets> BetD = new List<Bets>();
    public List<Bets> BetT = new List<Bets>();
    /// <summary>
    /// Has no initializer, so it stays null unless the constructor receives a list.
    /// </summary>
    public List<GroupBets> GroupBs;

    /// <summary>
    /// Stores the given lists themselves in place of the initializer lists, so a null argument
    /// leaves that field null. ticketId is not set here and keeps its default of 0.
    /// </summary>
    public GameHistory(int played,int winChips,string gameID,int bonus,string lucky,List<Bets> betS,List<Bets> betD,List<Bets> betT,List<GroupBets> groupB)
    {
        this.playedChips = played;
        this.winChips = winChips;
        this.gameId = gameID;
        this.bonusSpinVal = bonus;
        this.luckyNo = lucky;
        this.BetS = betS;
        this.BetD = betD;
        this.BetT = betT;
        this.GroupBs = groupB;
    }
}
[Serializable]
public class ResultHistory
{
    public string date;
    public string result;
    public string lucky;

    public ResultHistory(string datee, string resultt, string luck)
    {
        this.date= datee;
        this.result= resultt;
        this.lucky =luck;
    }
}




[Serializable]
public class Bets
{
    public string seatNo;
    public int chips;
    public double prize;

    public Bets(string seatN, int chips, double pri)
    {
        this.seatNo = seatN;
        this.chips = chips;
        this.prize = pri;
    }
}


[Serializable]
public class GroupBets
{
    public string groupID;
    public string seatNo;
    public int chips;
    public double prize;

    /// <summary>
    /// groupID links the placement to its group, and seatNo names the seat within it.
    /// </summary>
    public GroupBets(string grpID, string seatN, int chips, double pri)
    {
        this.groupID = grpID;
        this.seatNo = seatN;
        this.chips = chips;
        this.prize = pri;
    }
}
