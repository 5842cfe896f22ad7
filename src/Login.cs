/*
 * Login panel input handling. Enabling the panel focuses the username field. Tab moves selection
 * to the selectable below the current one. Enter calls OnLoginButtonClick on the LoginController
 * attached to "Main Camera". Start caches the EventSystem that Update relies on.
 */
using UnityEngine;
using UnityEngine.UI;
using Aptitude;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class Login : MonoBehaviour
{
	Animator animator;
	public GameObject loader;
	public Button loginButton;
	public Image clsBtnHolderBg;
	public InputField usernameField;
	EventSystem system;

	public Toggle rememberMe;

	void Start ()
	{
		// Cached once; Update reads it on every Tab press.
		system = EventSystem.current;

		animator = loader.GetComponent<Animator> ();

		system.SetSelectedGameObject (loginButton.gameObject, new BaseEventData (system));
	}

	void OnEnable ()
	{
		usernameField.Select();
		usernameField.ActivateInputField();
	}

	public void OnSignUp ()
	{
		UIManager.Instance.signupPanel.SetActive (true);
	}

	public void EnableBtnHolderBg (bool enable)
	{
		clsBtnHolderBg.gameObject.SetActive (enable);
	}

	public void PlayLoaderAnim ()
	{
		animator.gameObject.SetActive (true);
		animator.CrossFade ("loadersmall", 0);
	}

	public void StopLoaderAnim ()
	{
		animator.gameObject.SetActive (false);
	}



	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Tab)) {
			if(system.currentSelectedGameObject != null)
			{
				Selectable next = system.currentSelectedGameObject.GetComponent<Selectable> ().FindSelectableOnDown ();
				if (next != null) {
					UnityEngine.UI.InputField inputfield = next.GetComponent<UnityEngine.UI.InputField> ();
					if (inputfield != null)
						inputfield.OnPointerClick (new PointerEventData (system));  //if it's an input field, also set the text caret

					system.SetSelectedGameObject (next.gameObject, new BaseEventData (system));

				} else {
					Debug.Log ("next nagivation element not found");
					// When nothing lies below, focus wraps back to the username field.
					OnEnable ();
				}
			}
			

		}


		if (Input.GetKeyDown (KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown("enter"))
		{
		// The controller is looked up by object name on each key press.
		LoginController login = GameObject.Find ("Main Camera").GetComponent<LoginController> ();
			login.OnLoginButtonClick ();
		}
	}
}
