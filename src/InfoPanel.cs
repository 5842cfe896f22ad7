using System.Collections.Generic;
using System.Linq;
using GameUtils;
using UnityEngine;
using UnityEngine.UI;
using Aptitude;

/// <summary>
/// A game's info panel with four pages: the rules, the pay table, the player's game history and
/// the game info. Each Pressed handler opens the panel on its page; the history page lists
/// GameController's gameHistory, one GameHistoryItem a game, named by its game number, and has the
/// open game load today's tickets into it where the game has such a load. Picking an item makes it
/// the selected ticket and enables the details button.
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
    readonly List<GameHistory> listedGames = new List<GameHistory>();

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
    /// Opens the history page, has the open game load today's tickets and lists the games again,
    /// so a claim or a cancel shows at once. Nothing is selected afterwards.
    /// </summary>
    public void OnHistoryPressed()
    {
        ShowPage(gameHistoryCont);
        switch (UIManager.Instance.gameType)
        {
            case GameType.DC_AB1:
                GetComponentInParent<AB1.GameAB>().loadHistory(PrintType.REPRINT);
                break;
            case GameType.TFC1:
                GetComponentInParent<TFC1.GameTFC>().LoadHistory(PrintType.REPRINT);
                break;
            case GameType.HR1:
                GetComponentInParent<HR1.GameTez>().LoadHistory(PrintType.REPRINT);
                break;
        }
        ListGames();
    }

    /// <summary>The load ends after the page has opened: the page lists its games once they are in.</summary>
    void Update()
    {
        if (gameHistoryCont.activeSelf && !listedGames.SequenceEqual(GameController.Instance.gameHistory))
        {
            ListGames();
        }
    }

    void ListGames()
    {
        selectedTicket = string.Empty;
        detailsBtn.interactable = false;

        foreach (GameObject item in historyItems)
        {
            Destroy(item);
        }
        historyItems.Clear();
        listedGames.Clear();
        listedGames.AddRange(GameController.Instance.gameHistory);

        foreach (GameHistory game in GameController.Instance.gameHistory)
        {
            GameObject item = Instantiate(historyItemPrefab, historyItemContainer);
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
