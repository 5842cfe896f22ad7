/*
 * Pushes a progress value into a slider every frame and sets the loader's caption text.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenericLoader : MonoBehaviour {    
    public Slider slider;   

    public float progress;

	void Update () {
        slider.value = progress;
	}

    public void SetLoadingTxt(string text)
    {
       // Expects the caption Text on the second child.
       Text txt = transform.GetChild(1).GetComponent<Text>();
       txt.text = text;
    }

    public void SetProgress(float progress)
    {
        this.progress = progress;
    }   
}
