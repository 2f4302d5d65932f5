/*
 * Describes one chapter of a campaign as a list of battle template names and a list of locks.
 * Battles whose names contain "_H_" are left out of the normal-battle count and are never picked
 * as the last normal battle. The chapter counts as open only when every lock's requirement check
 * passes.
 */
using Ixtarex.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Game
{
    [JsonObject(MemberSerialization.OptIn)]
    public class CampaignChapter
    {
        // Collection of battle definition template names that make up this
        // chapter.
        [FileName("Battle Definition Templates", "*.tx")]
        public List<String> BattleDefTemplates { get; set; }

        /// <summary>
        /// Both of these properties filter BattleDefTemplates again on every read. LastNormalBattle
        /// throws if every name contains "_H_", because Last on an empty list throws.
        /// </summary>
        public int NumNormalBattles { get => BattleDefTemplates.Where(b => !b.Contains("_H_")).ToList().Count(); }
        public string LastNormalBattle { get => BattleDefTemplates.Where(b => !b.Contains("_H_")).ToList().Last(); }

        // Map template name.
        [FileName("Map Template", "*.tx")]
        public string CampaignMapTemplate { get; set; }

        // List of this chapter's locks.
        [List(false, true, true)]
        public List<CampaignLock> Locks { get; set; } = new List<CampaignLock>();

        [Browsable(false)]
        public bool HasPlayerLevelRequirement { get => Locks.Exists(l => l is PlayerLevelRequirement); }

        public Boolean CheckRemainingLocks()
        {
            // An empty Locks list leaves nothing remaining, so the chapter counts as unlocked.
            var remainingLocks = Locks?.Where(l => !l.CheckRequirement()).ToList();
            return remainingLocks.Count == 0;
        }
    }
}
