namespace Game
{
    /// <summary>
    /// Tracking variable for the reason of a refund
    /// </summary>
    public enum TRACKING_REFUND_REASON
    {
        /// <summary>
        /// The codes are not in member order, so read each explicit value rather than the position.
        /// </summary>
        TRACKING_REFUND_REASON_REFUNDED_BY_CC = 275390,
        TRACKING_REFUND_REASON_IAP_CANCELLED = 275389
    }
}
