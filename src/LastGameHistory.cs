using UnityEngine;
using System;
using System.Globalization;
using UnityEngine.UI;

public class LastGameHistory : MonoBehaviour
{
	public Text timeTxt, betAmtTxt, winAmtTxt, spinTxt;

	public void SetData(string time, int betAmt, int winAmt, string spin){
		// The patterns take a literal "CEST" (summer) or "CET" (winter) zone text; ParseExact throws
		// FormatException for any other zone text or layout, and the caller gets the exception.
		string[] format = { "ddd MMM dd HH:mm:ss CEST yyyy", "ddd MMM dd HH:mm:ss CET yyyy" };
		timeTxt.text = DateTime.ParseExact (time, format, System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None).ToString("MM/dd/yyyy HH:mm:ss");
		betAmtTxt.text = betAmt.ToString();
		winAmtTxt.text = winAmt.ToString();
		spinTxt.text = spin;
	}

	public void OnClose ()
	{
		Destroy(this.gameObject);
	}
}
