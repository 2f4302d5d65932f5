namespace Game.Components.UI.PlayerProfileUI
{
    /// <summary>
    /// Contains the panel type. Important to temporarily denote what was the previous panel to reset positions.
    /// </summary>
    public enum PanelType
    {
        /// <summary>
        /// The attribute binds each panel to its class; None has no panel class.
        /// </summary>
        [PanelClass(null)]
        None,
        [PanelClass(typeof(StatPanel))]
        Stats
    }
}
