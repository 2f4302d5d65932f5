/*
 * Holds data for energy-based events: a chapter-to-node map of EventNodeParams, plus an energy cap
 * and a refresh rate. The constructor marks the type as Energy. EventNodeParams is a plain holder
 * for one node's play limit, refresh rules, replay permission and loot permission.
 */
using System.Collections.Generic;

namespace Game
{
    public class EnergyEventCampaignData : EventCampaignData
    {
        public Dictionary<int, Dictionary<int, EventNodeParams>> NodeOverrides;
        public int EventEnergyCap;
        public int EnergyRefreshRateMin;
        public EnergyEventCampaignData()
        {
            CurEventType = SemEventType.Energy;
        }
        /// <summary>
        /// Looks up the chapter first, then the node. NodeOverrides is never assigned in this
        /// class, so it must be filled before this is called.
        /// </summary>
        public override bool HasOverrideForNode(int chapter, int node) => NodeOverrides.ContainsKey(chapter) && NodeOverrides[chapter].ContainsKey(node);
    }
    /// <summary>
    /// Utility class used by the parsing of per node events.
    /// Contains node specific parameters.
    /// </summary>
    public class EventNodeParams
    {
        public int MaxPlaysAmount;
        public bool IsDailyRefresh;
        public bool CanPayRefresh;
        public int RefreshAmount;
        public bool CanLifetimeReplay;
        public bool CanLoot;

        public EventNodeParams() { }
        public EventNodeParams(int maxPlays, bool dailyRefresh, bool canPayRefresh, int refreshAmount, bool canLifetimeReplay, bool canLoot)
        {
            MaxPlaysAmount = maxPlays;
            IsDailyRefresh = dailyRefresh;
            CanPayRefresh = canPayRefresh;
            RefreshAmount = refreshAmount;
            CanLifetimeReplay = canLifetimeReplay;
            CanLoot = canLoot;
        }
    }
}
