/*
 * Switches between ten panels of three-digit seats, where panel n holds seats n00 to n99, and
 * keeps their tab headers in step. Switch and panSwitcher, the latter also playing the button
 * sound, show only the chosen panel and mark its header selected. The other headers are marked as
 * bet when IsBetExists finds a positive amount in UIManager.seatBetDict, and the chosen index is
 * stored in UIManager.tripleBetTabIndex. ChangeTabSprite sets a header's sprite, height and Tab
 * flags for one state. Both arrays need at least ten entries.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class tripleNumberPanelSwitch : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject[] tripleNumberPan;
    public Button[] tripleBetTabHeader;
    public Sprite enableSprite;
    public Sprite disableSprite;
    public Sprite betSprite;
    public Sprite highlightedSprite;

    /// <summary>
    /// HIGHLIGHTED has no case in ChangeTabSprite, so passing it there changes nothing.
    /// </summary>
    public enum TabState
    {
        HIGHLIGHTED,
        SELECTED,
        UNSELECTED,
        BET
    }



    public void Switch(int panNo)
    {
        // Every panel is deactivated first and only panNo is reactivated, so a panNo outside 0 to
        // 9 leaves no panel visible.
        for (int i = 0; i < 10; i++)
        {
            tripleNumberPan[i].SetActive(false);
            if (i == panNo)
            {
                ChangeTabSprite(i, TabState.SELECTED);
                tripleNumberPan[panNo].SetActive(true);
            }
            else
            {
                if (IsBetExists(i))
                {
                    ChangeTabSprite(i, TabState.BET);
                }
                else
                {
                    ChangeTabSprite(i, TabState.UNSELECTED);
                }
            }
        }

        UIManager.Instance.tripleBetTabIndex = panNo;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {

    }


    public void OnPointerExit(PointerEventData eventData)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("click");
    }


    public void panSwitcher(int panNo)
    {
        AudioManager.Instance.PlayMusic(Music.BUTTON);

        for (int i = 0; i < 10; i++)
        {

            tripleNumberPan[i].SetActive(false);
            if (i == panNo)
            {
                ChangeTabSprite(i, TabState.SELECTED);
                tripleNumberPan[panNo].SetActive(true);
            }
            else
            {
                if (IsBetExists(i))
                {
                    ChangeTabSprite(i, TabState.BET);
                }
                else
                {
                    ChangeTabSprite(i, TabState.UNSELECTED);
                }
            }
        }

        UIManager.Instance.tripleBetTabIndex = panNo;
    }

    public GameObject GetTabById(int panelIndex)
    {
        // Returns panel panelIndex for 0 to 9 and null for any other index.
        for (int i = 0; i < 10; i++)
        {

            if (i == panelIndex)
            {
                return tripleNumberPan[i];
            }
        }
        return null;
    }

    public bool IsBetExists(int panelIndex)
    {
        // Panel 3 checks seats "300" to "399" and stops at the first positive amount; entries of
        // zero count as no bet.
        int offset = panelIndex * 100;
        int end = offset + 100;

        bool exists = false;
        for (int i = offset; i < end; i++)
        {
            string seatNo = i.ToString("D3");
            if (UIManager.Instance.seatBetDict.ContainsKey(seatNo))
            {
                int betAmt = UIManager.Instance.seatBetDict[seatNo];
                if (betAmt > 0)
                {
                    exists = true;
                    break;
                }
            }
        }

        return exists;
    }

    public void ChangeTabSprite(int tabIndex, TabState tabState)
    {
        RectTransform rectTransform = tripleBetTabHeader[tabIndex].GetComponent<RectTransform>();
        Image image = tripleBetTabHeader[tabIndex].GetComponent<Image>();
        Tab tabComponent = tripleBetTabHeader[tabIndex].GetComponent<Tab>();

        switch (tabState)
        {
            case TabState.BET:
                image.sprite = betSprite;
                // Bet and selected headers sit at local y 1 and unselected ones at y 2, keeping
                // their x position.
                rectTransform.localPosition = new Vector2(rectTransform.localPosition.x, 1);
                tabComponent.isSelected = false;
                tabComponent.isBet = true;
                break;
            case TabState.SELECTED:
                image.sprite = enableSprite;
                tabComponent.isSelected = true;
                tabComponent.isBet = false;
                rectTransform.localPosition = new Vector2(rectTransform.localPosition.x, 1);
                break;
            case TabState.UNSELECTED:
                image.sprite = disableSprite;
                rectTransform.localPosition = new Vector2(rectTransform.localPosition.x, 2);
                tabComponent.isSelected = false;
                tabComponent.isBet = false;
                break;
        }
    }

    public void Reset()
    {
        for (int i = 0; i < 10; i++)
        {
            // Restores sprites from the stored tab index alone, marking every other tab unselected
            // even if it holds bets.
            if (UIManager.Instance.tripleBetTabIndex == i)
            {
                ChangeTabSprite(i, TabState.SELECTED);
            }
            else
            {
                ChangeTabSprite(i, TabState.UNSELECTED);
            }
        }
    }

    public void ResetTabs()
    {
        // Only sets each Tab's tabState field, with tab 0 selected; sprites, positions and panels
        // are left unchanged.
        for (int i = 0; i < 10; i++)
        {
            if (i == 0)
            {
                tripleBetTabHeader[i].GetComponent<Tab>().tabState = TabState.SELECTED;
            }
            else
            {
                tripleBetTabHeader[i].GetComponent<Tab>().tabState = TabState.UNSELECTED;
            }
        }
    }
}
