/*
 * Campaign lock that is met once enough unlocked minifigs carry at least one tag from a configured
 * set; it also builds the localized text describing that condition.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    /// <summary>
    /// A campaign unlock condition about having a certain amount of minifigs with certain tag.
    /// </summary>
    public sealed class MinifigTagRequirement : CampaignLock
    {
        public class TagChooser
        {
            [Choice("Tags")]
            public string Tag { get; set; }
        }

        public List<TagChooser> RequiredTags { get; set; }

        public int AmountRequired { get; set; }

        public override bool CheckRequirement()
        {
            var allUnlockedMinifigsData = PlayerProfile.Instance.UnlockedMinifigs.Values;
            // Each minifig counts once even if several of its tags match, because the selector
            // returns on the first match; for example, with required tags A and B, a figure tagged
            // both adds 1.
            var allUnlockedTaggedData = allUnlockedMinifigsData.Select(fig =>
            {
                var tags = fig.GetTags();
                foreach (var tag in tags)
                {
                    if (RequiredTags.Find(t => t.Tag == tag) is not null)
                    {
                        return fig;
                    }
                }

                return null;
            }).Where(x => x != null).ToList();

            return allUnlockedTaggedData.Count >= AmountRequired;
        }

        public override string GetDescription()
        {
            // Tags are joined with " / ", for example "A / B / C"; an empty list gives an empty
            // string.
            string descr = RequiredTags.Count == 0 ? string.Empty : RequiredTags[0].Tag;
            for (int i = 1; i < RequiredTags.Count; i++)
            {
                descr += " / " + RequiredTags[i].Tag;
            }

            return GameApplication.Instance.World.GetLocalization().FormatString(Localization.CAMPAIGNS.LOCK_TAGS, AmountRequired, descr);
        }
    }
}
