/*
 * Gives five battle tracking events explicit numeric ids, so listing order never changes them.
 */
namespace Game
{
    public enum BattleTrackingEventId
    {
        //Battle
        TRACKING_EVENTS_CAMPAIGN_PLAYED = 339392,
        TRACKING_EVENTS_BATTLE_SIMMED = 339411,
        TRACKING_EVENTS_PVP_PLAYED = 339393,
        TRACKING_EVENTS_RAID_PLAYED = 339394,
        TRACKING_EVENTS_TLE_PLAYED = 339395,
    }
}
