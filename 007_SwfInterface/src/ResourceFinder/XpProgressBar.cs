/*
 * Declares view classes for the resource finder menu, centred on SwfResourceSourceCard. That
 * card's fields reach the battle, challenge, to-do, set, locked-set, bundle-shop and store
 * modules, along with buttons, timers, cost and title parts. Smaller groups cover the filter
 * panel, the item info panel with its shard progress bar, and many nine-slice backers. Classes
 * marked with SwfAsset all name Flash/ResourceFinderMenu.swf, in both the short and the
 * global::-qualified attribute form, while others, such as the filter and shard-bar types, carry
 * no attribute. No member has a body or initializer, so every field stays null until assigned.
 */
using UserInterface;

namespace SwfInterface.ResourceFinder
{
        /// <summary>
        /// XpProgressBar and LongXpProgressBar both extend SwfDelayedProgressBar and declare the
        /// same four fields with the same types. Only the long one is marked with SwfAsset.
        /// ShardInfo uses this short bar and ShardInfoLong uses the long one, so a field added to
        /// one bar is not seen through the other.
        /// </summary>
        public class XpProgressBar : global::UserInterface.SwfDelayedProgressBar
        {
            /// <summary>
            /// Field names here mix cases: Complete sits next to fill, fillbar and bg. They must
            /// stay exactly as written, since renaming a public field changes every reference to
            /// it.
            /// </summary>
            public global::SwfInterface.ResourceFinder.BarShardsReadyNineSlice Complete;
            public global::SwfInterface.ResourceFinder.FillMaskNineSlice fill;
            public global::SwfInterface.ResourceFinder.FillBarNineSlice fillbar;
            public global::SwfInterface.ResourceFinder.BarBackerNineSlice bg;
        }
       
