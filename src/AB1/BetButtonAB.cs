/*
 * Turns one betting slot into bet traffic for the parent GameAB. Left clicks and typed amounts go
 * out as bet requests, while right clicks and an emptied input field go out as clear requests.
 * valueUpdates applies a seat's new total to the slot's labels, highlight and undo history. The
 * seat key is the GameObject's name, which is also the key in GameAB.seatBetDict, and its length
 * picks which info box and payout multiplier apply. Children are read by index: 0 is the highlight
 * image, 1 the name label, 2 the amount label and 3 the input field.
 */
namespace AB1
{
	using Aptitude;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

	public class BetButtonAB : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
	{
		/// <summary>
		/// ANDAR and BAHAR slots show only the second character of the name and use the child 0
		/// highlight, while DOUBLE slots show the full name and swap the button's own sprite.
		/// </summary>
		public enum ButtonSection
		{
			ANDAR,
			BAHAR,
			DOUBLE
		}

		public ButtonSection buttonSection;

		/// <summary>
		/// For DOUBLE slots, picks the green (false) or red (true) sprites and label colours.
		/// </summary>
		public bool redBtn;

		/// <summary>
		/// Idle and hover animator on the slot itself; it is disabled while a bet is placed so the
		/// selected look stays.
		/// </summary>
		private Animator animator;

		/// <summary>
		/// Set from the GameObject name in Start, and used as the seatBetDict key and the seat sent
		/// with clear requests.
		/// </summary>
		[HideInInspector]
		public string seat;

		private GameController gameController;

		/// <summary>
		/// Looks up GameAB in the parents on every access rather than caching it.
		/// </summary>
		private GameAB gameS
		{
			get
			{
				return GetComponentInParent<GameAB>();
			}
		}

		/// <summary>
		/// True between pointer enter and exit; RefreshSuggestionBox shows the info box only while
		/// it is set.
		/// </summary>
		private bool onMouseOver;

		/// <summary>
		/// Total last applied by valueUpdates, so the next total can be turned into a per-click
		/// increment.
		/// </summary>
		private int lastBet;

		private InputField inputField;

		/// <summary>
		/// Increments with the newest last; right click and OnUndo both take from the end.
		/// </summary>
		public LinkedList<int> betHistory
		{
			get;
			set;
		}

		[HideInInspector]
		public int chipValue
		{
			get;
			set;
		}

		/// <summary>
		/// Registers in the shared GameAB.betButtons list, and OnDestroy removes it again.
		/// </summary>
		private void Start()
		{
			this.gameController = GameController.Instance;
			GameAB.betButtons.Add(this);
			this.seat = base.name;
			this.betHistory = new LinkedList<int>();
			this.animator = base.GetComponent<Animator>();
			if (this.buttonSection == ButtonSection.DOUBLE)
			{
				if (!this.redBtn)
				{
					base.transform.GetChild(1).GetComponent<Text>().color = new Color32(50, 200, 50, byte.MaxValue);
				}
				else
				{
					base.transform.GetChild(1).GetComponent<Text>().color = new Color32(byte.MaxValue, 0, byte.MaxValue, byte.MaxValue);
				}
			}
		}

		private void OnEnable()
		{
			// Listeners are cleared first so that re-enabling the slot does not add SendBetRequest
			// a second time.
			this.inputField = base.transform.GetChild(3).GetComponent<InputField>();
			this.inputField.onValueChanged.RemoveAllListeners();
			this.inputField.onValueChanged.AddListener(this.SendBetRequest);
		}

		private void OnDisable()
		{
		}

		private void OnDestroy()
		{
			if (this.betHistory != null)
			{
				this.betHistory.Clear();
			}
			GameAB.betButtons.Remove(this);
		}

		/// <summary>
		/// Runs on every edit of the input field and does nothing while the field is hidden. Empty
		/// text clears the seat's whole stake through the game if seatBetDict has one, and
		/// otherwise only resets the slot locally. Any other text is parsed as the full amount and
		/// sent as a bet.
		/// </summary>
		private void SendBetRequest(string chipData)
		{
			if (this.inputField.gameObject.activeSelf)
			{
				if (chipData.Length <= 0)
				{
					if (this.gameS.seatBetDict.ContainsKey(this.seat))
					{
						this.gameS.SendClearSingleBetRequest(this.gameS.seatBetDict[this.seat], this.seat, false);
						return;
					}
					this.Clear();
				}
				else
				{
					Debug.Log(chipData);
					int betValue = int.Parse(chipData);
					this.gameS.SendBetRequest(base.gameObject.name, betValue, OnError);
				}
			}
		}

