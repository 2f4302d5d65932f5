/*
 * Declares the stats panel's part types: a StatsList scrollable list with a ListBounds container,
 * StatsListItem rows of four text fields, and a ScrollBar made of a background and a nine-slice
 * bar. Only StatsListItem, SubtitleBackerNineSlice and the four stats text field types carry the
 * SwfAsset attribute.
 */
using UserInterface;
using SwfInterface;

namespace SwfInterface.StatsPanel
{
    public class ListBounds : SwfMovieClip
    {
    	
    }

    public class CloseButton : SwfButtonSimple
    {
        
    }

    public class StatsList : SwfScrollableList
    {
        /// <summary>
        /// mc_container is the only member StatsList adds to SwfScrollableList, and its name is
        /// kept as written.
        /// </summary>
        public ListBounds mc_container;
    }

    [SwfAsset("Flash/StatsPanel.swf")]
    public class StatsListItem : SwfMovieClip
    {
        public StatsItemSubTitleTextField SubTitleTF;
        public StatsItemTitleTextField TitleTF;
        public StatsItemAmountTextField AmountTF;
        /// <summary>
        /// TF uses StatsHeaderTextField alongside the title, subtitle and amount fields, so one
        /// item type carries both header and entry text fields.
        /// </summary>
        public StatsHeaderTextField TF;
    }

    /// <summary>
    /// This ScrollBar is a plain SwfMovieClip with a background and a nine-slice bar, and it is
    /// distinct from the same-named types in other panels.
    /// </summary>
    public class ScrollBar : SwfMovieClip
    {
        public ScrollbarBG BG;
        public ScrollbarNineSlice Bar;
    }

    public class ScrollbarBG : SwfMovieClip
    {
    	
    }

    public class PanelBackingNineSlice : SwfNineSlice
    {
    	
    }

    public class ScrollbarNineSlice : SwfNineSlice
    {
    	
    }

    [SwfAsset("Flash/StatsPanel.swf")]
    public class SubtitleBackerNineSlice : SwfNineSlice
    {
        
    }

    public class SidePanelTitleTextField : SwfTextfield
    {
    	
    }

    [SwfAsset("Flash/StatsPanel.swf")]
    public class StatsHeaderTextField : SwfTextfield
    {
        
    }

    [SwfAsset("Flash/StatsPanel.swf")]
    public class StatsItemAmountTextField : SwfTextfield
    {
        
    }

    [SwfAsset("Flash/StatsPanel.swf")]
    public class StatsItemSubTitleTextField : SwfTextfield
    {
        
    }

    [SwfAsset("Flash/StatsPanel.swf")]
    public class StatsItemTitleTextField : SwfTextfield
    {
        
    }
}
