namespace ABC1
{
    public class Constants_AB
    {
        /// <summary>
        /// GroupButtonAB.OnError shows these texts when a group bet fails with
        /// NotEnoughCoinsException or MaxLimitReachedException.
        /// </summary>
        public static string NOT_ENOUGH_POINTS = "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT";
        public static string MAX_LIMIT_REACHED = "Maximum bet limit reached";
    }
}