		public void numberSelection()
		{
			this.gameS.PlayMusic(Music.BUTTON);
			// Sends a bet for this seat with no amount; failures come back to OnError.
			this.gameS.SendBetRequest(base.gameObject.name, OnError);
		}

		public void DisableInputField()
		{
			if (this.inputField)
			{
				this.inputField.gameObject.SetActive(false);
			}
		}

		public void OnError(Exception e)
		{
			// On a rejected bet, drops the last typed character so the field falls back, for
			// example from "125" to "12". A single character is left as it is. Only the two listed
			// exceptions show a status message.
			if (this.inputField != null && this.inputField.text.Length > 1)
			{
				this.inputField.text = this.inputField.text.Substring(0, this.inputField.text.Length - 1);
			}
			if (e is NotEnoughCoinsException)
			{
				UIManager.Instance.UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
			}
			else if (e is MaxLimitReachedException)
			{
				UIManager.Instance.UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
			}
		}

		/// <summary>
		/// chip is the seat's new total, not the increment. For example, lastBet 10 and chip 30
		/// push 20 onto betHistory and set lastBet to 30. With undo set, the history is left alone
		/// because OnUndo has already popped it and adjusted lastBet. A total of 0 or less resets
		/// the slot through Clear.
		/// </summary>
		public void valueUpdates(int chip, bool undo = false)
		{
			switch (this.buttonSection)
			{
			case ButtonSection.ANDAR:
			case ButtonSection.BAHAR:
				break;
			case ButtonSection.DOUBLE:
				base.gameObject.transform.GetChild(1).GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
				break;
			}
			base.gameObject.transform.GetChild(2).GetComponent<Text>().text = chip.ToString();
			switch (this.buttonSection)
			{
			case ButtonSection.ANDAR:
			case ButtonSection.BAHAR:
				base.gameObject.transform.GetChild(1).GetComponent<Text>().text = base.name.Substring(1, 1);
				break;
			case ButtonSection.DOUBLE:
				base.gameObject.transform.GetChild(1).GetComponent<Text>().text = base.name;
				break;
			}
			if (chip > 0)
			{
				// Stops the idle and hover animation so it cannot override the selected look set
				// below.
				this.animator.enabled = false;
				switch (this.buttonSection)
				{
				case ButtonSection.DOUBLE:
					this.changeBtnBG();
					break;
				case ButtonSection.ANDAR:
					base.transform.GetChild(0).GetComponent<Animator>().enabled = false;
					base.transform.GetChild(0).gameObject.SetActive(true);
					base.transform.GetChild(0).GetComponent<Image>().sprite = this.gameS.andarSelectedImg;
					base.transform.GetChild(0).localScale = new Vector3(1.1f, 1.1f, 1f);
					break;
				case ButtonSection.BAHAR:
					base.transform.GetChild(0).GetComponent<Animator>().enabled = false;
					base.transform.GetChild(0).gameObject.SetActive(true);
					base.transform.GetChild(0).GetComponent<Image>().sprite = this.gameS.baharSelectedImg;
					base.transform.GetChild(0).localScale = new Vector3(1.1f, 1.1f, 1f);
					break;
				}
				// Any positive stake makes these four play buttons usable; Clear turns them off
				// again only once seatBetDict is empty.
				this.gameS.EnablePlayButton(GameUtils.ButtonType.BET, true);
				this.gameS.EnablePlayButton(GameUtils.ButtonType.TRIPLE, true);
				this.gameS.EnablePlayButton(GameUtils.ButtonType.DOUBLE, true);
				this.gameS.EnablePlayButton(GameUtils.ButtonType.CLEAR, true);
				if (!undo)
				{
					int value = chip - this.lastBet;
					this.betHistory.AddLast(value);
					this.lastBet = chip;
				}
			}
			else
			{
				this.Clear();
			}
			this.RefreshSuggestionBox();
		}

		/// <summary>
		/// Swaps a DOUBLE slot's sprite and label colour to the selected variant that matches
		/// redBtn.
		/// </summary>
		public void changeBtnBG()
		{
			if (!this.redBtn)
			{
				base.GetComponent<Image>().sprite = this.gameS.greenSelectedImg;
				base.transform.GetChild(1).GetComponent<Text>().color = new Color32(0, 153, 0, byte.MaxValue);
			}
			else
			{
				base.GetComponent<Image>().sprite = this.gameS.redSelectedImg;
				base.transform.GetChild(1).GetComponent<Text>().color = new Color32(176, 19, 176, byte.MaxValue);
			}
		}

