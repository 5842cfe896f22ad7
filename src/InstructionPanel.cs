/*
 * Publishes the most recently awakened panel through a static instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class InstructionPanel : MonoBehaviour {

	public static InstructionPanel instance { get; set; }

	public Image BG;
	public Text Txt;

	void Awake(){

		instance = this;
	}
}
