namespace Game
{
    /// <summary>
    /// The base for campaign unlock conditions
    /// </summary>
    public abstract class CampaignLock
    {
        /// <summary>
        /// The method called to check if the requirement for the unlock of the campaign is satisfied
        /// </summary>
        public abstract bool CheckRequirement();

        /// <summary>
        /// Gets the localized description of the requirement.
        /// </summary>
        public abstract string GetDescription();
    }
}