		/// <summary>
		/// Returns the slot to its unbet look and forgets its stake. The seatBetDict entry, the
		/// history and lastBet all go, so the next valueUpdates counts from zero.
		/// </summary>
		public void Clear()
		{
			this.inputField.text = string.Empty;
			this.animator.enabled = true;
			switch (this.buttonSection)
			{
			case ButtonSection.ANDAR:
			case ButtonSection.BAHAR:
				break;
			case ButtonSection.DOUBLE:
				base.gameObject.transform.GetChild(1).GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
				break;
			}
			switch (this.buttonSection)
			{
			case ButtonSection.ANDAR:
			case ButtonSection.BAHAR:
				base.transform.GetChild(0).gameObject.SetActive(false);
				base.transform.GetChild(0).GetComponent<Animator>().enabled = true;
				base.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
				base.gameObject.transform.GetChild(1).GetComponent<Text>().text = base.name.Substring(1, 1);
				break;
			case ButtonSection.DOUBLE:
				base.gameObject.transform.GetChild(1).GetComponent<Text>().text = base.name;
				break;
			}
			base.gameObject.transform.GetChild(2).GetComponent<Text>().text = string.Empty;
			switch (this.buttonSection)
			{
			case ButtonSection.ANDAR:
			case ButtonSection.BAHAR:
				break;
			case ButtonSection.DOUBLE:
				if (!this.redBtn)
				{
					base.GetComponent<Image>().sprite = this.gameS.greenImg;
				}
				else
				{
					base.GetComponent<Image>().sprite = this.gameS.redImg;
				}
				break;
			}
			this.gameS.seatBetDict.Remove(this.seat);
			this.RefreshSuggestionBox();
			this.betHistory.Clear();
			this.lastBet = 0;
			if (this.gameS.seatBetDict.Count <= 0)
			{
				this.gameS.EnablePlayButton(GameUtils.ButtonType.BET, false);
				this.gameS.EnablePlayButton(GameUtils.ButtonType.CLEAR, false);
				this.gameS.EnablePlayButton(GameUtils.ButtonType.DOUBLE, false);
				this.gameS.EnablePlayButton(GameUtils.ButtonType.TRIPLE, false);
			}
		}

