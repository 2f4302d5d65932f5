/*
 * Declares typed bindings for PlayerProfileMenu.swf: the menu view with a stats button and power
 * and arena text fields, and a stats side panel whose scrollable StatsList shows StatsListItem
 * rows. Each class only names child parts through fields and inherits any behaviour from its
 * framework base. StatsButton, CloseButton, TriviaButton and all the text field types declare no
 * fields of their own.
 */
using System.Collections.Generic;
using UserInterface;

namespace SwfInterface.PlayerProfile
{
    [SwfAsset("Flash/PlayerProfileMenu.swf")]
    public class SwfPlayerProfileMenuView : MenuView
    {
        /// <summary>
        /// This is the fieldless StatsButton of this namespace, not the MinifigDetailsMenu
        /// StatsButton that carries a TF.
        /// </summary>
        public StatsButton StatsBtn;
        public PowerCountTextField PowerCountTF;
        public PowerLabelTextField PowerLabelTF;
        public ArenaLabelTextField ArenaLabelTF;
        public ArenaCountTextField ArenaCountTF;
    }

    public class ArenaCountTextField : SwfTextfield
    {
    }

    public class ArenaLabelTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PlayerProfileMenu.swf")]
    public class CloseButton : SwfButtonSimple
    {
    }

    public class PowerCountTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PlayerProfileMenu.swf")]
    public class SideBarBGNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/PlayerProfileMenu.swf")]
    public class SideBarTitleBGNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/PlayerProfileMenu.swf")]
    public class SidePanelTitleTextField : SwfTextfield
    {
    }

    public class StatsButton : SwfButtonSimple
    {
    }

    [SwfAsset("Flash/PlayerProfileMenu.swf")]
    public class StatsHeaderTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PlayerProfileMenu.swf")]
    public class StatsItemAmountTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PlayerProfileMenu.swf")]
    public class StatsItemSubTitleTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PlayerProfileMenu.swf")]
    public class StatsItemTitleTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PlayerProfileMenu.swf")]
    public class StatsList : SwfScrollableList
    {
    }

    /// <summary>
    /// One row for StatsList, with a header text field named TF and a title-and-amount pair of text
    /// fields.
    /// </summary>
    [SwfAsset("Flash/PlayerProfileMenu.swf")]
    public class StatsListItem : SwfMovieClip
    {

        public StatsHeaderTextField TF;
        public StatsItemTitleTextField TitleTF;
        public StatsItemAmountTextField AmountTF;
    }

    /// <summary>
    /// Side panel grouping the scrollable StatsList, its title text field and a CloseButton.
    /// </summary>
    [SwfAsset("Flash/PlayerProfileMenu.swf")]
    public class StatsPanel : SwfMovieClip
    {

        public StatsList List;
        public SidePanelTitleTextField TitleTF;
        public CloseButton CloseBtn;
    }

    [SwfAsset("Flash/PlayerProfileMenu.swf")]
    public class TriviaButton : SwfButtonSimple
    {
    }

    public class PowerLabelTextField : SwfTextfield
    {
    }
}
