using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The sign-up panel that the login form opens. Init empties it and hides it; OnSubmit checks the
/// fields in order and shows the first problem, or the logging-in message when all are valid.
/// </summary>
public class Signup : MonoBehaviour
{
    public InputField usernameField;
    public InputField dobField;
    public InputField emailField;
    public Text msgTxt;

    // Dates of birth are typed day first.
    static readonly string[] dobFormats = { "dd/MM/yyyy", "d/M/yyyy", "dd-MM-yyyy", "d-M-yyyy" };
    static readonly Regex emailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

    public void Init()
    {
        usernameField.text = string.Empty;
        dobField.text = string.Empty;
        emailField.text = string.Empty;
        msgTxt.text = string.Empty;
        gameObject.SetActive(false);
    }

    public void OnSubmit()
    {
        msgTxt.text = Check();
    }

    public void OnClose()
    {
        Init();
    }

    /// <summary>
    /// The message for the first field that fails, or the logging-in message.
    /// </summary>
    string Check()
    {
        if (usernameField.text.Trim().Length == 0)
        {
            return Constants.SIGNUP_EMPTY_USERNAME;
        }
        DateTime dob;
        if (!DateTime.TryParseExact(dobField.text.Trim(), dobFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out dob)
            || dob > DateTime.Today || dob.Year < 1900)
        {
            return Constants.SIGNUP_INVALID_DOB;
        }
        string email = emailField.text.Trim();
        if (email.Length == 0)
        {
            return Constants.SIGNUP_EMPTY_EMAIL;
        }
        if (!emailPattern.IsMatch(email))
        {
            return Constants.SIGNUP_INVALID_EMAIL;
        }
        return Constants.SIGNUP_LOGGING_IN;
    }
}
