/*
 * Fills and shows the win dialog. A multiplier above 1 uses the power-spin panel with the base and
 * total win plus a multiplier sprite, and anything else uses the plain panel. Amounts are parsed
 * as integers and shown in fixed-point format.
 */
using UnityEngine;
using UnityEngine.UI;

namespace STW2
{
    public class WindialogSTW : MonoBehaviour
    {
        [Header("Normal")]
        public Text winTxt;
        public GameObject winDialog1;

        [Space]
        [Header("PowerSPin")]
        public Text winAmout;
        public Text totalWinAmout;
        public GameObject winDialog2;
        public Image powerSpinImage;
        public Sprite[] powerSpinImages;

        public void SetWinData(string winChips, int powerSpin)
        {
            // A multiplier of 0 or 1 takes the plain panel.
            if (powerSpin>1)
            {
                winDialog1.SetActive(false);
                winDialog2.SetActive(true);
                // Integer division truncates before formatting: "1000" with multiplier 3 shows 333
                // with fixed decimals.
                winAmout.text = (int.Parse(winChips) / powerSpin).ToString("F");
                totalWinAmout.text = int.Parse(winChips).ToString("F");
                // Multiplier 2 uses sprite index 1.
                powerSpinImage.sprite = powerSpinImages[powerSpin==0?0:powerSpin-1];
            }
            else
            {

                winDialog1.SetActive(true);
                winDialog2.SetActive(false);
                winTxt.text = int.Parse(winChips).ToString("F");
            }
        }


        public void DisableDia()
        {
            this.gameObject.SetActive(false);
            Resize();
        }
        public void EnableDialog(bool enable)
        {
            this.gameObject.SetActive(enable);
        }
        public void Resize()
        {
            this.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);

        }
       
    }
}
