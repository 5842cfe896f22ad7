/*
 * Collects user-facing message text for points, password changes, sign-up, betting rounds, win and
 * loss results, and ticket operations. Other code reads these static fields by name. None of them
 * is const or readonly, so an assignment anywhere changes the text every later reader sees.
 */
using System;

public class Constants
    
{
    /// <summary>
    /// String and string name the same System.String type; the using System directive lets the
    /// capitalised form resolve.
    /// </summary>
    public static String NOT_ENOUGH_POINTS = "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT";
    public static String PASSWORD_CHANGED_MSG = "Your password has been changed SUCCESSFULLY!";
    public static String PASSWORD_CHANGED_INVALID = "Please check your current password!";
    public static String PASSWORD_CHANGED_CONF_INVALID = "Confirm password is not same as current password!";
    public static String PASSWORD_CHANGED_EMPTY = "Password can't be empty!";
    public static String PLACE_YOUR_CHIPS = "Place your chips";
    public static String PLACE_YOUR_PLAYS = "Place Your Plays";
    public static String NO_MORE_PLAY = "No More Play";
    public static String NO_MORE_PLAYS = "No More Plays";
    public static String LAST_CHANCE = "Last Chance";
    public static String SIGNUP_EMPTY_USERNAME = "Please Enter Username";
    public static String SIGNUP_INVALID_DOB = "Enter valid Date of Birth";
    public static String SIGNUP_EMPTY_EMAIL = "Email should not be empty";
    public static String SIGNUP_INVALID_EMAIL = "Enter valid Email";
    public static String SIGNUP_LOGGING_IN = "Logging In.....";
    public static String YOU_WIN = "YOU WIN";
    public static String MAX_LIMIT_REACHED = "Maximum bet limit reached";
    public static String TRY_AGAIN = "TRY AGAIN";
    /// <summary>
    /// Declared internal, like BET_ACCEPTED and BET_NOT_ACCEPTED, so only code in the same assembly
    /// can read it.
    /// </summary>
    internal static string GOOD_LUCK_NEXT = "Good luck next time";
    /// <summary>
    /// Ends with a colon and a space so that a ticket ID can be appended directly to form the full
    /// message.
    /// </summary>
    public static String TICKET_SAVED = "YOUR BET HAS BEEN ACCEPTED WITH ID: ";

    public static String TICKET_SAVED_FAILED = "FAILED TO SAVE BET";

    public static String TICKET_CANCEL_FAILED = "TICKET CANCEL FAILED";
    public static String INVALID_CLAIM = "INVALID CLAIM";
    public static String TICKET_REPRINT_FAIL = "TICKET REPRINT FAILED";
    public static String TICKET_PRINT_FAIL = "TICKET PRINT FAILED";
    public static String TICKET_CANCELED = "TICKET CANCELED";
    public static String TICKET_CLAIMED = "TICKET CLAIM SUCCESSFULL";
    public static String AUTO_CLAIM_SUCCESS = "AUTO CLAIM SUCCESSFULL";
    public static string ALL_TICKETS_CLAIMED = "ALL TICKETS CLAIMED";

    internal static string BET_ACCEPTED = "Your bet have been accepted";
    internal static string BET_NOT_ACCEPTED = "Your bet have not been accepted";
}
