/*
 * Lets one button stand for ten seats in a row or column of the bet grid. Hovering shows a
 * floating box with the summed bets on those seats. btnClick sends a group bet, and a right click
 * sends an undo listing each seat's last bet. Failed bets show an alert beside the button. Seat
 * numbers come from the digit in the object's second name character, the section, the tab and the
 * row flag. The static grpBtnScript remembers the last hovered button, so RefreshInfoUI can update
 * that box's total from outside.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;
using System;
using Sfs2X.Entities.Data;

namespace AB1
{
	public class GroupBtnAB: MonoBehaviour,IPointerEnterHandler, IPointerExitHandler,IPointerClickHandler
	{
		public GameObject[] groupBtn;
		public Text BalanceChip;
		public GameObject AlertBox;
		public Text AlertMsgTxt;
		public bool DoubleNo;
		public bool row;
		public int section;
		public int tab;
		GameAB gameS{
			// Searches the parent chain on every access, so each use of gameS repeats the lookup.
			get{ return GetComponentInParent<GameAB> (); }
		}
		/// <summary>
		/// Static and shared by every instance; each Start reassigns it to the same singleton.
		/// </summary>
		static Aptitude.GameController gameController;
		static int index;
		public enum ButtonStateG{ENABLE = 0, DISABLE = 1};
		static GameObject grpBtnScript;
		public Sprite enableSprite;
		public Sprite disableSprite;

		public void UpdateState(ButtonStateG buttonState)
		{
			switch(buttonState)
			{
			case ButtonStateG.ENABLE:
				GetComponent<Image> ().sprite = enableSprite;
				break;
			case ButtonStateG.DISABLE:
				GetComponent<Image> ().sprite = disableSprite;
				break;
			}
		}
		/// <summary>
		/// Child 1 is the hover overlay. It starts hidden here and is toggled only by pointer enter
		/// and exit.
		/// </summary>
		void Start(){
			gameController = Aptitude.GameController.Instance;
			index++;
			transform.GetChild (1).gameObject.SetActive (false);
		}
		public void btnClick(){
				gameS.PlayMusic (Music.BUTTON);
				// Passes the second character of the object name as a string, so the name must
				// have at least two characters or Substring throws.
				gameS.SendBetArrayRequest (section, row , tab, this.name.Substring (1, 1), OnError);
		}
		/// <summary>
		/// Any exception other than the two listed still opens the alert box, but with empty text
		/// and no status message.
		/// </summary>
		public void OnError(Exception e){
			string msg = string.Empty;
			if(e is NotEnoughCoinsException)
			{
				msg = "INSUFFICIENT BALANCE";
			}
			else if(e is MaxLimitReachedException)
			{
				msg = "LIMIT EXCEEDED";
			}
			GameObject totalBoxUI = GameAB.totalPlayInfoRUI;
			GameObject insuffObj = gameS.insuffBalanceBox;
			// Section 3 puts its boxes to the left of the button (x -0.5) and uses the R alert box
			// with totalPlayInfoUI. Every other section goes right and uses insuffBalanceBox with
			// totalPlayInfoRUI. OnPointerEnter uses the same pairing.
			Vector3 v = new Vector3 (0.5f, 0.5f, 0);
			if (section == 3) {
				v = new Vector3 (-0.5f, 0.5f, 0);
				insuffObj = gameS.insuffBalanceBoxR;
				totalBoxUI = GameAB.totalPlayInfoUI;
			}
			insuffObj.transform.position = transform.position + v;
			insuffObj.SetActive (true);
			insuffObj.transform.GetChild (0).GetComponent<Text> ().text = msg;
			// Hides this section's total box so the alert replaces it.
			totalBoxUI.SetActive (false);
			if(e is NotEnoughCoinsException)
			{
				gameS.UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
			}
			if(e is MaxLimitReachedException)
			{
				gameS.UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
			}

		}
		/// <summary>
		/// Updates the total box only when a button has been hovered and that section's box is
		/// still active. The box is chosen by the same section rule as on hover.
		/// </summary>
		public static void RefreshInfoUI()
		{
			if (grpBtnScript == null)
				return;

					GameObject totalBoxUI = GameAB.totalPlayInfoRUI;
					if (grpBtnScript.GetComponent<GroupBtnAB> ().section == 3) {
						totalBoxUI = GameAB.totalPlayInfoUI;
					}
					if (totalBoxUI != null && totalBoxUI.activeSelf) {
						int amt = grpBtnScript.GetComponent<GroupBtnAB> ().GetTotalWinAmt ();
						int section1 = grpBtnScript.GetComponent<GroupBtnAB> ().section;
						if(gameController.betPriceMap .ContainsKey(section1))
							{
							int betPrice = gameController.betPriceMap [section1];

						}
						totalBoxUI.transform.Find ("WinTxt").GetComponent<Text> ().text = amt + "";

					
				}
				
		}
		public void OnPointerClick(PointerEventData eventData){
			// Only the right button acts here; left and middle clicks do nothing in this handler.
			if(eventData.button == PointerEventData.InputButton.Left){
			}else if(eventData.button == PointerEventData.InputButton.Middle){
			}else if(eventData.button == PointerEventData.InputButton.Right){
				gameS.PlayMusic (Music.UNDO);
				ISFSArray sfsArray = new SFSArray ();
				string seatNo = null;
				// Seat numbers are built only for section 2 or 3. Example, section 2, name "R3":
				// row true gives "30".."39", row false gives "03","13",..,"93". Section 3, tab 2,
				// row false gives "203","213",..,"293". Tab 0 adds no offset.
				for (int i = 0; i < 10; i++) {
					if (row) {
						if (section == 2) {
							seatNo = (i + Convert.ToInt32 (this.name [1] + "") * 10).ToString ("D2");
						} else if (section == 3) {
							int tabOffset = tab == 0 ? 0 : tab * 100;
							seatNo = (tabOffset + (i + Convert.ToInt32 (this.name [1] + "") * 10)).ToString ("D3");
						}
					} else {
						if (section == 2) {
							seatNo = ((i * 10) + Convert.ToInt32 (this.name [1] + "")).ToString ("D2");
						} else if (section == 3) {
							int tabOffset = tab == 0 ? 0 : tab * 100;
							seatNo = (tabOffset + (i * 10) + Convert.ToInt32 (this.name [1] + "")).ToString ("D3");
						}

					}
					// Only seats with an entry in seatBetDict join the undo. LastOrDefault gives 0
					// when the seat's betHistory is empty.
					if (gameS.seatBetDict.ContainsKey (seatNo)) {
						BetButtonAB betButton = null;
						if(GameObject.Find(seatNo).GetComponent<BetButtonAB>())
						{
							betButton = GameObject.Find (seatNo).GetComponent<BetButtonAB> ();
						}
						int lastBet = betButton.betHistory.LastOrDefault ();
						SFSObject sfsObj = new SFSObject ();
						sfsObj.PutText("seat", seatNo);
						sfsObj.PutInt("bet", lastBet);
						sfsArray.AddSFSObject(sfsObj);
					}
				}
				// The request is sent even when no seat matched and the array is empty.
				gameS.SendUndoGroupBetRequest (sfsArray);
			}




		}
		public void OnPointerEnter(PointerEventData eventData){
			Vector3 v = new Vector3 (0.5f, 0.25f, 0);
			GameObject totalPlayInfoUI = GameAB.totalPlayInfoRUI;
			// The overlay is shown before the early returns below, so it stays visible even when
			// the total box is not.
			transform.GetChild (1).gameObject.SetActive (true);
			if (section == 3) {
				v = new Vector3 (-0.5f, 0.25f, 0);
				totalPlayInfoUI = GameAB.totalPlayInfoUI;
			}
                    // While this section's low-balance warning is showing, the total box stays
                    // hidden so the two do not overlap.
                    if ((section == 3 ? gameS.insuffBalanceBoxR : gameS.insuffBalanceBox).activeSelf)
                    {
				totalPlayInfoUI.SetActive (false);
					return;
				}
					int amt = GetTotalWinAmt ();
					// GetTotalWinAmt has already run by this point; only the display step is
					// skipped when the box is missing.
					if (totalPlayInfoUI == null)
						return;
					// The box is shown, and this button recorded for RefreshInfoUI, only when
					// betPriceMap has an entry for this section.
					if(gameController.betPriceMap .ContainsKey(section))
					{
						int betPrice = gameController.betPriceMap [section];
					totalPlayInfoUI.transform.Find ("WinTxt").GetComponent<Text> ().text = amt+"";
					totalPlayInfoUI.SetActive (true);
					totalPlayInfoUI.transform.position = transform.position + v;
						grpBtnScript = gameObject;
					
				}
					

		}
		/// <summary>
		/// Uses the same ten seat numbers as the undo click and sums their seatBetDict amounts;
		/// seats without an entry add nothing. Returns 0 when none of the ten has a bet.
		/// </summary>
		public int GetTotalPlayAmt(){
			int SeatNoTotalBets = 0;
			string seatNo = null;
			for (int i = 0; i < 10; i++) {
				seatNo = null;
				if (row) {
					if (section == 2) {
						seatNo = (i + Convert.ToInt32 (this.name [1] + "") * 10).ToString ("D2");
					} else if (section == 3) {
						int tabOffset = tab == 0 ? 0 : tab * 100;
						seatNo = (tabOffset + (i + Convert.ToInt32 (this.name [1] + "") * 10)).ToString ("D3");
					}
				} else {
					if (section == 2) {
						seatNo = ((i * 10) + Convert.ToInt32 (this.name [1] + "")).ToString ("D2");
					} else if (section == 3) {
						int tabOffset = tab == 0 ? 0 : tab * 100;
						seatNo = (tabOffset + (i * 10) + Convert.ToInt32 (this.name [1] + "")).ToString ("D3");
					}
				}
				GameObject go = gameS.GetSeatBySeatNo(seatNo);
				if (gameS.seatBetDict.ContainsKey (seatNo)) {
					SeatNoTotalBets = SeatNoTotalBets + gameS.seatBetDict [seatNo];
					}
				
				}
				return SeatNoTotalBets;
				
			}


			/// <summary>
			/// Computes exactly the same sum as GetTotalPlayAmt, from seatBetDict over the same ten
			/// seats.
			/// </summary>
			public int GetTotalWinAmt()
			{
				int SeatNoTotalWinBets = 0;
				string seatNo = null;
				for (int i = 0; i < 10; i++)
				{
					seatNo = null;
					if (row)
					{
						if (section == 2)
						{
							seatNo = (i + Convert.ToInt32(this.name[1] + "") * 10).ToString("D2");
						}
						else if (section == 3)
						{
							int tabOffset = tab == 0 ? 0 : tab * 100;
							seatNo = (tabOffset + (i + Convert.ToInt32(this.name[1] + "") * 10)).ToString("D3");
						}
					}
					else
					{
						if (section == 2)
						{
							seatNo = ((i * 10) + Convert.ToInt32(this.name[1] + "")).ToString("D2");
						}
						else if (section == 3)
						{
							int tabOffset = tab == 0 ? 0 : tab * 100;
							seatNo = (tabOffset + (i * 10) + Convert.ToInt32(this.name[1] + "")).ToString("D3");
						}
					}
					GameObject go = gameS.GetSeatBySeatNo(seatNo);
				if (gameS.seatBetDict.ContainsKey (seatNo))
                    {
					SeatNoTotalWinBets = SeatNoTotalWinBets + gameS.seatBetDict[seatNo];
					}

				}
				return SeatNoTotalWinBets;

			}

		public void OnPointerExit(PointerEventData eventData){
		transform.GetChild (1).gameObject.SetActive (false);
			GameObject totalPlayInfoUI = null;
			// Section 3 hides totalPlayInfoUI; every other section hides totalPlayInfoRUI,
			// matching the pairing used on enter.
			if(section == 2)
				totalPlayInfoUI = GameAB.totalPlayInfoRUI;
			else if(section == 3)
				totalPlayInfoUI = GameAB.totalPlayInfoUI;
			else
				totalPlayInfoUI = GameAB.totalPlayInfoRUI;

			if (totalPlayInfoUI == null)
				return;
			totalPlayInfoUI.SetActive (false);
                GameObject insuffObj = gameS.insuffBalanceBox;
                Vector3 v = new Vector3(0.5f, 0.5f, 0);
                if (section == 3)
                {
                    insuffObj = gameS.insuffBalanceBoxR;
                }
                if (insuffObj == null)
                    return;
                // Moves the alert back onto the button and hides it, so any alert from OnError
                // disappears when the pointer leaves.
                insuffObj.transform.position = transform.position;
                insuffObj.SetActive(false);
            }
      
	}
}
