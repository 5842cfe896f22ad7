/*
 * Exposes the most recently awakened panel through a static instance, which stays null before
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace STW2
{
    public class InstructionPanel : MonoBehaviour
    {
        public static InstructionPanel instance { get; set; }
        public Image BG;
        public Text Txt;
        void Awake()
        {
            instance = this;
        }
    }
}
