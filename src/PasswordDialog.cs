/*
 * Collects the current, new and confirmation passwords, checks them locally and sends a
 * password_change extension request through SFSConnect. OnEnable clears the fields and focuses one
 * of them each time the dialog opens. Update adds Tab navigation and Enter submission.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Sfs2X.Entities.Data;

public class PasswordDialog : MonoBehaviour {
	public InputField newPassword;
	public InputField curPassword;
	public InputField confirmPassword;
	public GameObject ChangeButton;

	private EventSystem system;

	// Use this for initialization
	void Start () {
		// Start runs after the first OnEnable, so on first display the Change button ends up
		// selected rather than the current-password field.
		system = EventSystem.current;
		system.SetSelectedGameObject(ChangeButton, new BaseEventData (system));
	}

	public void OnCancel()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Stops with the empty-field alert if any field is empty or holds only whitespace. Otherwise
	/// the new and confirmation passwords must match exactly, case included. Only the new and
	/// current passwords are sent, along with the command name repeated inside the payload. The
	/// dialog stays open.
	/// </summary>
	public void OnChange()
	{
		string newPass = newPassword.text;
		string curPass = curPassword.text;
		string confirmPass = confirmPassword.text;

		if (newPass == string.Empty || newPass.Trim().Length == 0|| curPass == string.Empty || curPass.Trim().Length == 0
			|| confirmPass == string.Empty || confirmPass.Trim().Length == 0) {
			UIManager.Instance.ShowAlertDialog (Constants.PASSWORD_CHANGED_EMPTY);
			return;
		}
		if (!newPass.Equals(confirmPass)) {
			UIManager.Instance.ShowAlertDialog (Constants.PASSWORD_CHANGED_CONF_INVALID);
			return;
		}
		SFSObject sfso = new SFSObject ();
		sfso.PutText ("new_password", newPass);
		sfso.PutText ("cur_password", curPass);
		sfso.PutUtfString ("cmd", "password_change");
		Aptitude.SFSConnect.Instance.SendExtensionRequest ("password_change", sfso);
	}

	void OnEnable()
	{
		newPassword.text = string.Empty;
		curPassword.text = string.Empty;
		confirmPassword.text = string.Empty;

		curPassword.Select();
		curPassword.ActivateInputField();
	}

	void Update () {
		// Tab moves to the selectable below the current one and wraps to the current-password
		// field at the bottom. Input fields get a synthetic click so they take the caret. Every
		// Enter press submits again.
		if (Input.GetKeyDown (KeyCode.Tab) && system.currentSelectedGameObject) {
			Selectable next = system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();

			if (next == null) {
				next = curPassword.GetComponent<Selectable>();
			}

			if (next != null) {
				InputField inputfield = next.GetComponent<InputField>();
				if (inputfield != null) {
					inputfield.OnPointerClick(new PointerEventData(system));
				} 
				system.SetSelectedGameObject(next.gameObject, new BaseEventData(system));
			}
		}
		if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown ("enter")) {
			OnChange ();
		}
	}
}
