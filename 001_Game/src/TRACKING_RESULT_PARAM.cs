namespace Game
{
    /// <summary>
    /// Tracking variable to show additional interaction of the player
    /// </summary>
    public enum TRACKING_RESULT_PARAM
    {
        /// <summary>
        /// Members are not listed in numeric order, so the explicit value is what is reported, not
        /// the position.
        /// </summary>
        TRACKING_RESULT_PARAM_BACK_TO_MAIN_MENU_YES = 111516,
        TRACKING_RESULT_PARAM_RESTART_CHECKPOINT = 111519,
        TRACKING_RESULT_PARAM_RESTART_LEVEL = 111520,
        TRACKING_RESULT_PARAM_CONNECTION_LOST = 111517,
        TRACKING_RESULT_PARAM_OS_INTERRUPT = 111518
    }
}