        /// <summary>
        /// Wraps only the battles-remaining text. SwfResourceSourceCard exposes this container as
        /// Remaining.
        /// </summary>
        [global::UserInterface.SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class BattlesRemainingContainer : global::SwfInterface.SwfMovieClip
        {
            public global::SwfInterface.ResourceFinder.BattlesRemainingTextField TF;
        }
        
        /// <summary>
        /// Declares the same three fields as CostBattleButton: an EnergyContainer, a label and a
        /// cost text. The source card uses this type for CampaignSimButton and CostBattleButton for
        /// CampaignBattleButton.
        /// </summary>
        [global::UserInterface.SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class CostAutoButton : global::SwfInterface.SwfButtonSimple
        {
            public global::SwfInterface.ResourceFinder.EnergyContainer EnergyType;
            public global::SwfInterface.ResourceFinder.BattleButtonTextField LabelTF;
            public global::SwfInterface.ResourceFinder.BattleButtonCostTextField CostTF;
        }
        
        [global::UserInterface.SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class CostBattleButton : global::SwfInterface.SwfButtonSimple
        {
            public global::SwfInterface.ResourceFinder.EnergyContainer EnergyType;
            public global::SwfInterface.ResourceFinder.BattleButtonTextField LabelTF;
            public global::SwfInterface.ResourceFinder.BattleButtonCostTextField CostTF;
        }
        
        /// <summary>
        /// Used as Button in both ResourceCardSetModule and ResourceCardBundleShopModule. Its cost
        /// text is typed ShopButtonCostTextField, not the battle cost type.
        /// </summary>
        [global::UserInterface.SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class ExploreButton : global::SwfInterface.SwfButtonSimple
        {
            public global::SwfInterface.ResourceFinder.ExploreButtonTextField LabelTF;
            public global::SwfInterface.ResourceFinder.ShopButtonCostTextField CostTF;
        }
        
        /// <summary>
        /// Not marked with SwfAsset. SwfFilterListCheckBox holds two of these buttons, and each one
        /// carries a SwfFilterListIcon.
        /// </summary>
        public class FilterButton : global::SwfInterface.SwfButtonSimple
        {
            public global::SwfInterface.ResourceFinder.SwfFilterListIcon Icon;
        }
        
        /// <summary>
        /// Declares no members. It is the type of SwfFilterContainer.RefreshButton.
        /// </summary>
        public class FilterRefreshButton : global::SwfInterface.SwfButtonSimple
        {
        }
        
        /// <summary>
        /// FreeAutoButton and FreeBattleButton each hold only a BattleButtonLongTextField label and
        /// no cost field, unlike the cost buttons above. The card exposes them as FreeSimButton and
        /// FreeBattleButton.
        /// </summary>
        [global::UserInterface.SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class FreeAutoButton : global::SwfInterface.SwfButtonSimple
        {
            public global::SwfInterface.ResourceFinder.BattleButtonLongTextField LabelTF;
        }
        
        [global::UserInterface.SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class FreeBattleButton : global::SwfInterface.SwfButtonSimple
        {
            public global::SwfInterface.ResourceFinder.BattleButtonLongTextField LabelTF;
        }
        
        [global::UserInterface.SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class InfoButton : global::SwfInterface.SwfButtonSimple
        {
        }
        
        /// <summary>
        /// MedBlueButton and MedGreenButton share ChallengeButtonTextField as their label type. The
        /// card uses the green one for JoinGuildButton, EventButton and AchievementButton, and the
        /// blue one for ChallengeGoButton, SetGoButton and ShopGoButton.
        /// </summary>
        [global::UserInterface.SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class MedBlueButton : global::SwfInterface.SwfButtonSimple
        {
            public global::SwfInterface.ResourceFinder.ChallengeButtonTextField LabelTF;
        }
        
        [global::UserInterface.SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class MedGreenButton : global::SwfInterface.SwfButtonSimple
        {
            public global::SwfInterface.ResourceFinder.ChallengeButtonTextField LabelTF;
        }
        
        /// <summary>
        /// Holds only a cost text. The card exposes this button as SkipReplayButton, next to the
        /// BattleReplay container.
        /// </summary>
        [global::UserInterface.SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class SkipReplayTimerButton : global::SwfInterface.SwfButtonSimple
        {
            public global::SwfInterface.ResourceFinder.SkipReplayButtonCostTextField CostTF;
        }

        /// <summary>
        /// Not marked with SwfAsset. Its one field is typed with the text field class declared
        /// further down as EmpyInfoTextField.
        /// </summary>
        public class EmptyInfo : SwfMovieClip
        {   
            public global::SwfInterface.ResourceFinder.EmpyInfoTextField TF;
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class EnergyPlaceholder : SwfMovieClip
        {
        }

        /// <summary>
        /// Combines a campaign node icon, a reward image and two texts. InfoTF shares the
        /// SwfLockedReasonTextField type with MissionLocked, EventBottomInfo and
        /// ResourceCardToDoModule, so a change to that type reaches all four.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class EventRewardInfo : SwfMovieClip
        {
            public global::SwfInterface.ResourceFinder.IconCampaignNode NodeIcon;
            public global::SwfInterface.ResourceFinder.EventRewardIcon ItemImage;
            public global::SwfInterface.ResourceFinder.LockedTierTextField TierInfoTF;
            public global::SwfInterface.ResourceFinder.SwfLockedReasonTextField InfoTF;
        }

        public class SwfFilterListIcon : SwfMovieClip
        {
        }

        /// <summary>
        /// Extends UserInterface.SwfCheckBox with two fields of the same FilterButton type, named
        /// Off and On.
        /// </summary>
        public class SwfFilterListCheckBox : global::UserInterface.SwfCheckBox
        {
            public global::SwfInterface.ResourceFinder.FilterButton Off;
            public global::SwfInterface.ResourceFinder.FilterButton On;
        }

        public class SwfFilterList : SwfScrollableList
        {
        }

        /// <summary>
        /// Root of the filter panel, holding the refresh button, a title text, the scrollable
        /// SwfFilterList and a nine-slice backer. Neither this class nor any of those four field
        /// types is marked with SwfAsset.
        /// </summary>
        public class SwfFilterContainer : SwfMovieClip
        {
            public global::SwfInterface.ResourceFinder.FilterRefreshButton RefreshButton;
            public global::SwfInterface.ResourceFinder.SwfFilterTitleTextField FilterTitleTB;
            public global::SwfInterface.ResourceFinder.SwfFilterList FilterList;
            public global::SwfInterface.ResourceFinder.FilterListBackerNineSlice Backer;
        }

        public class SwfFilterTitleTextField : SwfTextfield
        {
        }

        /// <summary>
        /// Icon_BattleNode is the type of the card's NodeIcon. IconCampaignNode, just below, is the
        /// node icon type inside EventRewardInfo.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class Icon_BattleNode : SwfMovieClip
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class IconCampaignNode : SwfMovieClip
        {
        }

        /// <summary>
        /// ShardProgress leads to ShardInfo, whose Bar is the short XpProgressBar, and OwnedCount
        /// leads to AmountOwned. This panel also holds its own AmountOwnedTF text, separate from
        /// the OwnedCountTextField inside AmountOwned.
        /// </summary>
        public class SwfResourceFinderItemInfo : SwfMovieClip
        {
            public global::SwfInterface.ResourceFinder.ShardInfo ShardProgress;
            public global::SwfInterface.ResourceFinder.AmountOwned OwnedCount;
            public global::SwfInterface.ResourceFinder.SwfResourceInfoTitleTextField ItemNameTF;
            public global::SwfInterface.ResourceFinder.SwfResourceAmountOwnedTextField AmountOwnedTF;
            public global::SwfInterface.ResourceFinder.SwfImageContainer ItemImage;
        }

        public class SwfResourceAmountOwnedTextField : SwfTextfield
        {
        }

        public class SwfResourceInfoTitleTextField : SwfTextfield
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class MiniNotificationPip : SwfMovieClip
        {
        }

        /// <summary>
        /// Holds the lock reason text. The source card exposes this clip as Lock.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class MissionLocked : SwfMovieClip
        {
            public global::SwfInterface.ResourceFinder.SwfLockedReasonTextField ReasonTF;
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class SwfResourceCardNineSlice : SwfNineSlice
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class BundleIcon : SwfMovieClip
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class CostIcon : SwfMovieClip
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class EventImage : SwfMovieClip
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class EventRewardIcon : SwfMovieClip
        {
        }

        public class SwfImageContainer : SwfMovieClip
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class SetIcon : SwfMovieClip
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class ToDoIcon : SwfMovieClip
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class BattleCardSubtitleInfoTextField : SwfTextfield
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class SwfBattleModuleSubtitleTextField : SwfTextfield
        {
        }

        /// <summary>
        /// BattlePlayableContainer and ChallengeReplayTimerInfo both pair a playable-in text with a
        /// ChallengeReplayTimerTextField, but their first field types differ:
        /// BattlePlayableInTextField here, PlayableInTextField there. The card exposes them as
        /// BattleReplay and ChallengeTimerInfo.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class BattlePlayableContainer : SwfMovieClip
        {
            public global::SwfInterface.ResourceFinder.BattlePlayableInTextField PlayableInTF;
            public global::SwfInterface.ResourceFinder.ChallengeReplayTimerTextField TimerTF;
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class BattlePlayableInTextField : SwfTextfield
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class BattlesRemainingTextField : SwfTextfield
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class FirstTimeRewardIcon : SwfMovieClip
        {
        }

        /// <summary>
        /// Holds only the reward list. The card exposes this module as BattleCardModule.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class SwfBattleModule : SwfMovieClip
        {
            public global::SwfInterface.ResourceFinder.SwfBattleModuleRewardList RewardList;
        }

        /// <summary>
        /// Holds only CampaignImage, typed EventImage. The card exposes this module as
        /// ChallengeCardModule.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class ResourceCardChallengeModule : SwfMovieClip
        {
            public global::SwfInterface.ResourceFinder.EventImage CampaignImage;
        }

        /// <summary>
        /// One button type for the battle reward list. It layers a first-time icon, a notification
        /// pip, the reward icon and a SmallSelectedCircle, each in its own clip field.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class SwfBattleModuleRewardListButton : SwfButtonSimple
        {
            public global::SwfInterface.ResourceFinder.FirstTimeRewardIcon FirstTime;
            public global::SwfInterface.ResourceFinder.MiniNotificationPip NotificationMini;
            public global::SwfInterface.ResourceFinder.SwfRewardListButtonIcon Icon;
            public global::SwfInterface.ResourceFinder.SmallSelectedCircle Selected;
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class SwfRewardListButtonIcon : SwfMovieClip
        {
        }

        /// <summary>
        /// Adds nothing to SwfScrollableList. SwfBattleModule.RewardList is typed with it.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class SwfBattleModuleRewardList : SwfScrollableList
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class ChallengeReplayTimerInfo : SwfMovieClip
        {
            public global::SwfInterface.ResourceFinder.PlayableInTextField PlayableInTF;
            public global::SwfInterface.ResourceFinder.ChallengeReplayTimerTextField TimerTF;
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class ChallengeReplayTimerTextField : SwfTextfield
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class PlayableInTextField : SwfTextfield
        {
        }

        /// <summary>
        /// Holds one EnergyPlaceholder. Both cost buttons reach it through their EnergyType field.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class EnergyContainer : SwfMovieClip
        {
            public global::SwfInterface.ResourceFinder.EnergyPlaceholder Placeholder;
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class EventBottomInfo : SwfMovieClip
        {
            public global::SwfInterface.ResourceFinder.SwfLockedReasonTextField InfoTF;
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class SwfLockedReasonTextField : SwfTextfield
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class LockedTierTextField : SwfTextfield
        {
        }

        /// <summary>
        /// The long bar's fields match XpProgressBar's one for one. It is reached only through
        /// ShardInfoLong.Bar in this file.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class LongXpProgressBar : global::UserInterface.SwfDelayedProgressBar
        {
            public global::SwfInterface.ResourceFinder.BarShardsReadyNineSlice Complete;
            public global::SwfInterface.ResourceFinder.FillMaskNineSlice fill;
            public global::SwfInterface.ResourceFinder.FillBarNineSlice fillbar;
            public global::SwfInterface.ResourceFinder.BarBackerNineSlice bg;
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class BuildSetsTextField : SwfTextfield
        {
        }

        /// <summary>
        /// Groups build text, a set icon and ShardInfoLong, which in turn leads to the long
        /// progress bar.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class ResourceCardSetLockedModule : SwfMovieClip
        {
            public global::SwfInterface.ResourceFinder.BuildSetsTextField BuildInfoTF;
            public global::SwfInterface.ResourceFinder.SetIcon SetIcon;
            public global::SwfInterface.ResourceFinder.ShardInfoLong ShardBar;
        }

        /// <summary>
        /// Used twice on the source card, as SetCardModule and as StoreCardModule, so one set of
        /// fields serves both. It shares SetBackerNineSlice and ExploreButton with
        /// ResourceCardBundleShopModule.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class ResourceCardSetModule : SwfMovieClip
        {
            public global::SwfInterface.ResourceFinder.StoreItemAvailabilityTextField AvailabilityTF;
            public global::SwfInterface.ResourceFinder.ExploreButton Button;
            public global::SwfInterface.ResourceFinder.GuildCostTextField CostTF;
            public global::SwfInterface.ResourceFinder.SetIcon SetIcon;
            public global::SwfInterface.ResourceFinder.TitleDivider Divider;
            public global::SwfInterface.ResourceFinder.SetBackerNineSlice Backer;
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class ShardInfoLong : SwfMovieClip
        {
            public global::SwfInterface.ResourceFinder.ShardsTextContainer ShardsText;
            public global::SwfInterface.ResourceFinder.LongXpProgressBar Bar;
        }

        /// <summary>
        /// Central card type with thirty-one fields, one per button, module, timer and title part.
        /// Several fields share a type: three MedGreenButton, three MedBlueButton and two
        /// ResourceCardSetModule.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class SwfResourceSourceCard : SwfMovieClip
        {
            public global::SwfInterface.ResourceFinder.InfoButton InfoBtn;
            public global::SwfInterface.ResourceFinder.MedGreenButton JoinGuildButton;
            public global::SwfInterface.ResourceFinder.EventRewardInfo RewardInfo;
            public global::SwfInterface.ResourceFinder.MissionLocked Lock;
            public global::SwfInterface.ResourceFinder.CostBattleButton CampaignBattleButton;
            public global::SwfInterface.ResourceFinder.CostAutoButton CampaignSimButton;
            public global::SwfInterface.ResourceFinder.SkipReplayTimerButton SkipReplayButton;
            public global::SwfInterface.ResourceFinder.BattlePlayableContainer BattleReplay;
            public global::SwfInterface.ResourceFinder.FreeBattleButton FreeBattleButton;
            public global::SwfInterface.ResourceFinder.FreeAutoButton FreeSimButton;
            public global::SwfInterface.ResourceFinder.MedGreenButton EventButton;
            public global::SwfInterface.ResourceFinder.MedBlueButton ChallengeGoButton;
            public global::SwfInterface.ResourceFinder.MedGreenButton AchievementButton;
            public global::SwfInterface.ResourceFinder.MedBlueButton SetGoButton;
            public global::SwfInterface.ResourceFinder.MedBlueButton ShopGoButton;
            public global::SwfInterface.ResourceFinder.ResourceCardSubtitle Subtitle;
            public global::SwfInterface.ResourceFinder.SwfBattleModule BattleCardModule;
            public global::SwfInterface.ResourceFinder.ResourceCardChallengeModule ChallengeCardModule;
            public global::SwfInterface.ResourceFinder.ResourceCardToDoModule ToDoCardModule;
            public global::SwfInterface.ResourceFinder.ResourceCardSetModule SetCardModule;
            public global::SwfInterface.ResourceFinder.ResourceCardSetLockedModule SetCardLockedModule;
            public global::SwfInterface.ResourceFinder.ResourceCardBundleShopModule BundleCardModule;
            public global::SwfInterface.ResourceFinder.ResourceCardSetModule StoreCardModule;
            public global::SwfInterface.ResourceFinder.BattlesRemainingContainer Remaining;
            public global::SwfInterface.ResourceFinder.ChallengeReplayTimerInfo ChallengeTimerInfo;
            public global::SwfInterface.ResourceFinder.EventBottomInfo EventInfo;
            public global::SwfInterface.ResourceFinder.ShopRefreshTextField RefreshTF;
            public global::SwfInterface.ResourceFinder.Icon_BattleNode NodeIcon;
            public global::SwfInterface.ResourceFinder.TitleCost Cost;
            public global::SwfInterface.ResourceFinder.SwfResourceCardIcon CategoryIcon;
            public global::SwfInterface.ResourceFinder.SwfResourceCardTitleTextField TitleTF;
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class SwfResourceCardIcon : SwfMovieClip
        {
        }

        /// <summary>
        /// Holds the info and title texts, a TitleDivider, and the SubtitleBackerContainer with its
        /// four coloured backers.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class ResourceCardSubtitle : SwfMovieClip
        {
            public global::SwfInterface.ResourceFinder.BattleCardSubtitleInfoTextField InfoTF;
            public global::SwfInterface.ResourceFinder.SwfBattleModuleSubtitleTextField TitleTF;
            public global::SwfInterface.ResourceFinder.TitleDivider Divider;
            public global::SwfInterface.ResourceFinder.SubtitleBackerContainer BGContainer;
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class SwfResourceCardTitleTextField : SwfTextfield
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class BlindBagAvailabilityTextField : SwfTextfield
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class GuildCostTextField : SwfTextfield
        {
        }

        /// <summary>
        /// Has the same button, availability text and backer slots as the set module. Its
        /// availability type is BlindBagAvailabilityTextField, and its SetIcon field holds a
        /// BundleIcon rather than a SetIcon.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class ResourceCardBundleShopModule : SwfMovieClip
        {
            public global::SwfInterface.ResourceFinder.ExploreButton Button;
            public global::SwfInterface.ResourceFinder.BlindBagAvailabilityTextField AvailabilityTF;
            public global::SwfInterface.ResourceFinder.BundleIcon SetIcon;
            public global::SwfInterface.ResourceFinder.SetBackerNineSlice Backer;
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class ShopRefreshTextField : SwfTextfield
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class StoreItemAvailabilityTextField : SwfTextfield
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class ResourceCardToDoModule : SwfMovieClip
        {
            public global::SwfInterface.ResourceFinder.SwfLockedReasonTextField InfoTF;
            public global::SwfInterface.ResourceFinder.EventRewardIcon ItemImage;
            public global::SwfInterface.ResourceFinder.ToDoIcon TypeIcon;
        }

        /// <summary>
        /// Not marked with SwfAsset, like ShardsTextContainer and the bar nine-slices. ShardsText
        /// leads to ShardsTextContainer and its one ShardsTextField.
        /// </summary>
        public class ShardInfo : SwfMovieClip
        {
            public global::SwfInterface.ResourceFinder.ShardsTextContainer ShardsText;
            public global::SwfInterface.ResourceFinder.XpProgressBar Bar;
        }

        public class ShardsTextContainer : SwfMovieClip
        {
            public global::SwfInterface.ResourceFinder.ShardsTextField ShardsTF;
        }

        /// <summary>
        /// The four nine-slice types used by both progress bars carry no SwfAsset: BarBacker,
        /// BarShardsReady, FillBar and FillMask. FilterListBackerNineSlice also has none, while the
        /// other nine-slices in this file do.
        /// </summary>
        public class BarBackerNineSlice : SwfNineSlice
        {
        }

        public class BarShardsReadyNineSlice : SwfNineSlice
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class CostBackerCompleteNineSlice : SwfNineSlice
        {
        }

        /// <summary>
        /// TitleCost.Backer is typed with this class.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class CostBackerProgressNineSlice : SwfNineSlice
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class EmptyInfoBackerNineSlice : SwfNineSlice
        {
        }

        public class FillBarNineSlice : SwfNineSlice
        {
        }

        public class FillMaskNineSlice : SwfNineSlice
        {
        }

        public class FilterListBackerNineSlice : SwfNineSlice
        {
        }

        /// <summary>
        /// The green and navy Off and On nine-slice pairs and LockedBtnNineSlice are plain
        /// SwfNineSlice subclasses with no members.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class GreenBGOffNineSlice : SwfNineSlice
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class GreenBGOnNineSlice : SwfNineSlice
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class LockedBtnNineSlice : SwfNineSlice
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class NavyBGOffNineSlice : SwfNineSlice
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class NavyBGOnNineSlice : SwfNineSlice
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class RequirementBackerNineSlice : SwfNineSlice
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class SetBackerNineSlice : SwfNineSlice
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class SubtitleBackerBlueNineSlice : SwfNineSlice
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class SubtitleBackerGoldNineSlice : SwfNineSlice
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class SubtitleBackerGreenNineSlice : SwfNineSlice
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class SubtitleBackerGreyNineSlice : SwfNineSlice
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class TransparentBackerNineSlice : SwfNineSlice
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class SmallSelectedCircle : SwfMovieClip
        {
        }

        /// <summary>
        /// Not marked with SwfAsset and adds no members to SwfScrollableList.
        /// </summary>
        public class SwfResourceSourceList : SwfScrollableList
        {
        }

        /// <summary>
        /// The digit in each backer name pairs with a colour: 0 grey, 1 blue, 2 green, 3 gold. Each
        /// backer has its own nine-slice type.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class SubtitleBackerContainer : SwfMovieClip
        {
            public global::SwfInterface.ResourceFinder.SubtitleBackerGreyNineSlice Backer0;
            public global::SwfInterface.ResourceFinder.SubtitleBackerBlueNineSlice Backer1;
            public global::SwfInterface.ResourceFinder.SubtitleBackerGreenNineSlice Backer2;
            public global::SwfInterface.ResourceFinder.SubtitleBackerGoldNineSlice Backer3;
        }

        /// <summary>
        /// The cost and plain label types go to CostBattleButton and CostAutoButton. The long label
        /// type goes to the two free buttons.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class BattleButtonCostTextField : SwfTextfield
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class BattleButtonLongTextField : SwfTextfield
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class BattleButtonTextField : SwfTextfield
        {
        }

        /// <summary>
        /// ChallengeButtonTextField is the label type of both MedBlueButton and MedGreenButton.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class ChallengeButtonTextField : SwfTextfield
        {
        }

        public class EmpyInfoTextField : SwfTextfield
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class ExploreButtonTextField : SwfTextfield
        {
        }

        public class OwnedCountTextField : SwfTextfield
        {
        }

        /// <summary>
        /// Not marked with SwfAsset. Its TF field is written without global:: and resolves to
        /// OwnedCountTextField above, as long as no nearer scope declares a type of that name.
        /// </summary>
        public class AmountOwned : SwfMovieClip
        {
            public OwnedCountTextField TF;
        }

        public class ShardsTextField : SwfTextfield
        {
        }

        /// <summary>
        /// ShopButtonCostTextField is ExploreButton's cost text. SkipReplayButtonCostTextField,
        /// below, belongs to SkipReplayTimerButton.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class ShopButtonCostTextField : SwfTextfield
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class SkipReplayButtonCostTextField : SwfTextfield
        {
        }

        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class TitleCostTextField : SwfTextfield
        {
        }

        /// <summary>
        /// The card exposes this clip as Cost. It pairs a title cost text with a
        /// CostBackerProgressNineSlice backer.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class TitleCost : SwfMovieClip
        {
            public global::SwfInterface.ResourceFinder.TitleCostTextField TF;
            public global::SwfInterface.ResourceFinder.CostBackerProgressNineSlice Backer;
        }

        /// <summary>
        /// Used as Divider by both ResourceCardSetModule and ResourceCardSubtitle. It declares no
        /// members.
        /// </summary>
        [SwfAsset("Flash/ResourceFinderMenu.swf")]
        public class TitleDivider : SwfMovieClip
        {
        }    
}
