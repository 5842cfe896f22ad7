using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message box with one close button. SetText fills the message and shows the box; the close
/// button hides it and raises onClose, so a panel that opened it can react to the closing.
/// </summary>
public class AlertDialog : MonoBehaviour
{
    public Text text;
    public Button closeButton;

    public Action onClose;

    public void SetText(string message)
    {
        text.text = message;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows or hides the close button. The box keeps this until it is called again.
    /// </summary>
    public void ButtonEnable(bool enable)
    {
        closeButton.gameObject.SetActive(enable);
    }

    /// <summary>
    /// The close button's click. The box is hidden first, so a listener may show it again.
    /// </summary>
    public void OnClose()
    {
        gameObject.SetActive(false);
        if (onClose != null)
        {
            onClose();
        }
    }
}
