// Controller of Game52C, 52 CARDS TIMER: the 52 cards on a table of seats "00".."51" (card n the rank
// n % 13 of the suit n / 13), with a group for each suit and each rank that puts a chip on each of its
// cards; one card is drawn each round. Its round is that of Jeeto Joker (GameJoker); its cards carry
// Button52C.
using UnityEngine;

public class Game52C : GameJoker
{
    #region Seats
    protected override void UpdateChipsOnSeat(string seat, int chip)
    {
        GameObject.Find(seat).GetComponent<Button52C>().valueUpdates(chip);
    }

    protected override void UndoOnSeat(string seat, int chip)
    {
        GameObject.Find(seat).GetComponent<Button52C>().OnUndo(chip);
    }

    protected override System.Collections.Generic.LinkedList<int> StepsOnSeat(string seat)
    {
        return GameObject.Find(seat).GetComponent<Button52C>().betHistory;
    }

    // The highlight frame alone marks the drawn card
    protected override void PlayWinOnSeat(GameObject seat)
    {
    }

    protected override void ClearSeats()
    {
        foreach (Button52C seat in GameManager.clearbtn52c)
        {
            seat.clear();
        }
    }

    protected override void ClearPlayOnSeats()
    {
        foreach (Button52C seat in GameManager.clearbtn52c)
        {
            seat.clearPlay(true);
        }
    }

    // A card's right click takes back its own last step only, so it keeps no group steps
    protected override void AddGroupStep(GroupButtonJJ group, string seat)
    {
    }
    #endregion
}
