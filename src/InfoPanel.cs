using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Aptitude;

/// <summary>
/// A game's info panel with four pages: the rules, the pay table, the player's game history and
/// the game info. Each Pressed handler opens the panel on its page; the history page lists
/// GameController's gameHistory, one GameHistoryItem a game, named by its game number. Picking
/// an item makes it the selected ticket and enables the details button.
/// </summary>
public class InfoPanel : MonoBehaviour
{
    public GameObject rulesCont;
    public GameObject payCheckCont;
    public GameObject gameHistoryCont;
    public GameObject infoCont;

    [Space]
    public GameObject historyItemPrefab;
    public Transform historyItemContainer;
    public Button reportBtn;
    public Button detailsBtn;

    public string selectedTicket;

    readonly List<GameObject> historyItems = new List<GameObject>();

    public void EnablePanel(bool enable)
    {
        gameObject.SetActive(enable);
    }

    public void OnRulesPressed()
    {
        ShowPage(rulesCont);
    }

    public void OnPayCheckPressed()
    {
        ShowPage(payCheckCont);
    }

    /// <summary>
    /// Opens the history page and lists the games again, so a claim or a cancel shows at once.
    /// Nothing is selected afterwards.
    /// </summary>
    public void OnHistoryPressed()
    {
        ShowPage(gameHistoryCont);
        selectedTicket = string.Empty;
        detailsBtn.interactable = false;

        foreach (GameObject item in historyItems)
        {
            Destroy(item);
        }
        historyItems.Clear();

        foreach (GameHistory game in GameController.Instance.gameHistory)
        {
            GameObject item = Instantiate(historyItemPrefab, historyItemContainer) as GameObject;
            item.name = game.gameId;
            item.GetComponent<Button>().onClick.AddListener(item.GetComponent<GameHistoryItem>().selectButton);
            Text label = item.GetComponentInChildren<Text>(true);
            if (label != null)
            {
                label.text = game.gameId + "  " + game.playedChips + "  " + game.winChips + "  " + game.luckyNo;
            }
            item.SetActive(true);
            historyItems.Add(item);
        }
    }

    public void OnInfoPressed()
    {
        ShowPage(infoCont);
    }

    public void OnCloseInfoDialog()
    {
        EnablePanel(false);
    }

    void ShowPage(GameObject page)
    {
        EnablePanel(true);
        rulesCont.SetActive(page == rulesCont);
        payCheckCont.SetActive(page == payCheckCont);
        gameHistoryCont.SetActive(page == gameHistoryCont);
        infoCont.SetActive(page == infoCont);
    }
}
