/*
 * Drives one group bet spot that covers several single-seat ButtonJJ buttons named in
 * ConnectButtons. Start registers it in GameJoker.grpBetButtons and adds its name to each
 * connected button's parents. A left click asks the game to send a group bet for the line given by
 * row and tab, and a right click builds one undo entry per staked seat in that line and sends them
 * together. ValueUpdates and OnUndo apply a new stake total, keep betHistory as step increments
 * and redraw the chip marker. clear resets the spot and recomputes the backgrounds of the
 * connected seats.
 */
using Aptitude;
using Sfs2X.Entities.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JJ3 
{
	public class GroupButtonJJ : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
	{

		public enum GroupBetType
		{
			AH,
			AS,
			AD,
			AC,
			AJ,
			AQ,
			AK
		}

		/// <summary>
		/// Only gates the hover highlight image; pointer handlers do nothing else with it.
		/// </summary>
		public bool isButtonGroup;

		[Header("Buttons")]
		public string[] ConnectButtons;

		[Space]
		Aptitude.GameController gameController;
		public GroupBetType _groupBetTypes;

		int lastBet;

		public string seat;

		/// <summary>
		/// When true, Undo builds seat names as j followed by tab for j 0 to 3, otherwise as tab
		/// followed by k for k 0 to 4; with tab 2 and row true that gives "02", "12", "22", "32".
		/// </summary>
		public bool row;
		public int tab;



		/// <summary>
		/// Chip values of group steps: Undo sends the last one for every seat and then pops it, and
		/// GetTotalWinAmt sums the list.
		/// </summary>
		public List<int> chipValueHistory = new List<int>();

		/// <summary>
		/// Looked up through GetComponentInParent on every access, not cached.
		/// </summary>
		private GameJoker gameS { get { return GetComponentInParent<GameJoker>(); } }
		public int ChipValue { get; set; }
		public GameObject valueChipG { get; set; }
		/// <summary>
		/// Holds increments between successive totals, so totals 10 then 30 store steps 10 and 20.
		/// </summary>
		public LinkedList<int> betHistory { get; set; }

		public bool isGroupbet;
		public int[] childBetValue;
		/// <summary>
		/// Undo lowers it but never below zero; GetTotalWinAmt reports 0 while it is zero.
		/// </summary>
		public int GroupbetCount = 0;

		int[] betValues;
		public int temp;
		public int totalWinAmt;

		/// <summary>
		/// childBetValue must be sized here before Undo, ClearV or GetTotalWinAmt index it, and the
		/// static registration is undone in OnDestroy.
		/// </summary>
		void Start()
		{
			childBetValue = new int[ConnectButtons.Length];
			GroupbetCount = 0;
			chipValueHistory.Clear();
			// The object name is the identity added to parents and compared against in clear.
			seat = name;
			gameController = GameController.Instance;
			betHistory = new LinkedList<int>();
			GameJoker.grpBetButtons.Add(this);
			foreach (string bName in ConnectButtons)
			{
				// Each name must be a child of betButtonContainer carrying a ButtonJJ.
				ButtonJJ bet = gameS.betButtonContainer.Find(bName).GetComponent<ButtonJJ>();
				bet.parents.Add(seat);
			}
		}
		public void OnPointerEnter(PointerEventData eventData)
		{
			if (UIManager.Instance == null)
			{
				return;
			}
			if (isButtonGroup)
			{
				GetComponent<Image>().enabled = true;
			}
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			if (UIManager.Instance == null)
			{
				return;
			}
			if (isButtonGroup)
			{
				GetComponent<Image>().enabled = false;
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Right)
			{
				Undo();
			}
			else if (eventData.button == PointerEventData.InputButton.Left)
			{
				ClickBtn();
				AudioManager.Instance.PlayMusic(Music.BUTTON);
			}
		}

		void ClickBtn()
		{
			// lastBet is set to the currently shown stake so the next ValueUpdates records only
			// the increase as a step.
			gameS.SendBetArrayRequest(2, row, tab, gameObject.name, OnError);
			lastBet = ChipValue;
		}
		/// <summary>
		/// Exception types other than the two checked leave msg empty, so the status message is
		/// blanked.
		/// </summary>
		void OnError(Exception e)
		{
			string msg = string.Empty;
			if (e is NotEnoughCoinsException)
			{
				msg = Constants.NOT_ENOUGH_POINTS;
			}
			else if (e is MaxLimitReachedException)
			{
				msg = Constants.MAX_LIMIT_REACHED;
			}
			gameS.UpdateStatusMsg(msg);

		}

		/// <summary>
		/// Counters are floored at zero. With group chip history, every staked seat in the line is
		/// sent the last group chip and that entry is popped once. Without it, each seat is sent
		/// its own last bet step instead. All entries go out in one request.
		/// </summary>
		void Undo()
		{
			AudioManager.Instance.PlayMusic(Music.UNDO);
			ISFSArray undoArr = new SFSArray();
			if (GroupbetCount > 0)
			{
				GroupbetCount--;
			}
			for (int i = 0; i < childBetValue.Length; i++)
			{
				if (childBetValue[i] > 0)
				{
					childBetValue[i]--;
				}
			}
			if (chipValueHistory.Count > 0)
			{ 
				string s = null;
				if (row)
				{
					for (int j = 0; j < 4; j++)
					{
						s = null;
						s = j + string.Empty + tab;

						// Only seats that already have an entry in seatBetDict contribute an undo
						// entry.
						if (gameS.seatBetDict.ContainsKey(s))
						{
							ButtonJJ button = null;
							if (GameObject.Find(s).GetComponent<ButtonJJ>())
							{
								button = GameObject.Find(s).GetComponent<ButtonJJ>();
								button.groupBetCount--;
								button.parentName.Remove(name);
								UpdateTotalAmount();
							}
							// The same group chip value is sent for every seat in the line.
							int lastchip = chipValueHistory[chipValueHistory.Count - 1];
							ISFSObject o = new SFSObject();
							o.PutText("seat", s);
							o.PutInt("bet", lastchip);
							undoArr.AddSFSObject(o);
						}
					}

				}
				else
				{
					for (int k = 0; k < 5; k++)
					{
						s = null;
						s = tab + string.Empty + k;

						if (gameS.seatBetDict.ContainsKey(s))
						{
							ButtonJJ button = null;
							if (GameObject.Find(s).GetComponent<ButtonJJ>())
							{
								button = GameObject.Find(s).GetComponent<ButtonJJ>();
								button.groupBetCount--;
								button.parentName.Remove(name);
								UpdateTotalAmount();
							}
							int lastchip = chipValueHistory[chipValueHistory.Count - 1];
							ISFSObject o = new SFSObject();
							o.PutText("seat", s);
							o.PutInt("bet", lastchip);
							undoArr.AddSFSObject(o);
						}
					}
				}
				// Popped once after the loop, not once per seat.
				chipValueHistory.RemoveAt(chipValueHistory.Count - 1);
			}
			else
			{
				string s = null;
				if (row)
				{
					for (int j = 0; j < 4; j++)
					{
						s = null;
						s = j + string.Empty + tab;

						if (gameS.seatBetDict.ContainsKey(s))
						{
							ButtonJJ button = null;
							if (GameObject.Find(s).GetComponent<ButtonJJ>())
							{
								button = GameObject.Find(s).GetComponent<ButtonJJ>();
								button.groupBetCount--;
								UpdateTotalAmount();
							}
							// Uses the seat button's own last step, or 0 when its history is
							// empty.
							int lastchip = button.betHistory.LastOrDefault();
							ISFSObject o = new SFSObject();
							o.PutText("seat", s);
							o.PutInt("bet", lastchip);
							undoArr.AddSFSObject(o);
						}
					}

				}
				else
				{
					for (int k = 0; k < 5; k++)
					{
						s = null;
						s = tab + string.Empty + k;

						if (gameS.seatBetDict.ContainsKey(s))
						{
							ButtonJJ button = null;
							if (GameObject.Find(s).GetComponent<ButtonJJ>())
							{
								button = GameObject.Find(s).GetComponent<ButtonJJ>();
								button.groupBetCount--;
								UpdateTotalAmount();
							}
							int lastchip = button.betHistory.LastOrDefault();
							ISFSObject o = new SFSObject();
							o.PutText("seat", s);
							o.PutInt("bet", lastchip);
							undoArr.AddSFSObject(o);
						}
					}
				}
			}

			isGroupbet = false;
			gameS.SendUndoGroupBetRequest(undoArr);
		}

		/// <summary>
		/// Child 3 is the stake marker and its child 1 the "Play" label.
		/// </summary>
		internal void EnablePlay(bool e)
		{
			transform.GetChild(3).GetChild(1).GetComponent<Text>().text = e ? "Play" : string.Empty;
		}

		/// <summary>
		/// valueChipG is only set from outside this class and is dereferenced here. timeOver blanks
		/// the "Play" labels, otherwise they are restored. The first loop sets each seat's
		/// background from its own chips alone.
		/// </summary>
		public void clear(bool timeOver = false)
		{
			gameS.groupBetDict.Remove(this.name);
			valueChipG.GetComponent<Image>().enabled = false;
			valueChipG.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
			valueChipG.transform.GetChild(1).GetComponent<Text>().text = "Play";
			valueChipG.transform.GetChild(0).GetComponent<Text>().color = Color.black;
			transform.GetChild(3).GetComponent<Image>().enabled = false;

			if (timeOver)
			{
				valueChipG.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
				transform.GetChild(3).GetChild(0).GetComponent<Text>().text = string.Empty;
				transform.GetChild(3).GetChild(1).GetComponent<Text>().text = string.Empty;
			}
			else
			{
				valueChipG.transform.GetChild(1).GetComponent<Text>().text = "Play";
				transform.GetChild(3).GetChild(0).GetComponent<Text>().text = string.Empty;
				transform.GetChild(3).GetChild(1).GetComponent<Text>().text = "Play";
			}
			ChipValue = 0;
			betHistory.Clear();
			lastBet = 0;
			for (int i = 0; i < ConnectButtons.Length; i++)
			{
				ButtonJJ bet = GameObject.Find(ConnectButtons[i]).GetComponent<ButtonJJ>();
				if (bet.chipValue > 0)
				{
					bet.EnableBetBG(true);
				}
				else
				{
					bet.EnableBetBG(false);

				}
			}
			// This second pass overrides the first. A seat keeps its background while it holds its
			// own chips or some other group it belongs to still has a stake.
			for (int i = 0; i < ConnectButtons.Length; i++)
			{
				ButtonJJ bet = GameObject.Find(ConnectButtons[i]).GetComponent<ButtonJJ>();
				int stakedGroups = 0;
				foreach (string parent in bet.parents)
				{
					if (parent != seat)
					{
						GroupButtonJJ group = GameObject.Find(parent).GetComponent<GroupButtonJJ>();
						if (group.ChipValue > 0)
						{
							stakedGroups++;
						}
					}
				}
				if (stakedGroups > 0 || bet.chipValue > 0)
				{
					bet.EnableBetBG(true);
				}
				else
				{
					bet.EnableBetBG(false);
				}
			}
			// Table buttons are reset only when no seat or group stake remains; REPEAT is offered
			// if a previous round's bets exist.
			if (gameS.seatBetDict.Count <= 0 && gameS.groupBetDict.Count <= 0)
			{
				gameS.EnablePlayButton(GameUtils.ButtonType.CLEAR, false);
				gameS.EnablePlayButton(GameUtils.ButtonType.DOUBLE, false);
				gameS.EnablePlayButton(GameUtils.ButtonType.BET, false);
				if (gameS.previousBet.Count > 0 || gameS.previousGroupBet.Count > 0)
				{
					gameS.EnablePlayButton(GameUtils.ButtonType.REPEAT, true);
					gameS.SwitchDoubleBtn(false);
				}
				else
				{
					gameS.EnablePlayButton(GameUtils.ButtonType.REPEAT, false);
					gameS.SwitchDoubleBtn(true);
				}
			}
		}
		/// <summary>
		/// betHistory must not be empty, since LinkedList.RemoveLast throws on an empty list. With
		/// steps 10 and 20, lastBet 30 and chip 10, this leaves steps [10] and lastBet 10, and
		/// undo=true keeps ValueUpdates from adding a step.
		/// </summary>
		public void OnUndo(int chip)
		{
			int lastStep = betHistory.LastOrDefault();
			betHistory.RemoveLast();
			lastBet -= lastStep;
			ValueUpdates(chip, true);

			if (betHistory.Count <= 0)
			{
				clear();
				gameS.groupBetDict.Remove(gameObject.name);
			}
		}
		/// <summary>
		/// chip is the new total, not an increment: with lastBet 10 and chip 30 the recorded step
		/// is 20. A chip of zero or less clears the spot.
		/// </summary>
		public void ValueUpdates(int chip, bool undo = false)
		{
			ChipValue = chip;
			if (chip > 0)
			{
				valueChipG.transform.GetChild(0).GetComponent<Text>().text = chip.ToString();
				valueChipG.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
				valueChipG.GetComponent<Image>().enabled = true;
				valueChipG.transform.GetChild(0).GetComponent<Text>().color = Color.black;
				transform.GetChild(3).GetComponent<Image>().enabled = true;
				transform.GetChild(3).GetChild(0).GetComponent<Text>().text = chip.ToString();
				transform.GetChild(3).GetChild(1).GetComponent<Text>().text = string.Empty;

				for (int i = 0; i < ConnectButtons.Length; i++)
				{
					ButtonJJ bet = GameObject.Find(ConnectButtons[i]).GetComponent<ButtonJJ>();
					// Lights the background only for connected seats that have no chips of their
					// own.
					if (bet.chipValue <= 0)
					{
						bet.EnableBetBG(true);
					}
				}
				BetButtonChipUpdate();
				if (!undo)
				{
					int step = chip - lastBet;
					betHistory.AddLast(step);
					lastBet = chip;
				}
				gameS.EnablePlayButton(GameUtils.ButtonType.DOUBLE, true);
				gameS.EnablePlayButton(GameUtils.ButtonType.REPEAT, false);
				gameS.EnablePlayButton(GameUtils.ButtonType.CLEAR, true);
				gameS.EnablePlayButton(GameUtils.ButtonType.BET, true);
				gameS.SwitchDoubleBtn(true);
			}
			else
			{
				clear();
			}
		}

		/// <summary>
		/// Resets the per-seat counters and the group chip history only; betHistory and the display
		/// are untouched.
		/// </summary>
		public void ClearV()
		{
			for (int i = 0; i < childBetValue.Length; i++)
			{
				childBetValue[i] = 0;
			}
			chipValueHistory.Clear();
		}
		public void ClearPlay(bool enable)
		{
			// Blanks the label only when it currently reads "Play" and enable is true.
			if (valueChipG.transform.GetChild(1).GetComponent<Text>().text == "Play" && enable)
			{
				valueChipG.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
			}

		}
		/// <summary>
		/// Every chip whose value does not exceed the total overwrites the sprite, so the last such
		/// chip in array order wins: with chips 10, 50, 100 and total 60 the 50 sprite shows. If
		/// none qualify, the sprite is left unchanged.
		/// </summary>
		void BetButtonChipUpdate()
		{
			int total = ChipValue;
			for (int i = 0; i < gameS.selectedChip.Length; i++)
			{
				if (total >= gameS.selectedChip[i].GetComponent<HoverButton>().chips)
				{
					valueChipG.GetComponent<Image>().sprite = gameS.selectedChip[i].GetComponent<Image>().sprite;
					transform.GetChild(3).GetComponent<Image>().sprite = gameS.selectedChip[i].GetComponent<Image>().sprite;

				}
			}
		}
		public void UpdateTotalAmount()
		{
			// A result of zero or less shows "Play" and hides both chip images.
			valueChipG.transform.GetChild(0).GetComponent<Text>().text = GetTotalWinAmt() <= 0 ? string.Empty : GetTotalWinAmt().ToString();
			valueChipG.transform.GetChild(1).GetComponent<Text>().text = GetTotalWinAmt() <= 0 ? "Play" : string.Empty;
			valueChipG.GetComponent<Image>().enabled = GetTotalWinAmt() > 0;
			transform.GetChild(3).GetComponent<Image>().enabled = GetTotalWinAmt() > 0;
			transform.GetChild(3).GetChild(0).GetComponent<Text>().text = GetTotalWinAmt() <= 0 ? string.Empty : GetTotalWinAmt().ToString();
			transform.GetChild(3).GetChild(1).GetComponent<Text>().text = GetTotalWinAmt() <= 0 ? "Play" : string.Empty;
			transform.GetChild(3).GetChild(0).GetComponent<Text>().color = Color.black;

			BetButtonChipUpdate();



		}
		/// <summary>
		/// Returns the sum of chipValueHistory only when every required connected seat has a
		/// positive stake and GroupbetCount is above zero, otherwise 0; history [10, 20] gives 30.
		/// It also stores the minimum of childBetValue in temp, so childBetValue must not be empty.
		/// </summary>
		public int GetTotalWinAmt()
		{
			totalWinAmt = 0;
			betValues = childBetValue;
			temp = betValues[0];
			foreach (var item in betValues)
			{
				if (item < temp)
				{
					temp = item;
				}
			}

			if (hasAllConnectbuttons())
			{
				if (GroupbetCount > 0)
				{
					foreach (var item in chipValueHistory)
					{
						totalWinAmt = totalWinAmt + item;
					}
				}
				else
				{
					totalWinAmt = 0;
				}
			}
			else
			{
				totalWinAmt = 0;
			}
			return totalWinAmt;
		}

		/// <summary>
		/// A row needs the first three names and a column the first four, each present in
		/// seatBetDict with a value above 0; TryGetValue leaves 0 for absent keys.
		/// </summary>
		bool hasAllConnectbuttons()
		{
			bool result = false;

			if (row)
			{
				gameS.seatBetDict.TryGetValue(ConnectButtons[0], out int stake1);
				gameS.seatBetDict.TryGetValue(ConnectButtons[1], out int stake2);
				gameS.seatBetDict.TryGetValue(ConnectButtons[2], out int stake3);
				if ((gameS.seatBetDict.ContainsKey(ConnectButtons[0])) && (gameS.seatBetDict.ContainsKey(ConnectButtons[1])) && (gameS.seatBetDict.ContainsKey(ConnectButtons[2])))
				{
					if (stake1 > 0 && stake2 > 0 && stake3 > 0)
					{
						result = true;
					}
					else
					{
						result = false;
					}
				}
				else
				{
					result = false;
				}

			}
			else
			{
				gameS.seatBetDict.TryGetValue(ConnectButtons[0], out int stake1);
				gameS.seatBetDict.TryGetValue(ConnectButtons[1], out int stake2);
				gameS.seatBetDict.TryGetValue(ConnectButtons[2], out int stake3);
				gameS.seatBetDict.TryGetValue(ConnectButtons[3], out int stake4);

				if ((gameS.seatBetDict.ContainsKey(ConnectButtons[0])) && (gameS.seatBetDict.ContainsKey(ConnectButtons[1])) && (gameS.seatBetDict.ContainsKey(ConnectButtons[2])) && (gameS.seatBetDict.ContainsKey(ConnectButtons[3])))
				{
					if (stake1 > 0 && stake2 > 0 && stake3 > 0 && stake4 > 0)
					{
						result = true;
					}
					else
					{
						result = false;
					}
				}
				else
				{
					result = false;
				}
			}
			return result;
		}


		/// <summary>
		/// Unregisters from the static list so it keeps no reference to a destroyed component.
		/// </summary>
		void OnDestroy()
		{
			if (betHistory != null)
			{
				betHistory.Clear();
			}
			GameJoker.grpBetButtons.Remove(this);
		}
	}
}
