using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// A campaign lock for the FPP completion; its requirement is never satisfied
    /// </summary>
    public class FPPCompletionLock : CampaignLock
    {
        /// <summary>
        /// Method called to check if the requirement for the unlock of the campaign is satisfied
        /// </summary>
        public override bool CheckRequirement()
        {
            // Always false, so a campaign with this lock stays locked.
            return false;
        }

        /// <summary>
        /// Gets the localized description of the requirement.
        /// </summary>
        public override string GetDescription()
        {
            return GameApplication.Instance.World.GetLocalization().FormatString(Localization.CAMPAIGNS.LOCK_FPP);
        }
    }
}
