/*
 * Typed classes for the clips of the campaign selection Flash menu. The view holds a tiled
 * background, a container with the scrollable card list, and a separate not-available panel. The
 * classes marked with SwfAsset name the swf file they come from: the view, six underlays and three
 * card types, where the challenge and event cards extend the campaign card. Every class without
 * the attribute appears here only as the type of another class's field.
 */
using UserInterface;

namespace SwfInterface.CampaignSelectionMenu
{
        /// <summary>
        /// One menu file serves the campaign, challenge and event selections; each picks its own card
        /// type for the list and its own underlay.
        /// </summary>
        [SwfAsset("Flash/CampaignSelectionMenu.swf")]
        public class SwfCampaignSelectionMenuView : global::UserInterface.MenuView
        {
            /// <summary>
            /// TiledBackground has no fields, and the six underlay classes further down derive from
            /// SwfMovieClip, not from it.
            /// </summary>
            public global::SwfInterface.CampaignSelectionMenu.TiledBackground UnderlayBG;
            /// <summary>
            /// The card list sits one level down and is reached as Campaigns.List;
            /// CampaignSelectionList adds nothing to SwfScrollableList.
            /// </summary>
            public global::SwfInterface.CampaignSelectionMenu.CampaignsContainer Campaigns;
            /// <summary>
            /// A clip outside the card list that holds one title field and one description field,
            /// both of the card text type.
            /// </summary>
            public global::SwfInterface.CampaignSelectionMenu.NotAvailableMovieClip NotAvailable;
        }

        public class TiledBackground : SwfMovieClip
        {
        }

        public class CampaignsContainer : SwfMovieClip
        {
            public global::SwfInterface.CampaignSelectionMenu.CampaignSelectionList List;
        }

        public class CampaignSelectionList : SwfScrollableList
        {
        }

        public class NotAvailableMovieClip : SwfMovieClip
        {
            public global::SwfInterface.CampaignSelectionMenu.CardTextField TitleTF;
            public global::SwfInterface.CampaignSelectionMenu.CardTextField DescriptionTF;
        }

        /// <summary>
        /// The six underlay assets have no fields. There is a left one and a tile one for each
        /// selection: unsuffixed for the default, then Challenges and Events.
        /// </summary>
        [SwfAsset("Flash/CampaignSelectionMenu.swf")]
        public class UnderlayLeftDefault : SwfMovieClip
        {
        }

        [SwfAsset("Flash/CampaignSelectionMenu.swf")]
        public class UnderlayTileMovieclip : SwfMovieClip
        {
        }

        [SwfAsset("Flash/CampaignSelectionMenu.swf")]
        public class UnderlayLeftChallenges : SwfMovieClip
        {
        }

        [SwfAsset("Flash/CampaignSelectionMenu.swf")]
        public class UnderlayLeftEvents : SwfMovieClip
        {
        }

        [SwfAsset("Flash/CampaignSelectionMenu.swf")]
        public class UnderlayTileChallengesMovieclip : SwfMovieClip
        {
        }

        [SwfAsset("Flash/CampaignSelectionMenu.swf")]
        public class UnderlayTileEventsMovieclip : SwfMovieClip
        {
        }

