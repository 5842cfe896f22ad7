using System;

/// <summary>
/// One seat entry of a payslip: the seat, the chips placed on it and the prize won.
/// </summary>
[Serializable]
public class PayslipSlot
{
    /// <summary>
    /// Seat number text as shown on the board, two digits in the two-digit section and three in the
    /// three-digit panels.
    /// </summary>
    public string seat;
    public int chip;
    public int winPrize;

    public PayslipSlot(string seat, int chip, int winPrize)
    {
        this.winPrize = winPrize;
        this.chip = chip;
        this.seat = seat;
    }
}
