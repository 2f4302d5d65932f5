/*
 * Campaign lock that is met once the player's profile level reaches a configured minimum.
 */
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// A campaign lock for the player achieving a certain level
    /// </summary>
    public sealed class PlayerLevelRequirement : CampaignLock
    {
        public int RequiredPlayerLevel { get; set; }

        public override bool CheckRequirement()
        {
            // With no profile the null-conditional gives null, and the lifted comparison then
            // yields false, so the lock stays unmet.
            return PlayerProfile.Instance?.ProfileFieldsData.GetValue(ProfileFieldType.Level) >= RequiredPlayerLevel;
        }

        public override string GetDescription()
        {
            return GameApplication.Instance.World.GetLocalization().FormatString(Localization.CAMPAIGNS.LOCK_PLAYER_LEVEL, RequiredPlayerLevel);
        }
    }

}
