/*
 * Startup loader. It shows a background, fetches a JSON version record from the game server and
 * compares its D field with Application.version. A mismatch opens the update dialog and stops. A
 * match loads the "wheel" scene asynchronously, while Update mirrors load progress onto the
 * slider.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class Loader : MonoBehaviour {
	AsyncOperation async = null;

	public Slider slider;
	public GameObject initialLoaderBg;

	[Space(10)]
	public UpdateDialog updatePanel;
	public AlertDialog dialog;

	void Awake(){
		updatePanel.gameObject.SetActive (false);
		dialog.gameObject.SetActive (false);
	}
	void Start()
	{
		initialLoaderBg.SetActive (true);
		StartCoroutine(LoadALevel("wheel"));
	}

	/// <summary>
	/// Returns the response text, or the literal "not loaded" when the request has not finished.
	/// </summary>
	string jsonData(WWW url){
		//Let us know if the data is ready yet.
		if (url.isDone){
			//If get data, send to JSON
			return url.text;
		} else {
			return "not loaded";
		}
	}

	IEnumerator LoadALevel(string levelName)
	{
		string data = string.Empty;
		string versionUrl = "http://" + Aptitude.SFSConnect.defaultHost + ":9097/wheelgame/gameHistoryREST/getversion";
		WWW www = new WWW(versionUrl);
		while(!www.isDone)
		{
			yield return null;
		}
		//Start loading...
		if(www.isDone){
			data = jsonData(www);
		}else{
			Debug.Log("Error Connecting to server");
			dialog.gameObject.SetActive(true);
			dialog.SetText("Error Connecting to server");
		}

		//If there is an error, let us know.
		if(www.error != null){
			dialog.gameObject.SetActive(true);
			dialog.SetText("Error Connecting to server");
			yield break;
		}
		// JsonMapper fills VersionObject by matching the property names P, D and M.
		VersionObject obj = JsonMapper.ToObject<VersionObject>(data);
		if(obj.D != Application.version)
		{
			updatePanel.gameObject.SetActive(true);
			updatePanel.Upgrade();
			yield break;
		}
		yield return new WaitForSeconds(0.1f);
		initialLoaderBg.SetActive(false);
		async = SceneManager.LoadSceneAsync(levelName);
		yield return async;

	}

	void Update()
	{
		if(async != null)
		{
			// Unity reports progress up to 0.9 before scene activation, so dividing by 0.9 maps
			// that range to a full slider; for example, 0.45 becomes 0.5.
			float progress = Mathf.Clamp(async.progress / 0.9f, 0, 1);
			slider.value = progress;
		}
	}
}

public class VersionObject
{
	public string P { get; set; }
	public string D { get; set; }
	public string M { get; set; }
}