        /// <summary>
        /// The three card types carry the same buttons, images and text fields.
        /// </summary>
        [SwfAsset("Flash/CampaignSelectionMenu.swf")]
        public class CampaignCardMovieClip : SwfMovieClip
        {
            /// <summary>
            /// All four buttons share CardButton, so each one carries its own TitleTF caption
            /// instead of using the card's text fields.
            /// </summary>
            public global::SwfInterface.CampaignSelectionMenu.CardButton GoBtn;
            public global::SwfInterface.CampaignSelectionMenu.CardButton PreviewBtn;
            /// <summary>
            /// On and off are two separate button fields, not a checkbox type like the one the
            /// minifig menu uses for its sort and filter toggles.
            /// </summary>
            public global::SwfInterface.CampaignSelectionMenu.CardButton InfoBtnOn;
            public global::SwfInterface.CampaignSelectionMenu.CardButton InfoBtnOff;
            /// <summary>
            /// ImageActive, ImageLocked and Question are all CardImage clips with no fields, told
            /// apart only by field name.
            /// </summary>
            public global::SwfInterface.CampaignSelectionMenu.CardImage ImageActive;
            public global::SwfInterface.CampaignSelectionMenu.CardImage ImageLocked;
            /// <summary>
            /// Its only text is Info.InfoTF.
            /// </summary>
            public global::SwfInterface.CampaignSelectionMenu.InfoMovieClip Info;
            public global::SwfInterface.CampaignSelectionMenu.CardImage Question;
            public global::SwfInterface.CampaignSelectionMenu.CardTextField TitleTF;
            /// <summary>
            /// A heading field and a body field for the requirements, kept apart from TitleTF.
            /// </summary>
            public global::SwfInterface.CampaignSelectionMenu.CardTextField RequirementsTitleTF;
            public global::SwfInterface.CampaignSelectionMenu.CardTextField RequirementsTF;
            public global::SwfInterface.CampaignSelectionMenu.CardTextField EarnShardsTF;
        }

        /// <summary>
        /// Inherits every card field and adds only TimerFull, so a challenge card can be used
        /// wherever a CampaignCardMovieClip is expected.
        /// </summary>
        [SwfAsset("Flash/CampaignSelectionMenu.swf")]
        public class ChallengeCardMovieClip : CampaignCardMovieClip
        {
            /// <summary>
            /// The challenge card holds its timer directly; the event card holds the same timer
            /// type one level deeper, as EventBanner.TimerFull.
            /// </summary>
            public global::SwfInterface.CampaignSelectionMenu.ThreeUpSaleTimeBacker TimerFull;
        }

        [SwfAsset("Flash/CampaignSelectionMenu.swf")]
        public class EventCardMovieClip : CampaignCardMovieClip
        {
            /// <summary>
            /// The banner bundles the timer with an EventTypeContainer, which holds a banner image
            /// and EventTypeTF.
            /// </summary>
            public global::SwfInterface.CampaignSelectionMenu.EventInfoMovieClip EventBanner;
        }

        public class InfoMovieClip : SwfMovieClip
        {
            public global::SwfInterface.CampaignSelectionMenu.CardTextField InfoTF;
        }

        public class EventInfoMovieClip : SwfMovieClip
        {
            public global::SwfInterface.CampaignSelectionMenu.ThreeUpSaleTimeBacker TimerFull;
            public global::SwfInterface.CampaignSelectionMenu.EventTypeContainer EventTypeContainer;
        }

        public class EventTypeContainer : SwfMovieClip
        {
            public global::SwfInterface.CampaignSelectionMenu.CardImage Banner;
            public global::SwfInterface.CampaignSelectionMenu.CardTextField EventTypeTF;
        }

        /// <summary>
        /// The one timer clip type that both challenge and event cards use: a TimerContainer of two
        /// text fields over a SwfNineSlice backing.
        /// </summary>
        public class ThreeUpSaleTimeBacker : SwfMovieClip
        {
            public global::SwfInterface.CampaignSelectionMenu.TimerContainer Timer;
            public global::SwfInterface.CampaignSelectionMenu.TimerBackerNineSlice BG;
        }

        public class TimerContainer : SwfMovieClip
        {
            public global::SwfInterface.CampaignSelectionMenu.CardTextField TimerTitleTF;
            public global::SwfInterface.CampaignSelectionMenu.CardTextField TimerTF;
        }

        public class TimerBackerNineSlice : SwfNineSlice
        {
        }

        public class CardButton : SwfButtonSimple
        {
            /// <summary>
            /// The caption field that each of the four card buttons carries.
            /// </summary>
            public global::SwfInterface.CampaignSelectionMenu.CardTextField TitleTF;
        }

        /// <summary>
        /// A clip type with no fields, shared by the card images and the event banner image.
        /// </summary>
        public class CardImage : SwfMovieClip
        {
        }

        /// <summary>
        /// Every text field in this menu uses this type, including the button captions and the
        /// not-available panel.
        /// </summary>
        public class CardTextField : SwfTextfield
        {
        }
}
