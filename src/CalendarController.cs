using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A date picker. Child 0 is the calendar panel: a month heading and a grid of day items made
/// from dayItemPrefab, one week a row, Sunday first. Clicking a day picks it and closes the
/// panel. date is the picked day as the report queries it (milliseconds from 1970-01-01 to that
/// day's midnight, as Report counts today), dateM the same day for printing.
/// </summary>
public class CalendarController : MonoBehaviour
{
    public Text monthTxt;
    public Text target;
    public GameObject dayItemPrefab;
    public Transform dayContainer;

    public string date;
    public string dateM;

    const int itemCount = 42;
    readonly List<GameObject> dayItems = new List<GameObject>();
    DateTime shownMonth;

    void Awake()
    {
        for (int i = 0; i < itemCount; i++)
        {
            GameObject item = Instantiate(dayItemPrefab, dayContainer);
            CalendarDateItem dateItem = item.GetComponent<CalendarDateItem>();
            dateItem._calendarInstance = this;
            item.GetComponent<Button>().onClick.AddListener(dateItem.OnDateItemClick);
            item.SetActive(true);
            dayItems.Add(item);
        }
        Pick(DateTime.Today);
        ShowMonth(DateTime.Today);
        transform.GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the panel on the picked day's month, or closes it when it is open.
    /// </summary>
    public void ShowCalendar()
    {
        GameObject panel = transform.GetChild(0).gameObject;
        if (!panel.activeSelf)
        {
            ShowMonth(PickedDay());
        }
        panel.SetActive(!panel.activeSelf);
    }

    public void MonthPrev()
    {
        ShowMonth(shownMonth.AddMonths(-1));
    }

    public void MonthNext()
    {
        ShowMonth(shownMonth.AddMonths(1));
    }

    /// <summary>
    /// A day item's click with its text; blank items carry no day and are ignored.
    /// </summary>
    public void OnDateItemClick(string day)
    {
        int dayNo;
        if (!int.TryParse(day, out dayNo) || dayNo < 1 || dayNo > DateTime.DaysInMonth(shownMonth.Year, shownMonth.Month))
        {
            return;
        }
        Pick(new DateTime(shownMonth.Year, shownMonth.Month, dayNo));
        transform.GetChild(0).gameObject.SetActive(false);
    }

    void Pick(DateTime day)
    {
        DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        DateTime midnight = new DateTime(day.Year, day.Month, day.Day);
        date = (midnight - epochStart).TotalMilliseconds.ToString("####");
        dateM = midnight.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture);
        target.text = dateM;
    }

    DateTime PickedDay()
    {
        return DateTime.ParseExact(dateM, "dd-MM-yyyy", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Fills the grid with the month of the given day. An item that holds a day is named and
    /// labelled with its number; the others are blank and cannot be clicked.
    /// </summary>
    void ShowMonth(DateTime day)
    {
        shownMonth = new DateTime(day.Year, day.Month, 1);
        monthTxt.text = shownMonth.ToString("MMMM yyyy", CultureInfo.InvariantCulture);
        int offset = (int)shownMonth.DayOfWeek;
        int days = DateTime.DaysInMonth(shownMonth.Year, shownMonth.Month);
        for (int i = 0; i < dayItems.Count; i++)
        {
            int dayNo = i - offset + 1;
            bool inMonth = dayNo >= 1 && dayNo <= days;
            GameObject item = dayItems[i];
            item.name = inMonth ? dayNo.ToString() : "Blank" + i;
            item.GetComponentInChildren<Text>(true).text = inMonth ? dayNo.ToString() : string.Empty;
            item.GetComponent<Button>().interactable = inMonth;
        }
    }
}
