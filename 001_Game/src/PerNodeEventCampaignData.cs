/*
 * Parses per-node event tuning from the social event's template JSON, after the base parsing has
 * run. It builds a chapter-to-node map of EventNodeParams. Each override entry supplies a chapter,
 * a node, a maximum completion count, a refresh cost and four switches. The first property name of
 * each switch decides its flag. HasOverrideForNode then reports whether a given chapter and node
 * have an entry.
 */
using System.Collections.Generic;
using System.Linq;
using lannelia;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class PerNodeEventCampaignData : EventCampaignData
    {
        public Dictionary<int, Dictionary<int, EventNodeParams>> NodeOverrides;

        public PerNodeEventCampaignData()
        {
            CurEventType = SemEventType.PerNode;
        }

        public override void ParseEventData(SocialEvent ev)
        {
            // The base call fills the template name, event name, id, start and end times and the
            // notification flag. The template JSON is then parsed again here to read the override
            // list.
            base.ParseEventData(ev);

            JObject jsonObject = JObject.Parse((string)ev.InternalJson["_template"]);

            // Now get per node data
            var nodeOverrides = jsonObject["event_tuning"]["_NodeOverrides"]["value"];

            NodeOverrides = new Dictionary<int, Dictionary<int, EventNodeParams>>();
            // The map is created even when there are no overrides, so HasOverrideForNode can run
            // after parsing without a null check.
            if (nodeOverrides != null)
            {
                foreach (var param in nodeOverrides)
                {
                    var chapterNumber = param["_Chapter"]["value"];
                    var nodeNumber = param["_Node"]["value"];
                    var maxPlays = param["_MaxCompletion"]["value"];
                    var refreshCost = param["_RefreshCost"]["value"];
                    var isDailyRefresh = param["_IsDailyRefresh"]["value"];
                    var payToRefresh = param["_CanPayRefresh"]["value"];
                    var canReplay = param["_CanReplay"]["value"];
                    var canLoot = param["_CanLoot"]["value"];

                    int chapterKey = int.Parse(chapterNumber.ToString());
                    int nodeKey = int.Parse(nodeNumber.ToString());
                    int maxPlaysKey = int.Parse(maxPlays.ToString());
                    int refreshCostKey = int.Parse(refreshCost.ToString());

                    // A switch is true only when its first property is named "_True". When the
                    // value is absent, the switch defaults to true.
                    var isRefreshDaily = isDailyRefresh != null ? ((Newtonsoft.Json.Linq.JProperty)isDailyRefresh.First).Name == "_True" : true;
                    var canPayRefresh = payToRefresh != null ? ((Newtonsoft.Json.Linq.JProperty)payToRefresh.First).Name == "_True" : true;
                    var isCanReplay = canReplay != null ? ((Newtonsoft.Json.Linq.JProperty)canReplay.First).Name == "_True" : true;
                    // Each entry overwrites Replayable in turn, so the last override in the list
                    // decides it.
                    Replayable = isCanReplay;
                    var isCanLoot = canLoot != null ? ((Newtonsoft.Json.Linq.JProperty)canLoot.First).Name == "_True" : true;                    

                    // We create param for node
                    EventNodeParams eventNodeParam = new EventNodeParams(maxPlaysKey, isRefreshDaily, canPayRefresh, refreshCostKey, isCanReplay, isCanLoot);

                    if (!NodeOverrides.ContainsKey(chapterKey))
                    {                        
                        NodeOverrides[chapterKey] = new Dictionary<int, EventNodeParams>();
                    }
                    // If the same chapter and node appear twice, the later entry replaces the
                    // earlier one.
                    NodeOverrides[chapterKey][nodeKey] = eventNodeParam;
                }
            }
        }
        
        public override bool HasOverrideForNode(int chapter, int node) => NodeOverrides.ContainsKey(chapter) && NodeOverrides[chapter].ContainsKey(node);
    }
}
