/*
 * Holds display labels for bet types, each pairing a bet kind with its payout odds, such as
 * "Straight up With Odds 35:1".
 */
using UnityEngine;

public class ButtonSplits
{
    /// <summary>
    /// These fields are static but not readonly, so any code can reassign a label at runtime.
    /// </summary>
    public static string TopLine5 = "Topline With Odds 6:1";
    public static string Street3 = "Street With Odds 11:1";
    public static string Split12 = "Split With Odds 2:1";
    public static string Corner4 = "Corner With Odds 8:1";
    public static string Split2 = "Split With Odds 17:1";
    public static string Single1 = "Straight up With Odds 35:1";

    public static string Line6 = "Line With Odds 5:1";
    public static string Split18 = "Split With Odds 1:1";
}
