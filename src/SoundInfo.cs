/*
 * Declares the Music and Effects sound keys, whose members are numbered by position.
 */
using UnityEngine;

// Enums for Music and Effects
public enum Music
{
    CHIPS = 0,
    BUTTON,
    UNDO,
    COIN_ANIMATION,
    WIN,
    HOUSE_CARD,
    ANDAR,
    BAHAR,
    NO_MORE_BET,
    PLACE_BETS,
    FINAL_CHANCE,
    INFO,
    WHEEL_STOP,
    GRP_BUTTON,
    COUNTDOWN,
    INFO_BTN,
    GAME_BTN,
    BET_PLACED,
    WHEEL_SPIN,
    AFTER_SPIN
}

/// <summary>
/// PLACE_BETS, FINAL_CHANCE, COIN_ANIMATION and NO_MORE_BET share names with Music members but have
/// different integers, e.g. PLACE_BETS is 9 there and 5 here.
/// </summary>
public enum Effects
{
    NO_WIN_R,
    WIN_R,
    WHEEL_R,
    AFTER_SPIN_STW,
    WIN_JJ,
    PLACE_BETS,
    WHEEL1,
    WHEEL2,
    FINAL_CHANCE,
    WIN,
    COIN_ANIMATION,
    NO_MORE_BET,
    GREEN,
    RED,
    BLACK,
    BET_STW,
    BUTTON_STW
}
