/*
 * Drives a group button covering ten seats of the betting board. The row flag picks a row or a
 * column, in section 2 (two-digit seats) or section 3 (three-digit seats within the tab chosen by
 * tab). Clicking sends a group bet request, right-clicking undoes the latest bet on each of the
 * group's seats, and hovering shows a panel with the group's total from UIManager.seatBetDict.
 * Section 3 uses insuffBalanceBoxR and totalPlayInfoUI placed half a unit left of the button;
 * other sections use insuffBalanceBox and totalPlayInfoRUI placed to the right. All instances
 * share the static controller reference, start counter and last-hovered button, which
 * RefreshInfoUI reads.
 */
using Sfs2X.Entities.Data;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// This is a action button attached to the inner frame of the group Box
/// </summary>
public class GroupBtnScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public GameObject[] groupBtn;
    public Text BalanceChip;
    public GameObject AlertBox;
    public Text AlertMsgTxt;
    public bool DoubleNo;
    public bool row;
    public int section;
    public int tab;

    /// <summary>
    /// Shared by every instance; each Start overwrites it with the same singleton, and
    /// OnPointerEnter reads its betPriceMap.
    /// </summary>
    private static Aptitude.GameController gameController; //!< refernce to the gamecotroller class.
    private static int index = 0; //!< Number of group buttons started.
    /// <summary>
    /// Set only when OnPointerEnter shows the total panel; until then RefreshInfoUI returns without
    /// doing anything.
    /// </summary>
    private static GameObject grpBtnScript; //!< the group button last hovered
    void Start()
    {
        gameController = Aptitude.GameController.Instance;
        index++;
    }


    public void btnClick()
    {
        AudioManager.Instance.PlayMusic(Music.BUTTON);
        // Passes the same section, row, tab and GameObject name that select the group's seats in
        // this class, with OnError as the error callback.
        UIManager.Instance.SendBetArrayRequest(section, row, tab, name, OnError);
    }

    public void OnError(Exception e)
    {
        // Only NotEnoughCoinsException and MaxLimitReachedException get a message and a status
        // update, but any exception still opens the box below.
        string error = string.Empty;
        if (e is NotEnoughCoinsException)
        {
            error = "INSUFFICIENT BALANCE";
        }
        else if (e is MaxLimitReachedException)
        {
            error = "LIMIT EXCEEDED";
        }


        GameObject totalInfoUI = UIManager.Instance.totalPlayInfoRUI;
        GameObject box = UIManager.Instance.insuffBalanceBox;
        Vector3 localposition = new Vector3(0.5f, 0.5f, 0f);

        // Section 3 puts the box half a unit left of the button and swaps to the right-hand box
        // and the other info panel, the same choice OnPointerEnter makes, so the panel hidden here
        // is the one hovering would show.
        if (section == 3)
        {
            localposition = new Vector3(-0.5f, 0.5f, 0f);
            box = UIManager.Instance.insuffBalanceBoxR;
            totalInfoUI = UIManager.Instance.totalPlayInfoUI;
        }

        box.transform.position = transform.position + localposition;
        box.SetActive(true);

        box.transform.GetChild(0).GetComponent<Text>().text = error;
        // Hides the hover total while the error box is up; OnPointerEnter keeps it hidden as long
        // as the box stays active, and OnPointerExit closes the box.
        totalInfoUI.SetActive(false);

        if (e is NotEnoughCoinsException)
        {
            UIManager.Instance.UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
        }

        if (e is MaxLimitReachedException)
        {
            UIManager.Instance.UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
        }
    }


    /// <summary>
    /// This method refreshes the display text of th total amount won by bet or amout of bet placed.
    /// </summary>
    public static void RefreshInfoUI()
    {
        // Nothing to refresh until some button has been hovered with a section known to the
        // controller.
        if (grpBtnScript == null)
        {
            return;
        }
        GameObject totalInfoUI = UIManager.Instance.totalPlayInfoRUI;

        // Picks the panel by the hovered button's section, matching the one OnPointerEnter showed.
        if (grpBtnScript.GetComponent<GroupBtnScript>().section == 3)
            totalInfoUI = UIManager.Instance.totalPlayInfoUI;

        // Updates only a panel still on screen, so a refresh after the pointer has left does not
        // reopen it.
        if (totalInfoUI != null && totalInfoUI.activeSelf)
        {
            int winAmt = grpBtnScript.GetComponent<GroupBtnScript>().GetTotalWinAmt();
            totalInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = winAmt.ToString();
        }
    }

    /// <summary>
    /// Method to handle the pointer click event
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        ///<remarks>if the click is left click of the mouse</remarks>
        if (eventData.button == PointerEventData.InputButton.Left)
        {
        }
        else if (eventData.button == PointerEventData.InputButton.Middle)
        {
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            // Right click is the group undo: one {seat, bet} pair per group seat found in
            // seatBetDict is collected and sent in a single request, even when the list ends up
            // empty.
            AudioManager.Instance.PlayMusic(Music.UNDO);
            ISFSArray seatBetList = new SFSArray();
            string seatNo = null;

            //!<collects the last bet of every seat of the group to undo it
            switch (UIManager.Instance.gameType)
            {
                // TC1 builds seats for both sections; section 3 adds the tab's hundred, e.g. tab
                // 2, row, name "3" gives "230" to "239", and as a column "203", "213" up to "293".
                case GameUtils.GameType.TC1:

                    tripleNumberPanelSwitch tripNumberSwitch = GameObject.Find("RightPanel").GetComponent<tripleNumberPanelSwitch>();

                    for (int i = 0; i < 10; i++)
                    {
                        if (row)
                        {
                            if (section == 2)
                            {
                                // Row of a two-digit section: name "3" gives "30" to "39".
                                seatNo = (i + Convert.ToInt32(name) * 10).ToString("D2");
                            }
                            else if (section == 3)
                            {
                                // Tab 0 gives offset 0 and "D3" pads the number, so a row with
                                // name "3" runs "030" to "039".
                                int offset = ((tab == 0) ? 0 : (tab * 100));
                                seatNo = (offset + (i + Convert.ToInt32(name) * 10)).ToString("D3");
                            }
                        }
                        else
                        {
                            if (section == 2)
                            {
                                // Column of a two-digit section: name "3" gives "03", "13" up to
                                // "93".
                                seatNo = (i * 10 + Convert.ToInt32(name)).ToString("D2");
                            }
                            else if (section == 3)
                            {
                                int offset = ((tab == 0) ? 0 : (tab * 100));
                                seatNo = (offset + (i * 10 + Convert.ToInt32(name))).ToString("D3");
                            }
                        }

                        if (UIManager.Instance.seatBetDict.ContainsKey(seatNo))
                        {
                            UISetup uiSetup = null;
                            if (GameObject.Find(seatNo) && GameObject.Find(seatNo).GetComponent<UISetup>())
                                uiSetup = GameObject.Find(seatNo).GetComponent<UISetup>();

                            // A three-digit seat's first digit is its tab, and the lookup goes
                            // through that tab's panel because GameObject.Find only returns active
                            // objects and Switch deactivates every panel except the chosen one.
                            if (seatNo.Length == 3)
                            {
                                int tabIndex = Convert.ToInt32(seatNo.Substring(0, 1));

                                GameObject panel = tripNumberSwitch.GetTabById(tabIndex);
                                uiSetup = panel.transform.Find("InnerFrame/" + seatNo).GetComponent<UISetup>();
                            }

                            // The amount undone is the seat's latest betHistory entry, not its
                            // total in seatBetDict.
                            int betPrice = Convert.ToInt32(uiSetup.betHistory.LastOrDefault());
                            SFSObject seatBet = new SFSObject();
                            seatBet.PutText("seat", seatNo);
                            seatBet.PutInt("bet", betPrice);

                            seatBetList.AddSFSObject(seatBet);
                        }
                    }
                    break;
                // Double Chance builds only two-digit seats for section 2 and finds each seat
                // object directly by name.
                case GameUtils.GameType.DOUBLE_CHANCE:
                    for (int i = 0; i < 10; i++)
                    {
                        if (row)
                        {
                            if (section == 2)
                            {
                                seatNo = (i + Convert.ToInt32(name) * 10).ToString("D2");
                            }
                        }
                        else
                        {
                            if (section == 2)
                            {
                                seatNo = (i * 10 + Convert.ToInt32(name)).ToString("D2");
                            }
                        }

                        if (UIManager.Instance.seatBetDict.ContainsKey(seatNo))
                        {
                            UISetup uiSetup = null;
                            if (GameObject.Find(seatNo).GetComponent<UISetup>())
                                uiSetup = GameObject.Find(seatNo).GetComponent<UISetup>();

                            int betPrice = Convert.ToInt32(uiSetup.betHistory.LastOrDefault());
                            SFSObject seatBet = new SFSObject();
                            seatBet.PutText("seat", seatNo);
                            seatBet.PutInt("bet", betPrice);

                            seatBetList.AddSFSObject(seatBet);
                        }
                    }
                    break;
            }
            UIManager.Instance.SendUndoGroupBetRequest(seatBetList);
        }
    }

    /// <summary>
    /// Method to handle the pointer enter event
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerEnter(PointerEventData eventData)
    {

        // Same box, panel and offset choice as OnError, keyed on section 3.
        Vector3 localposition = new Vector3(0.5f, 0.5f, 0f);
        GameObject totalInfoUI = UIManager.Instance.totalPlayInfoRUI;
        GameObject box = UIManager.Instance.insuffBalanceBox;

        if (section == 3)
        {
            localposition = new Vector3(-0.5f, 0.5f, 0f);
            totalInfoUI = UIManager.Instance.totalPlayInfoUI;
            box = UIManager.Instance.insuffBalanceBoxR;
        }


        // An open error box takes priority: the total panel is hidden and is not shown again until
        // OnPointerExit closes the box.
        if (box && box.activeSelf)
        {
            totalInfoUI.SetActive(false);
            return;
        }

        int winAmt = GetTotalWinAmt();
        if (totalInfoUI == null)
        {
            return;
        }
        // Sections without an entry in the controller's betPriceMap show nothing and do not become
        // the last-hovered button.
        if (gameController.betPriceMap.ContainsKey(section))
        {
            totalInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = winAmt.ToString();
            totalInfoUI.SetActive(true);
            totalInfoUI.transform.position = transform.position + localposition;
            grpBtnScript = gameObject;
        }

    }
    /// <summary>
    /// Sums the amounts seatBetDict holds for the group's ten seats, with seat numbers built as in
    /// OnPointerClick; seats without an entry add nothing. Example: row, section 2, name "3" with 5
    /// on "30" and 10 on "34" returns 15.
    /// </summary>
    public int GetTotalWinAmt()
    {
        string seatNo = null;
        int totalChipAmt = 0;
        GameUtils.GameType gameType = UIManager.Instance.gameType;
        for (int i = 0; i < 10; i++)
        {
            seatNo = null;
            if (row)
            {
                if (section == 2)
                {
                    seatNo = (i + Convert.ToInt32(name) * 10).ToString("D2");
                }
                else if (section == 3)
                {
                    int offset = ((tab == 0) ? 0 : (tab * 100));
                    seatNo = (offset + (i + Convert.ToInt32(name) * 10)).ToString("D3");
                }
            }
            else
            {
                if (section == 2)
                {
                    seatNo = (i * 10 + Convert.ToInt32(name)).ToString("D2");
                }
                else if (section == 3)
                {
                    int offset = ((tab == 0) ? 0 : (tab * 100));
                    seatNo = (offset + (i * 10 + Convert.ToInt32(name))).ToString("D3");
                }
            }
            GameObject seat = UIManager.Instance.GetSeatBySeatNo(seatNo);
            if (UIManager.Instance.seatBetDict.ContainsKey(seatNo))
            {
                totalChipAmt += UIManager.Instance.seatBetDict[seatNo];
            }
        }
        return totalChipAmt;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Section 3 hides totalPlayInfoUI and every other section hides totalPlayInfoRUI, matching
        // the panel OnPointerEnter showed.
        GameObject totalInfoUI = null;
        if (section == 2)
        {
            totalInfoUI = UIManager.Instance.totalPlayInfoRUI;
        }
        else if (section == 3)
        {
            totalInfoUI = UIManager.Instance.totalPlayInfoUI;
        }
        else
        {
            totalInfoUI = UIManager.Instance.totalPlayInfoRUI;
        }

        if (totalInfoUI == null)
        {

            return;
        }

        totalInfoUI.SetActive(false);

        GameObject box = UIManager.Instance.insuffBalanceBox;

        Vector3 localposition = new Vector3(0.5f, 0.5f, 0f);

        if (section == 3)
        {
            box = UIManager.Instance.insuffBalanceBoxR;
        }
        if (box == null)
        {
            return;
        }
        // Moves the error box back onto the button and hides it, so any open error box closes when
        // the pointer leaves.
        box.transform.position = transform.position;
        box.SetActive(false);
    }
}
