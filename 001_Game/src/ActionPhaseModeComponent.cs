/*
 * Component that carries a campaign's event type. Its nested enum is what the action phase
 * branches on for rewards, achievements and server calls.
 */
using Ixtarex.Engine;

namespace Game
{
    [ComponentAttribute( "Game/ActionPhaseMode", true )]
    public class ActionPhaseModeComponent : Component
    {
        public enum CampaignEventType
        {
            None,
            Event,
            Challenge,
            Pvp,
            Tutorial
        }

        public CampaignEventType EventType { get; set; } = CampaignEventType.None;
    }
}
