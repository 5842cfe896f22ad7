/*
 * Drives the chip shown on a bet cell. Child 1 is a value popup, and at Start its first child's
 * Text becomes chipHighLightTxt. EnableChipHighlightValue shows the popup and hides it three
 * seconds later. MoveToParent waits a second, tweens the chip to its parent's origin over 2.5
 * seconds, then destroys it. Undo finds the owning button by seatNo and forwards to BetButton or
 * ButtonConnecter according to seat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using LitJson;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class BetChip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler

{
    [HideInInspector]
    public Button undo;
    public bool seat;
    public string seatNo;

    public Text chipHighLightTxt;

    // Start is called before the first frame update
    void Start()
    {
        transform.GetChild(1).gameObject.SetActive(false);
        chipHighLightTxt = transform.GetChild(1).GetChild(0).GetComponent<Text>();
    }

    void Undo()
    {

        // The lookup is by object name, which for a BetButton is its seat.
        GameObject btn = GameObject.Find(seatNo);
        if (seat)
        {
            btn.GetComponent<BetButton>().Undo();
        }
        else
        {
            btn.GetComponent<ButtonConnecter>().Undo();
        }
    }

    public void EnableChipHighlightValue()
    {
        transform.GetChild(1).gameObject.SetActive(true);
        // Invoke calls DisableCH by name, so renaming that method stops the popup from hiding.
        Invoke("DisableCH", 3f);
    }

    void DisableCH()
    {
        transform.GetChild(1).gameObject.SetActive(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void ShowUndo()
    {
    }
    void HideUndo()
    {
        undo.gameObject.SetActive(false);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
    }
    public IEnumerator MoveToParent()
    {
        yield return new WaitForSeconds(1f);

        LeanTween.moveLocal(gameObject, new Vector3(0, 0, 0), 2.5f).setOnComplete(() =>
        {
            Debug.Log("Created");
            Destroy(gameObject);
        });
    }
}
