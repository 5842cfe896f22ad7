/*
 * Half a second after start, sets this object's Text to the name of its parent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class valueTxtUpdate : MonoBehaviour
{
    private Text Number;

    void Start()
    {
        Number = this.GetComponent<Text>();
        StartCoroutine("Txt");
    }
    IEnumerator Txt()
    {
        yield return new WaitForSeconds(0.5f);
        // The next line overwrites this at once, so the parent's name is what remains.
        Number.text = gameObject.name.ToString();
        Number.text = transform.parent.name.ToString();
    }
    // Update is called once per frame
    void Update()
    {
    }
}
