/*
 * Stores the clicked history entry's object name as the info panel's selected ticket and enables
 * its details button. It then reads the numeric prefix of that name, all but the final character,
 * as an integer.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[RequireComponent(typeof(Image))]
[RequireComponent(typeof(Button))]
public class GameHistoryItem : MonoBehaviour {
	public void selectButton()
	{
		// The entry's object name serves as its game number, so each history item must be named
		// accordingly.
		string gameNumber = transform.name;

		UIManager.Instance.infoPanel.GetComponent<InfoPanel>().selectedTicket = gameNumber;

		UIManager.Instance.infoPanel.GetComponent<InfoPanel>().detailsBtn.interactable = true;
		Debug.Log (gameNumber);

		if (gameNumber != string.Empty || gameNumber != null) {
			int Item = 0;

			// Each branch drops the last character, so "123" parses "12" and gives 12. Names of
			// other lengths, or non-numeric prefixes, leave Item at 0.
			if (gameNumber.Length == 2) {
				Int32.TryParse (gameNumber.Substring (0, 1), out Item);		
			} else if (gameNumber.Length == 3) {
				Int32.TryParse (gameNumber.Substring (0, 2), out Item);
			} else if (gameNumber.Length == 4) {
				Int32.TryParse (gameNumber.Substring (0, 3), out Item);
			} else if (gameNumber.Length == 5) {
				Int32.TryParse (gameNumber.Substring (0, 4), out Item);
			}
		}
	}
}