		/// <summary>
		/// Pops the newest increment and subtracts it from lastBet before redrawing with chip, so
		/// the history and lastBet stay in step. For example, history 10, 20 with lastBet 30
		/// becomes history 10 with lastBet 10, then valueUpdates(chip, true) runs. When the last
		/// entry goes, the slot is cleared.
		/// </summary>
		public void OnUndo(int chip)
		{
			int value = this.betHistory.LastOrDefault();
			this.betHistory.RemoveLast();
			this.lastBet -= value;
			this.valueUpdates(chip, true);
			if (this.betHistory.Count <= 0)
			{
				this.Clear();
				this.gameS.seatBetDict.Remove(this.seat);
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
			{
				this.numberSelection();
			}
			else if (eventData.button == PointerEventData.InputButton.Right)
			{
				this.gameS.PlayMusic(Music.UNDO);
				int chips = 0;
				if (this.betHistory.Count > 0)
				{
					chips = this.betHistory.LastOrDefault();
					this.gameS.SendClearSingleBetRequest(chips, this.seat, false);
				}
			}
		}

		/// <summary>
		/// Highlights an empty slot, then fills the info box with the seat, its stake and the stake
		/// times the multiplier; for example, stake 50 at multiplier 2 shows 100. Three-character
		/// seats use the R info box. Nothing shows while the insufficient-balance box is up, and
		/// the box becomes visible only when the seat has a bet.
		/// </summary>
		public void OnPointerEnter(PointerEventData eventData)
		{
			this.onMouseOver = true;
			if (this.betHistory.Count == 0)
			{
				this.animator.enabled = true;
				this.animator.Play("HighLight");
			}
			Vector3 offset = new Vector3(0.8f, 0.2f, 0f);
			GameObject infoBox = this.gameS.betSlotInfoUI;
			if (this.seat.Length == 3)
			{
				infoBox = this.gameS.betSlotInfoRUI;
				offset = new Vector3(0.8f, 0.2f, 0f);
			}
			if (this.gameS.insuffBalanceBox.activeSelf)
			{
				infoBox.SetActive(false);
				return;
			}
			// The map is keyed by seat length, but ANDAR and BAHAR use the key 1 entry instead.
			if (this.gameController.betPriceMap.ContainsKey(this.seat.Length))
			{
				int multiplier = this.gameController.betPriceMap[this.seat.Length];
				if (infoBox == null)
				{
					return;
				}
				int stake = 0;
				bool hasBet = false;
				if (this.gameS.seatBetDict.ContainsKey(this.seat))
				{
					stake = this.gameS.seatBetDict[this.seat];
					hasBet = true;
				}
				switch (this.buttonSection)
				{
				case ButtonSection.ANDAR:
				case ButtonSection.BAHAR:
					multiplier = this.gameController.betPriceMap[1];
					break;
				}
				switch (this.buttonSection)
				{
				case ButtonSection.ANDAR:
				case ButtonSection.BAHAR:
					infoBox.transform.Find("NumberTxt").GetComponent<Text>().text = this.seat.Substring(1, 1);
					break;
				case ButtonSection.DOUBLE:
					infoBox.transform.Find("NumberTxt").GetComponent<Text>().text = this.seat;
					break;
				}
				infoBox.transform.Find("PlayForTxt").GetComponent<Text>().text = stake.ToString();
				infoBox.transform.Find("WinTxt").GetComponent<Text>().text = (stake * multiplier).ToString();
				if (hasBet)
				{
					infoBox.SetActive(true);
				}
				infoBox.transform.position = base.transform.position + offset;
			}
		}

		/// <summary>
		/// Fills the info box the same way as on pointer enter, after a stake change. It shows the
		/// box only if the pointer is still over the slot and the stake is positive, and it never
		/// hides it.
		/// </summary>
		private void RefreshSuggestionBox()
		{
			Vector3 offset = new Vector3(0.8f, 0.2f, 0f);
			GameObject infoBox = this.gameS.betSlotInfoUI;
			if (this.seat.Length == 3)
			{
				offset = new Vector3(0.8f, 0.2f, 0f);
				infoBox = this.gameS.betSlotInfoRUI;
			}
			if (infoBox != null)
			{
				int stake = 0;
				bool hasBet = false;
				if (this.gameS.seatBetDict.ContainsKey(this.seat))
				{
					hasBet = true;
					stake = this.gameS.seatBetDict[this.seat];
				}
				if (this.gameController.betPriceMap.ContainsKey(this.seat.Length))
				{
					int multiplier = this.gameController.betPriceMap[this.seat.Length];
					switch (this.buttonSection)
					{
					case ButtonSection.ANDAR:
					case ButtonSection.BAHAR:
						multiplier = this.gameController.betPriceMap[1];
						infoBox.transform.Find("NumberTxt").GetComponent<Text>().text = this.seat.Substring(1, 1);
						break;
					case ButtonSection.DOUBLE:
						infoBox.transform.Find("NumberTxt").GetComponent<Text>().text = this.seat;
						break;
					}
					infoBox.transform.Find("PlayForTxt").GetComponent<Text>().text = stake.ToString();
					infoBox.transform.Find("WinTxt").GetComponent<Text>().text = (stake * multiplier).ToString();
					if (stake > 0 && hasBet && this.onMouseOver)
					{
						infoBox.SetActive(true);
					}
					infoBox.transform.position = base.transform.position + offset;
				}
			}
		}

		/// <summary>
		/// Hides the info box and the matching insufficient-balance box, moving the latter onto
		/// this slot first, then returns an empty slot to its normal animation.
		/// </summary>
		public void OnPointerExit(PointerEventData eventData)
		{
			this.onMouseOver = false;
			GameObject infoBox = null;
			if (this.seat.Length == 2)
			{
				infoBox = this.gameS.betSlotInfoUI;
			}
			else if (this.seat.Length == 3)
			{
				infoBox = this.gameS.betSlotInfoRUI;
			}
			else
			{
				infoBox = this.gameS.betSlotInfoUI;
			}
			if (infoBox == null)
			{
				return;
			}
			infoBox.SetActive(false);
			GameObject balanceBox = this.gameS.insuffBalanceBox;
			if (this.seat.Length == 3)
			{
				balanceBox = this.gameS.insuffBalanceBoxR;
			}
			balanceBox.transform.position = base.transform.position;
			balanceBox.SetActive(false);
			if (this.betHistory.Count == 0)
			{
				this.animator.enabled = true;
				this.animator.Play("Normal");
			}
		}
	}
}
