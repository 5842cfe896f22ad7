using UnityEngine;
using UnityEngine.UI;
public class CalendarDateItem : MonoBehaviour
{
    public CalendarController _calendarInstance;


    public void OnDateItemClick()
    {

#if UNITY_EDITOR
        Debug.Log(gameObject.GetComponentInChildren<Text>().text);
#endif
        _calendarInstance.OnDateItemClick(gameObject.GetComponentInChildren<Text>().text);
    }
}
