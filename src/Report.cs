/*
 * Fetches a player's chip totals from a game history REST endpoint on SFSConnect.defaultHost and
 * shows them in the report text fields. OnReportPressed asks for today and OnViewReultPresed for
 * the two calendar dates. Both start loadData, which waits for the reply, reads the JSON totals
 * and hands them to PopulateGameHistory to work out derived values and display them. The report
 * button is disabled when a request starts and turned back on by an error or by display.
 * PrintReport builds a text summary from the last loaded totals, and Sort orders bets by numeric
 * seat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using LitJson;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Util;
using Sfs2X.Entities.Data;
using Aptitude;


public class Report : MonoBehaviour
{

[Header("Calenders")]
public CalendarController gameHistory0;
public CalendarController gameHistory1;

	[Space]
	private string data;
	private double playTotal = 0.0;
	private double wonTotal = 0.0;
	private double endPTotal = 0.0;
	private double totalClaim = 0.0;
	private double totalUnclaim = 0.0;
	public List<GameSummaryC> gameSummary = new List<GameSummaryC>();

	public Text date;
	public Text userName;
	public Text bet;
	public Text win;
	public Text endPoint;
	public Text commi;
	public Text claim;
	public Text unclaim;
	public Text ntp;
	public Text ntpPer;

	public string dateF;
	
	public string dateT;
	
	private double commiTotal = 0.0;
	private double totalNtp = 0.0;
	private double totalNtpPer = 0.0;
	private string reportData;


public void OnReportPressed()
	{
		gameObject.SetActive(true);

		gameSummary.Clear();

		// Turned back on only by loadData's error branch or by PopulateGameHistory.
		UIManager.Instance.infoPanel.GetComponent<InfoPanel>().reportBtn.interactable = false;

		string uri = "http://" + SFSConnect.defaultHost + ":9097/app/gameHistoryREST/";

		// Midnight of today's local date is measured from the Unix epoch. The subtraction ignores
		// DateTimeKind, so no time zone offset is applied.
		System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

		System.DateTime unixDateTimeStart = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month,System.DateTime.Now.Day);

		System.TimeSpan diffStart = unixDateTimeStart - epochStart;

		// The "####" format prints a whole number with no separators or decimals. The same value
		// is used for both fromDate and toDate.
		string stringDateStart = diffStart.TotalMilliseconds.ToString("####");

		string stringDateEnd = diffStart.TotalMilliseconds.ToString("####");
		
		string url = uri + "playerGames?username=" + GameController.Instance.userName + "&fromDate=" + stringDateStart + "&toDate=" + stringDateEnd;
		// The legacy WWW request starts on construction, and loadData polls it.
		WWW www = new WWW(url);

		StartCoroutine(loadData(www));
	}

	/// <summary>
	/// Returns the body only once the request has finished. loadData calls it only after isDone, so
	/// the fallback text is not reached from there.
	/// </summary>
	string jsonDataParse(WWW url)
	{
		if(url.isDone == true)
			{
				return url.text;
			}
		else
			{
				return "not loaded";
			}
	}

	IEnumerator loadData(WWW url)
	{
		// Yields one frame at a time until the request completes.
		while (!url.isDone)
        {
            yield return null;
        }

		// On error the request is disposed and the button restored, and the text fields keep their
		// previous values.
		if (url.error != null)
		{
			url.Dispose();
			UIManager.Instance.infoPanel.GetComponent<InfoPanel>().reportBtn.interactable = true;
			yield break;
		}

		data = jsonDataParse(url);
		Debug.Log(url.url);
		url.Dispose();

		JObject playerGames = JObject.Parse(data);

		// Each key is converted to double directly, so every key must be present and numeric in
		// the reply.
		double playedChips = (double) playerGames["playedChips"];
		double winChips = (double) playerGames["winChips"];
		double claimedC = (double) playerGames["claimedChips"];
		double unclaimedC = (double) playerGames["unClaimedChips"];
		double comm = (double) playerGames["galrilixPoints"];
		double ntpC = (double) playerGames["ntp"];

		PopulateGameHistory(playedChips,winChips,claimedC,unclaimedC, comm, ntpC);
	}
	/// <summary>
	/// Maps indices 0 to 3 to room names; any other index returns an empty string.
	/// </summary>
	string GameRoomName(int index)
    {
        string getRoom = string.Empty;
        switch (index)
        {
            case 0:
                getRoom = "TC1";
                break;
            case 1:
                getRoom = "DC1";
                break;
            case 2:
                getRoom = "STW1";
                break;
            case 3:
                getRoom = "JJ1";
                break;
        }

        return getRoom;
    }
IEnumerator loadDataGH()
{
        yield return null;
}


	/// <summary>
	/// endPTotal is played minus claimed. The NTP percentage is ntp times 100 over played, so
	/// played 200 and ntp 10 give 5; played 0 gives 0 instead of dividing. Values are shown with
	/// the fixed-point "F" format.
	/// </summary>
	void PopulateGameHistory(double playC,double winC, double claimedC,double unclaimedC,double commC, double ntpC)
	{
		playTotal = playC;
		wonTotal = winC;
		endPTotal = 0.0;
		commiTotal = commC;
		totalClaim = claimedC;
		totalUnclaim = unclaimedC;
		totalNtp = ntpC;
		totalNtpPer = 0.0;

		endPTotal = playTotal - totalClaim;
		totalNtpPer = playTotal != 0.0 ? (totalNtp * 100 / playTotal) : 0.0;
		userName.text = GameController.Instance.userName;
        bet.text = playTotal.ToString("F");
        win.text = wonTotal.ToString("F");
		endPoint.text = endPTotal.ToString("F");
		commi.text = commiTotal.ToString("F");
		claim.text = totalClaim.ToString("F");
		unclaim.text = totalUnclaim.ToString("F");
		ntp.text = totalNtp.ToString("F");
		ntpPer.text = totalNtpPer.ToString("F");
		
		UIManager.Instance.infoPanel.GetComponent<InfoPanel>().reportBtn.interactable = true;
	}


	/// <summary>
	/// Hides each calendar's first child, then requests the range between the two calendars' date
	/// strings, passed as they are.
	/// </summary>
	public void OnViewReultPresed()
	{
		string uri = "http://" + SFSConnect.defaultHost + ":9097/app/gameHistoryREST/";
		gameHistory0.transform.GetChild(0).gameObject.SetActive(false);
		gameHistory1.transform.GetChild(0).gameObject.SetActive(false);

		string date0Data = gameHistory0.date;
		string date1Data = gameHistory1.date;

		string url = "";
		url = uri + "playerGames?username=" + GameController.Instance.userName + "&fromDate=" + date0Data + "&toDate=" + date1Data;

		WWW www = new WWW(url);

		StartCoroutine(loadData(www));
	}


	/// <summary>
	/// Uses the calendars' dateM strings and the totals from the last PopulateGameHistory. The text
	/// is only stored in reportData.
	/// </summary>
	public void PrintReport()
	{
		dateF = gameHistory0.dateM; 
	
		dateT = gameHistory1.dateM;
		
		reportData = "      RETAILER SALE REPORT\n"+
			"Retailer Name : " + GameController.Instance.userName+"\n"+
			"From Date : " + dateF +"\n" +
			"To Date : " + dateT +"\n" +
			"Sale Point : " + playTotal +"\n" +
			"Win Point : " + wonTotal +"\n" +
			"Claim Point : " + totalClaim +"\n" +
			"Commi Point : " + commiTotal +"\n" +
			"NTP Point : " +totalNtp +"\n";
	}

	/// <summary>
	/// Bubble sort by numeric seatNo that changes the list in place and returns the same list.
	/// Seats that do not parse sort as 0, so "10", "2", "x" becomes "x", "2", "10". With i running
	/// to Count, the last pass makes no comparisons.
	/// </summary>
	public List<Bets> Sort(List<Bets> a)
	{
	  for (int i = 1; i <= a.Count; i++)        
	  {        
		for (int j = 0; j < (a.Count - i); j++)        
		  {                
			if (ParseStrin(a[j].seatNo) > ParseStrin(a[j + 1].seatNo))        
			{                
			  // Swap elements = [j] and = [j + 1]    
			  Bets tB =  a[j];
				
				a[j] = a[j + 1];
				a[j + 1] = tB;
			}        
		  }     
	  }
		return a;
	}

	private int ParseStrin(string data)
	{
		int A = 0;

		// TryParse leaves A at 0 when the text is not a number.
		int.TryParse(data, out A);

		return A;
	}
}

/// <summary>
/// Serializable record of one ticket: game and device, chip amounts, claim and cancel flags, three
/// bet lists, lucky number, bonus spin and times. The constructor stores the given list references
/// as they are.
/// </summary>
[System.Serializable]
public class GameSummaryC
{
	public string gameName;
	public string deviceType;
	public int playedChips;
	public int winChips;
	public bool claimed;
	public int ticketId;
	public string gameId;
	public List<Bets> BetS = new List<Bets>();
	public List<Bets> BetD = new List<Bets>();
	public List<Bets> BetT = new List<Bets>();
	public string luckyNo;
	public int bonusSpinVal;
	public string DrawTime;
	public string ticketTime;

	public bool cancelled;
	public double stockzPoint;

	public GameSummaryC(string game, string device, string gId, 
	int playerChip , int winChips, bool claim, int ticketID,
	List<Bets> betS, List<Bets> betD, List<Bets> betT,
	string LNum ,int powerS, string drawTime, string tickTime,
	bool cancelledd, double stockez)
	{
		this.stockzPoint = stockez;
		this.gameName = game;
		this.deviceType = device;
		this.cancelled = cancelledd;
		this.ticketTime = tickTime;
		this.gameId = gId;
		this.playedChips = playerChip;
		this.winChips = winChips;
		this.claimed = claim;
		this.ticketId = ticketID;
		
		this.BetS = betS;
		this.BetD = betD;
		this.BetT = betT;

		this.luckyNo = LNum;
		this.bonusSpinVal = powerS;
		this.DrawTime = drawTime;
	}
}
