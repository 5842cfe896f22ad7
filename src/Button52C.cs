/*
 * A clickable bet spot. A normal selection sends a bet request through UIManager, and a
 * right-click asks UIManager to clear the latest bet step. valueUpdates receives each new total
 * from outside, shows it on a chip, and records the rise over lastBet in betHistory. Undo and
 * OnUndo walk that history back. clear resets the spot and the shared play buttons. Instances
 * register in GameManager.clearbtn52c on Start and leave it on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using Aptitude;
using System.Linq;

public class Button52C : MonoBehaviour,IPointerClickHandler {

	public Text valueTxt;
	public Image suiteImg;
	[HideInInspector]
	public string seat;
	
	public GameObject valueChipG;
	/// <summary>
	/// The running total the history steps add up to.
	/// </summary>
	int lastBet;
	GameController gameController;
	public int groupBetCount;
	public bool lastbetGroup = false;
	public List<string> parentName = new List<string>();


	/// <summary>
	/// Each entry is one increment over the prior total, so the entries sum to the current bet.
	/// </summary>
	public LinkedList<int> betHistory { get; set; }
	[HideInInspector]
	public int chipValue { get; set;}
	
	void Start () {
		gameController = GameController.Instance;
		GameManager.clearbtn52c.Add(this);
		// The GameObject name is this spot's key in UIManager.seatBetDict.
		seat = name;
		betHistory = new LinkedList<int>();
	}
	/// <summary>
	/// Local state is left unchanged here; only the newest step is sent with the seat. Nothing is
	/// sent when the history is empty.
	/// </summary>
	internal void UndoBet(){
		int lastStep = 0;
		if (betHistory.Count > 0)
		{
			lastStep = betHistory.LastOrDefault();
			UIManager.Instance.SendClearSingleBetRequest(lastStep, seat, false);
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if(eventData.button == PointerEventData.InputButton.Right)
		{
			UndoBet();
			AudioManager.Instance.PlayMusic(Music.UNDO);
		}
	}
	
	public void numberSelection()
	{
		AudioManager.Instance.PlayMusic(Music.BUTTON);
		UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.REPEAT, false);
		// Only coin and limit errors reach the status line, through OnError.
		UIManager.Instance.SendBetRequest(this.gameObject.name, OnError );
		groupBetCount+=1;
		parentName.Add("S");
	}

	public void OnError(Exception e){
		GameObject game = UIManager.Instance.game;
		
		// Errors are dropped while UIManager has no game object, and other exception types are
		// ignored.
		if (game != null) {
			if (e is NotEnoughCoinsException) {
				UIManager.Instance.UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
			}else if(e is MaxLimitReachedException){
				UIManager.Instance.UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
			}
		}
	}
	public void clear()
	{
		chipValue = 0;
		groupBetCount = 0;
		parentName.Clear();
		lastbetGroup = false;
		valueChipG.GetComponent<Image> ().enabled = false;
		valueChipG.transform.GetChild (0).GetComponent<Text> ().text = string.Empty;
		betHistory.Clear ();
		lastBet = 0;
		// The buttons are reset only when no seat or group bet remains anywhere, so one empty spot
		// does not disable them for the others.
		if (UIManager.Instance.seatBetDict.Count <= 0 && UIManager.Instance.groupBetDict.Count <= 0) {
			UIManager.Instance.EnablePlayButton (GameUtils.ButtonType.CLEAR, false);
			UIManager.Instance.EnablePlayButton (GameUtils.ButtonType.DOUBLE, false);
			if (UIManager.Instance.previousBet.Count > 0 || UIManager.Instance.previousGroupBet.Count > 0) {
				UIManager.Instance.EnablePlayButton (GameUtils.ButtonType.REPEAT, true);
			} else {
				UIManager.Instance.EnablePlayButton (GameUtils.ButtonType.REPEAT, false);
			}
		}
	}

	public void Undo()
	{
		int undoAmt = 0;

		// Sums every recorded step, so the whole stake on this spot is reversed. For example, [10,
		// 15] gives 25.
		foreach (int chip in betHistory) {
			undoAmt += chip;
		}

		lastBet -= undoAmt;
		valueUpdates (undoAmt, undo:true);
		// The seat is removed before clear() so that clear's emptiness check no longer counts this
		// spot.
		UIManager.Instance.seatBetDict.Remove(seat);
		clear ();	
		UIManager.Instance.inPlay -= undoAmt;
		UIManager.Instance.UpdateInPlayChips(UIManager.Instance.inPlay);
	}

	/// <summary>
	/// At least one step must exist, since LinkedList.RemoveLast throws on an empty list. The
	/// display takes the passed chip, not the removed step.
	/// </summary>
	public void OnUndo(int chip)
	{
		int lastBetHistory = betHistory.LastOrDefault();
		betHistory.RemoveLast ();
		
		lastBet -= lastBetHistory;
		valueUpdates (chip, undo:true);
		// Removing the last step empties the spot the same way Undo does.
		if(betHistory.Count <= 0){
			UIManager.Instance.seatBetDict.Remove(seat);
			clear();
		}
	}

	public void valueUpdates(int chip, Boolean undo = false)
	{
		chipValue = chip;
		// A total of zero or less clears the spot instead of showing a chip.
		if (chip>0) {

			valueChipG.SetActive(true);
			valueChipG.transform.GetChild (0).GetComponent<Text> ().text = chip.ToString();
			valueChipG.GetComponent<Image> ().enabled = true;
			betButtonChipUpdate ();
			// For example, lastBet 10 and chip 25 record a step of 15, and lastBet becomes 25.
			// Undo paths skip this because they already adjusted the history.
			if (!undo)
			{
				int step = chip - lastBet;
				betHistory.AddLast(step);
				lastBet = chip;
			}

			UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.DOUBLE, true);
			UIManager.Instance.EnablePlayButton(GameUtils.ButtonType.CLEAR, true);
		} else {
			clear();
		}
		UIManager.Instance.UpdateTotalBalanceGroupJJ();
	}
	
	public void clearPlay(bool enable)
	{
		// Blanks the label on the fourth child only while it reads "Play" and enable is true.
		if (this.gameObject.transform.GetChild (3).GetChild (0).GetComponent<Text> ().text == "Play" && enable) {
			this
				.transform.GetChild (3).GetChild (0).GetComponent<Text> ().text = string.Empty;
		}
		
	}
	
	/// <summary>
	/// Picks the sprite of the chip tier whose range holds chipValue, which assumes selectedChip
	/// has seven entries in ascending value. Tier 0 matches only an exact value. For example, with
	/// tiers 1 and 2 at 5 and 10, a total of 7 takes tier 1's sprite.
	/// </summary>
	void betButtonChipUpdate()
	{
		int tempValue =chipValue;

		if (tempValue == UIManager.Instance.selectedChip[0].GetComponent<HoverButton>().chips) {
			valueChipG.GetComponent<Image>().sprite=UIManager.Instance.selectedChip[0].GetComponent<Image>().sprite;
			tempValue -= UIManager.Instance.selectedChip[0].GetComponent<HoverButton>().chips;
		}
		
		else if (tempValue >=UIManager.Instance.selectedChip[1].GetComponent<HoverButton>().chips  && tempValue < UIManager.Instance.selectedChip[2].GetComponent<HoverButton>().chips )
		{valueChipG.GetComponent<Image>().sprite=UIManager.Instance.selectedChip[1].GetComponent<Image>().sprite;
			tempValue -= UIManager.Instance.selectedChip[1].GetComponent<HoverButton>().chips;
		}
		else if (tempValue >= UIManager.Instance.selectedChip[2].GetComponent<HoverButton>().chips  && tempValue < UIManager.Instance.selectedChip[3].GetComponent<HoverButton>().chips )
		{valueChipG.GetComponent<Image>().sprite=UIManager.Instance.selectedChip[2].GetComponent<Image>().sprite;
			tempValue -= UIManager.Instance.selectedChip[2].GetComponent<HoverButton>().chips;
		}
		else if (tempValue >= UIManager.Instance.selectedChip[3].GetComponent<HoverButton>().chips  && tempValue <UIManager.Instance.selectedChip[4].GetComponent<HoverButton>().chips )
		{valueChipG.GetComponent<Image>().sprite=UIManager.Instance.selectedChip[3].GetComponent<Image>().sprite;
			tempValue -= UIManager.Instance.selectedChip[3].GetComponent<HoverButton>().chips;
		}
		else if (tempValue >= UIManager.Instance.selectedChip[4].GetComponent<HoverButton>().chips  && tempValue < UIManager.Instance.selectedChip[5].GetComponent<HoverButton>().chips )
		{valueChipG.GetComponent<Image>().sprite=UIManager.Instance.selectedChip[4].GetComponent<Image>().sprite;
			tempValue -= UIManager.Instance.selectedChip[4].GetComponent<HoverButton>().chips;
		}
		else if (tempValue >= UIManager.Instance.selectedChip[5].GetComponent<HoverButton>().chips  && tempValue < UIManager.Instance.selectedChip[6].GetComponent<HoverButton>().chips )
		{valueChipG.GetComponent<Image>().sprite=UIManager.Instance.selectedChip[5].GetComponent<Image>().sprite;
			tempValue -= UIManager.Instance.selectedChip[5].GetComponent<HoverButton>().chips;
		}
		else if (tempValue >=UIManager.Instance.selectedChip[6].GetComponent<HoverButton>().chips )
		{	valueChipG.GetComponent<Image>().sprite=UIManager.Instance.selectedChip[6].GetComponent<Image>().sprite;
			tempValue -= UIManager.Instance.selectedChip[6].GetComponent<HoverButton>().chips;
		}
		
	}

	void OnDestroy()
	{
		// betHistory is set in Start, so it may still be null here.
		if (betHistory != null)
		{
			betHistory.Clear();
		}
		GameManager.clearbtn52c.Remove (this);
	}
}
