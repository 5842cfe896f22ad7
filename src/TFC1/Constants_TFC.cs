/*
 * Holds the fixed status and result messages for the game's screens as public static strings. Code
 * elsewhere reads them by name; the group bet button uses the points and limit messages when a bet
 * request fails.
 */
namespace TFC1
{
    public class Constants_TFC
    {
        public static string PLACE_YOUR_CHIPS = "Place your chips";
        public static string NO_MORE_PLAY = "No More Play";

        public static string NOT_ENOUGH_POINTS = "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT";
        public static string MAX_LIMIT_REACHED = "Maximum bet limit reached";

        /// <summary>
        /// These two are internal, so only code in the same assembly can read them.
        /// </summary>
        internal static string BET_ACCEPTED = "Your bet have been accepted";
        internal static string BET_NOT_ACCEPTED = "Your bet have not been accepted";

        public static string YOU_WIN = "YOU WIN";
        /// <summary>
        /// The text ends in a colon and a space, so a value appended to it reads as its label.
        /// </summary>
        public static string TICKET_SAVED = "YOUR BET HAS BEEN ACCEPTED WITH ID: ";
        public static string TICKET_SAVED_FAILED = "FAILED TO SAVE BET";
        public static string TICKET_CANCEL_FAILED = "TICKET CANCEL FAILED";
        public static string INVALID_CLAIM = "INVALID CLAIM";
        public static string TICKET_REPRINT_FAIL = "TICKET REPRINT FAILED";
        public static string TICKET_PRINT_FAIL = "TICKET PRINT FAILED";
        public static string TICKET_CANCELED = "TICKET CANCELED";
        public static string TICKET_CLAIMED = "TICKET CLAIM SUCCESSFULL";
        public static string AUTO_CLAIM_SUCCESS = "AUTO CLAIM SUCCESSFULL";
        public static string ALL_TICKETS_CLAIMED = "ALL TICKETS CLAIMED";
        public static string LAST_CHANCE = "LAST CHANCE";
    }
}
