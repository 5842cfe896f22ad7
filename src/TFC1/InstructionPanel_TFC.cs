using UnityEngine;
using UnityEngine.UI;

namespace TFC1
{
    /// <summary>
    /// The status line of the game. GameTFC writes its messages into msgTxt.
    /// </summary>
    public class InstructionPanel_TFC : MonoBehaviour
    {
        public Text msgTxt;
    }
}
