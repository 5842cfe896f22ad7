/*
 * Renames each child in order with a running number that starts at StartNumber, and for prefixed
 * names writes that name into the child's Text label in black, centred, size 18.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumberUpdate : MonoBehaviour
{
    public int StartNumber;
    public string attachNumber;
    public string attachNumber2;

    // Use this for initialization
    void Start()
    {
        NameChildren();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Numbers up to 9 use the attachNumber prefix. Later numbers use attachNumber2 when it is not
    /// null; otherwise the child gets the bare number and its label is left unchanged. With
    /// StartNumber 8, attachNumber "0", attachNumber2 "" and three children, the names are "08",
    /// "09" and "10". Each prefixed child needs a Text on itself or a descendant. StartNumber keeps
    /// its advanced value afterwards.
    /// </summary>
    void NameChildren()
    {
        int childsCount = transform.childCount;
        for (int i = 0; i < childsCount; i++)
        {
            if (StartNumber <= 9)
            {
                transform.GetChild(i).name = attachNumber + StartNumber.ToString();
                transform.GetChild(i).GetComponentInChildren<Text>().text = transform.GetChild(i).name;
                transform.GetChild(i).GetComponentInChildren<Text>().alignment = TextAnchor.MiddleCenter;
                transform.GetChild(i).GetComponentInChildren<Text>().fontSize = 18;
                transform.GetChild(i).GetComponentInChildren<Text>().color = Color.black;
            }
            else  if(attachNumber2 != null)
            {
                transform.GetChild(i).name = attachNumber2 + StartNumber.ToString();
                transform.GetChild(i).GetComponentInChildren<Text>().text = transform.GetChild(i).name;
                transform.GetChild(i).GetComponentInChildren<Text>().alignment = TextAnchor.MiddleCenter;
                transform.GetChild(i).GetComponentInChildren<Text>().fontSize = 18;
                transform.GetChild(i).GetComponentInChildren<Text>().color = Color.black;
            }
            else
            {
                transform.GetChild(i).name = StartNumber.ToString();
            }

            StartNumber++;
        }
    }
}
