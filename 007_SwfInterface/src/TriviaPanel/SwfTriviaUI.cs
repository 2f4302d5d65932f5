/*
 * Declares the trivia panel's part types: InfoListItem rows with a lock icon, a number icon and
 * three text fields; a ScrollBar; and a SetInfo block whose text container holds subtitle and
 * value fields. Most types add no members, and containers such as SetInfo and SetInfoTextContainer
 * nest them. The asset-attributed types include the list item, its icons and its text field types.
 */
using UserInterface;
using SwfInterface;

namespace SwfInterface.TriviaPanel
{
    public class CloseButton : SwfButtonSimple
    {
        
    }

    public class DividerBar : SwfMovieClip
    {
        
    }

    [SwfAsset("Flash/TriviaPanel.swf")]
    public class InfoListItem : SwfMovieClip
    {
        public LockIcon Lock;
        public TriviaTitleTextField TitleTF;
        public TriviaDescriptionTextField DescTF;
        public TriviaIndexTextField IndexTF;
        /// <summary>
        /// NumberIcon is typed TriviaNumber, while TriviaNumberLocked is declared below as a
        /// separate type.
        /// </summary>
        public TriviaNumber NumberIcon;
    }

    /// <summary>
    /// This StatsList adds no members, unlike the StatsPanel namespace's StatsList, which adds
    /// mc_container.
    /// </summary>
    public class StatsList : SwfScrollableList
    {
    	
    }

    [SwfAsset("Flash/TriviaPanel.swf")]
    public class LockIcon : SwfMovieClip
    {
    	
    }

    public class ScrollBar : SwfMovieClip
    {
        public ScrollbarBG BG;
        public ScrollbarNineSlice Bar;
    }

    public class ScrollbarBG : SwfMovieClip
    {
    	
    }

    public class SetIcon : SwfMovieClip
    {
    	
    }

    [SwfAsset("Flash/TriviaPanel.swf")]
    public class SetPlaceholder : SwfMovieClip
    {
    	
    }

    [SwfAsset("Flash/TriviaPanel.swf")]
    public class DividerLightBlueNineSlice : SwfNineSlice
    {
        
    }

    public class PanelBackingNineSlice : SwfNineSlice
    {
    	
    }

    public class ScrollbarNineSlice : SwfNineSlice
    {
    	
    }

    public class BioTextField : SwfTextfield
    {
    	
    }

    public class SetInfoTextField : SwfTextfield
    {
    	
    }

    public class SetSubtitleTextField : SwfTextfield
    {
    	
    }

    public class SidePanelTitleTextField : SwfTextfield
    {
    	
    }

    [SwfAsset("Flash/TriviaPanel.swf")]
    public class TriviaDescriptionTextField : SwfTextfield
    {
        
    }

    [SwfAsset("Flash/TriviaPanel.swf")]
    public class TriviaIndexTextField : SwfTextfield
    {
        
    }

    [SwfAsset("Flash/TriviaPanel.swf")]
    public class TriviaTitleTextField : SwfTextfield
    {
        
    }

    [SwfAsset("Flash/TriviaPanel.swf")]
    public class TriviaNumber : SwfMovieClip
    {
    	
    }

    [SwfAsset("Flash/TriviaPanel.swf")]
    public class TriviaNumberLocked : SwfMovieClip
    {
    	
    }

    public class SetInfo : SwfMovieClip
    {
        /// <summary>
        /// SetInfo holds the text container and an icon typed SetIcon, which has no asset
        /// attribute, unlike SetPlaceholder.
        /// </summary>
        public SetInfoTextContainer TextContainer;
        public SetIcon Icon;
    }

    public class SetInfoTextContainer : SwfMovieClip
    {
        /// <summary>
        /// The two title fields share SetSubtitleTextField and the two value fields share
        /// SetInfoTextField.
        /// </summary>
        public SetSubtitleTextField SetNumTitleTF;
        public SetInfoTextField SetNumTF;
        public SetSubtitleTextField PiecesTitleTF;
        public SetInfoTextField PiecesTF;
        /// <summary>
        /// Divider reuses DividerBar, the same type as the view's Divider field.
        /// </summary>
        public DividerBar Divider;
    }
}
