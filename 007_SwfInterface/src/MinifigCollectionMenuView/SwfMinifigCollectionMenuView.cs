/*
 * Typed classes for the clips of the minifig collection Flash menu. The view holds the scrollable
 * minifig list, sort and filter toggles and a fade clip. Each list item is a button that wraps a
 * card showing the minifig, level, lock, gear, power, stars, shard progress and a notification.
 * Only the view, the list button and the info panel carry SwfAsset naming the swf file. The rest
 * appear only as the types of other classes' fields, apart from GearPip, which no field here uses.
 */
using UserInterface;

namespace SwfInterface.MinifigCollectionMenuView
{
        [SwfAsset("Flash/MinifigCollectionMenu.swf")]
        public class SwfMinifigCollectionMenuView : global::UserInterface.MenuView
        {
            public global::SwfInterface.MinifigCollectionMenuView.MinifigCollectionList MinifigList;
            /// <summary>
            /// Sort and filter share one checkbox type, whose Off and On children are separate
            /// buttons, each carrying its own TF.
            /// </summary>
            public global::SwfInterface.MinifigCollectionMenuView.FilterSortCheckBox SortBtn;
            public global::SwfInterface.MinifigCollectionMenuView.FilterSortCheckBox FilterBtn;
            public global::SwfInterface.MinifigCollectionMenuView.FadeMovieClip Fade;
        }

        public class MinifigCollectionList : SwfScrollableList
        {
            /// <summary>
            /// The list's one extra child, a ListBounds clip with no members of its own.
            /// </summary>
            public global::SwfInterface.MinifigCollectionMenuView.ListBounds mc_container;
        }

        public class ListBounds : SwfMovieClip
        {
        }

        public class FadeMovieClip : SwfMovieClip
        {
        }

        public class FilterSortCheckBox : global::UserInterface.SwfCheckBox
        {
            public global::SwfInterface.MinifigCollectionMenuView.FilterSortButton Off;
            public global::SwfInterface.MinifigCollectionMenuView.FilterSortButton On;
        }

        public class FilterSortButton : SwfButtonSimple
        {
            public global::SwfInterface.MinifigCollectionMenuView.CollectionTextField TF;
        }

        /// <summary>
        /// The list item: a button that holds the card, with a regular and a highlighted backing.
        /// </summary>
        [SwfAsset("Flash/MinifigCollectionMenu.swf")]
        public class CollectionMinifigButton : SwfButtonSimple
        {
            /// <summary>
            /// BtnReg and BtnHighlight share ButtonBacker, which adds no members.
            /// </summary>
            public global::SwfInterface.MinifigCollectionMenuView.MinifigCollectionCardMovieClip MinifigCard;
            public global::SwfInterface.MinifigCollectionMenuView.ButtonBacker BtnReg;
            public global::SwfInterface.MinifigCollectionMenuView.ButtonBacker BtnHighlight;
            /// <summary>
            /// A caption on the button itself, apart from the card's own text fields.
            /// </summary>
            public global::SwfInterface.MinifigCollectionMenuView.CollectionTextField BtnTF;
        }

        public class ButtonBacker : SwfMovieClip
        {
        }

        public class MinifigCollectionCardMovieClip : SwfMovieClip
        {
            /// <summary>
            /// The picture sits one level down, as Minifig.Image.
            /// </summary>
            public global::SwfInterface.MinifigCollectionMenuView.MinifigContainer Minifig;
            public global::SwfInterface.MinifigCollectionMenuView.CollectionTextField MinifigNameTF;
            public global::SwfInterface.MinifigCollectionMenuView.CollectionTextField LevelTF;
            /// <summary>
            /// LevelBacker, Lock, OverlayMax, GearRank and StarStrip are all CardClip children with
            /// no members, so only their field names tell them apart.
            /// </summary>
            public global::SwfInterface.MinifigCollectionMenuView.CardClip LevelBacker;
            public global::SwfInterface.MinifigCollectionMenuView.CardClip Lock;
            public global::SwfInterface.MinifigCollectionMenuView.CardClip OverlayMax;
            public global::SwfInterface.MinifigCollectionMenuView.CardClip GearRank;
            /// <summary>
            /// The power text is reached as PowerTab.PowerTF.
            /// </summary>
            public global::SwfInterface.MinifigCollectionMenuView.PowerTabMovieClip PowerTab;
            public global::SwfInterface.MinifigCollectionMenuView.CardClip StarStrip;
            /// <summary>
            /// GearPips declares no fields, so no single pip is reachable through this card's
            /// fields.
            /// </summary>
            public global::SwfInterface.MinifigCollectionMenuView.GearPips GearPips;
            /// <summary>
            /// Typed as the shard bar, a SwfDelayedProgressBar subclass. ShardsTF below is a
            /// separate text field on the card, not part of the bar.
            /// </summary>
            public global::SwfInterface.MinifigCollectionMenuView.ShardProgressBar XpBar;
            public global::SwfInterface.MinifigCollectionMenuView.CollectionTextField ShardsTF;
            /// <summary>
            /// The card's only field typed from UserInterface instead of this namespace.
            /// </summary>
            public global::UserInterface.SwfNotificationClip Notification;
        }

        public class MinifigContainer : SwfMovieClip
        {
            public global::SwfInterface.MinifigCollectionMenuView.CardClip Image;
        }

        public class PowerTabMovieClip : SwfMovieClip
        {
            public global::SwfInterface.MinifigCollectionMenuView.CollectionTextField PowerTF;
        }

        /// <summary>
        /// Pips are found by name, Pip1 to Pip6.
        /// </summary>
        public class GearPips : SwfMovieClip
        {
        }

        public class GearPip : SwfMovieClip
        {
        }

        /// <summary>
        /// All four children are CardClips with no fields; only the field names Ready, fillbar,
        /// fill and bg tell them apart.
        /// </summary>
        public class ShardProgressBar : global::UserInterface.SwfDelayedProgressBar
        {
            public global::SwfInterface.MinifigCollectionMenuView.CardClip Ready;
            public global::SwfInterface.MinifigCollectionMenuView.CardClip fillbar;
            public global::SwfInterface.MinifigCollectionMenuView.CardClip fill;
            public global::SwfInterface.MinifigCollectionMenuView.CardClip bg;
        }

        public class CardClip : SwfMovieClip
        {
        }

        /// <summary>
        /// The total awesomeness panel that slides over the collection.
        /// </summary>
        [SwfAsset("Flash/MinifigCollectionMenu.swf")]
        public class InfoPanelView : SwfMovieClip
        {
            public global::SwfInterface.MinifigCollectionMenuView.CollectionTextField TF;
            public global::SwfInterface.MinifigCollectionMenuView.CollectionTextField AmountTF;
            /// <summary>
            /// The panel's backing is a nine-slice, like the campaign menu's timer backing.
            /// </summary>
            public global::SwfInterface.MinifigCollectionMenuView.InfoBackerNineSlice BG;
        }

        public class InfoBackerNineSlice : SwfNineSlice
        {
        }

        /// <summary>
        /// The type used by every text field in this menu, from button captions to the info panel's
        /// amount.
        /// </summary>
        public class CollectionTextField : SwfTextfield
        {
        }
}
