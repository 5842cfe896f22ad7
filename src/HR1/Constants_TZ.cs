/*
 * Holds the text messages shown for betting, ticket and claim results. The fields are static but
 * not readonly, so any code can replace a message at runtime.
 */
using UnityEngine;

namespace HR1
{
    public class Constants_TZ
    {
        public static string PLACE_YOUR_CHIPS = "Place your chips";
        public static string NO_MORE_PLAY = "No More Play";
        public static string NOT_ENOUGH_POINTS = "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT";
        public static string MAX_LIMIT_REACHED = "Maximum bet limit reached";
        internal static string BET_ACCEPTED
         = "Your bet have been accepted";
        internal static string BET_NOT_ACCEPTED
         = "Your bet have not been accepted";

        public static string YOU_WIN = "YOU WIN";


        public static string NOT_ENOUGH_POINTS_CONTACT = "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR";
        /// <summary>
        /// Ends with a space so a ticket ID can be appended directly after it.
        /// </summary>
        public static string TICKET_SAVED="YOUR BET PLACED WITH ID: ";
        public static string TICKET_SAVED_FAILED="BET SAVE FAILED";

        public static string TICKET_CANCEL_FAILED="CANCEL FAILED";
        public static string INVALID_CLAIM="CLAIM FAILED";
        public static string TICKET_REPRINT_FAIL="REPRINT FAILED";
        public static string TICKET_PRINT_FAIL="PRINT FAILED";
        public static string TICKET_CANCELED="CANCELLED TICKET";
        public static string TICKET_CLAIMED="CLAIM SUCCESSFULL";
        public static string AUTO_CLAIM_SUCCESS="AUTO CLAIM SUCCESSFULL";
        public static string ALL_TICKETS_CLAIMED="ALL TICKETS CLAIMED";
        public static string LAST_CHANCE="LAST CHANCE";
    }
}
