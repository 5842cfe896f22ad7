/*
 * Holds the alert box, chip values and shared static button lists, and routes close and exit
 * requests. A close request ends the open game through the header, or falls through to Exit when
 * no game is open. Exit always sends a logout request, and also tears down and quits the
 * application when the login screen is showing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    public GameObject AlertBox;
    public Text AlertMsg;
    public Sprite newSprite;
    /// <summary>
    /// Chip values in ascending order, from 2 to 100.
    /// </summary>
    public int[] chips = { 2, 5, 10, 20, 30, 40, 50, 100 };

	void Start()
	{
        AlertBox.SetActive(false);
	}

	public void Rebet()
	{
        
    }

    /// <summary>
    /// Static lists are shared by every GameManager and persist across scenes, so entries stay
    /// until something removes them.
    /// </summary>
    public static List<UISetup> clearbtn = new List<UISetup>();
    public static List<STW2.ButtonSTW> clearbtnSTW = new List<STW2.ButtonSTW>();
    public static List<Button52C> clearbtn52c = new List<Button52C>();
    public static List<ButtonJJ> clearbtnJJ = new List<ButtonJJ>();
    public static List<GroupButtonJJ> clearbtnCJJ = new List<GroupButtonJJ>();
    public static List<BetButton> clearBtnR = new List<BetButton>();
    public static List<ButtonConnecter> clearBtnCR = new List<ButtonConnecter>();

    public void closeGameRequest()
    {
        // NO_GAME is set by Header.SwitchToLobby, so this branch depends on that reset having run.
        if (UIManager.Instance.gameType != GameUtils.GameType.NO_GAME)
        {
            UIManager.Instance.header.CloseTripleChance();
        }
        else
        {
            Exit();
        }
    }

    public void closeGO(GameObject other)
    {
        other.SetActive(false);
    }

    public void Exit()
	{		
        AlertBox.SetActive(false);

        // An active login screen means the user is outside any session; only then does the
        // application shut down. Otherwise only the logout is sent.
        if (UIManager.Instance.login.activeSelf)
        {
            Aptitude.SFSConnect.Instance.SendLogoutRequest();
            UIManager.Instance.ClearGame();
            // Requires a scene object named exactly "Main Camera" that carries a GameController,
            // or this line throws.
            GameObject.Find("Main Camera").GetComponent<Aptitude.GameController>().RemoveListener();
            Aptitude.SFSConnect.Instance.OnApplicationQuit();
            Application.Quit();
        }
        else
        {
            Aptitude.SFSConnect.Instance.SendLogoutRequest();            
        } 
    }   
}
