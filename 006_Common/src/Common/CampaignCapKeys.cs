/*
 * Maps each campaign node cap category to the string key that names its cap. The enum and the
 * constants are linked only through ToCapString.
 */
using System.Collections.Generic;

namespace Common {
    public static class CampaignCapKeys {
        public enum NodeCapType {
            Normal,
            Hard,
            Mashup,
            Challenge,
            ChallengeScroll,
            ChallengeMaterials,
            ChallengeCoins,
            ChallengeGear1,
            ChallengeGear2,
            ChallengeGear3,
            EventNormal,
            EventShared,
        }

        /// <summary>
        /// A new dictionary is built on every call. A value outside the enum, such as a cast
        /// integer, makes the indexer throw KeyNotFoundException. Adding an enum member without a
        /// dictionary entry fails the same way.
        /// </summary>
        public static string ToCapString(NodeCapType key) {
            var dict = new Dictionary<NodeCapType, string>() {
                { NodeCapType.Normal, kNormalNode },
                { NodeCapType.Hard, kHardNode },
                { NodeCapType.Mashup, kMashupNode },
                { NodeCapType.Challenge, kChallengeNode },
                { NodeCapType.ChallengeScroll, kChallengeScroll },
                { NodeCapType.ChallengeMaterials, kChallengeMaterials },
                { NodeCapType.ChallengeCoins, kChallengeCoins },
                { NodeCapType.ChallengeGear1, kChallengeGear1 },
                { NodeCapType.ChallengeGear2, kChallengeGear2 },
                { NodeCapType.ChallengeGear3, kChallengeGear3 },
                { NodeCapType.EventNormal, kEventNormal },
                { NodeCapType.EventShared, kEventShared },
            };
            return dict[key];
        }

        #region Genric Campaign CapKeys
        public const string kNormalNode = "NormalNode";
        public const string kHardNode = "HardNode";
        public const string kMashupNode = "MashupNode";
        public const string kChallengeNode = "ChallengeGenericNode";
        #endregion

        #region Challenge CapKeys
        public const string kChallengeScroll = "ChallengeScrollNode";
        public const string kChallengeMaterials = "ChallengeMaterialsNode";
        public const string kChallengeCoins = "ChallengeCoinsNode";
        public const string kChallengeGear1 = "ChallengeGear1Node";
        public const string kChallengeGear2 = "ChallengeGear2Node";
        public const string kChallengeGear3 = "ChallengeGear3Node";
        #endregion

        #region Event CapKeys
        public const string kEventNormal = "EventNormalNode";
        public const string kEventShared = "EventSharedNode"; //Only one Event at a time, do not need per event size qualifier
        #endregion

        #region PvPCapKeys
        /// <summary>
        /// No enum member maps to this key, so only direct use of the constant reaches it.
        /// </summary>
        public const string kPvPDaily = "PvPDailyCap";
        #endregion
    }
}
