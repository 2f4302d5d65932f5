/*
 * Parses tuning for shared-completion events. After the base parse, it reads the minimum player
 * level, a shared completion cap, the refresh rules, the refresh cost and a chapter-to-node map of
 * loot switches. Unlike the per-node variant, only the loot flag is kept for each override.
 */
using System.Collections.Generic;
using System.Linq;
using lannelia;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class SharedEventCampaignData : EventCampaignData
    {
        public int MaxSharedCompletions;
        public bool IsDailyRefresh;
        public bool CanPayRefresh;
        public int RefreshCost;
        public Dictionary<int, Dictionary<int, bool>> NodeLootOverrides;
        public SharedEventCampaignData()
        {
            CurEventType = SemEventType.Shared;
        }

        public override void ParseEventData(SocialEvent ev)
        {
            base.ParseEventData(ev);

            JObject jsonObject = JObject.Parse((string)ev.InternalJson["_template"]);

            // These tuning keys are read without fallbacks. int.Parse also needs each numeric
            // value to be the text of an integer.
            var minPlayerLevel = jsonObject["event_tuning"]["_MinPlayerLevel"]["value"];
            var maxSharedCompletion = jsonObject["event_tuning"]["_MaxSharedCompletion"]["value"];
            var isDailyRefresh = jsonObject["event_tuning"]["_IsDailyRefresh"]["value"];
            var canPayRefreh = jsonObject["event_tuning"]["_CanPayRefresh"]["value"];
            var refreshCost = jsonObject["event_tuning"]["_RefreshCost"]["value"];

            // Main event data
            MinPlayerLevel = int.Parse(minPlayerLevel.ToString());
            MaxSharedCompletions = int.Parse(maxSharedCompletion.ToString());
            // These flags follow the same rule as the per-node switches: true only when the first
            // property is named "_True", and true when the value is absent.
            IsDailyRefresh = isDailyRefresh != null ? ((Newtonsoft.Json.Linq.JProperty)isDailyRefresh.First).Name == "_True" : true;
            CanPayRefresh = canPayRefreh != null ? ((Newtonsoft.Json.Linq.JProperty)canPayRefreh.First).Name == "_True" : true;
            RefreshCost = int.Parse(refreshCost.ToString());

            // Now get per node data
            var nodeOverrides = jsonObject["event_tuning"]["_NodeOverrides"]["value"];
            
            // Created before the loop, so an empty override list still leaves an empty, non-null
            // map.
            NodeLootOverrides = new Dictionary<int, Dictionary<int, bool>>();
            if (nodeOverrides != null)
            {
                foreach (var param in nodeOverrides)
                {
                    var chapterNumber = param["_Chapter"]["value"];
                    var nodeNumber = param["_Node"]["value"];
                    var canLoot = param["_CanLoot"]["value"];
                    int chapterKey = int.Parse(chapterNumber.ToString());
                    int nodeKey = int.Parse(nodeNumber.ToString());

                    // Loot defaults to true when an entry has no _CanLoot value.
                    var isCanLoot = canLoot != null ? ((Newtonsoft.Json.Linq.JProperty)canLoot.First).Name == "_True" : true;

                    if (!NodeLootOverrides.ContainsKey(chapterKey))
                    {                        
                        NodeLootOverrides[chapterKey] = new Dictionary<int, bool>();
                    }
                    // A repeated chapter and node pair replaces the earlier flag.
                    NodeLootOverrides[chapterKey][nodeKey] = isCanLoot;
                }
            }
        }
        
        /// <summary>
        /// Checks only NodeLootOverrides, because this class stores no other per-node data.
        /// </summary>
        public override bool HasOverrideForNode(int chapter, int node) => NodeLootOverrides.ContainsKey(chapter) && NodeLootOverrides[chapter].ContainsKey(node);
    }
}
