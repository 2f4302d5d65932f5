/*
 * Lays out the trivia panel view as a MenuView subclass. Its List is the trivia namespace's own
 * StatsList, not the stats panel's, and Divider shares the DividerBar type with
 * SetInfoTextContainer.
 */
using UserInterface;
using SwfInterface;

namespace SwfInterface.TriviaPanel
{
    [SwfAsset("Flash/TriviaPanel.swf")]
    public class SwfTriviaPanelMenuView : MenuView
    {
        public DividerBar Divider;
        public SetInfo SetInfo;
        public BioTextField BioTF;
        public ScrollBar ScrollBar;
        public StatsList List;
        public CloseButton CloseBtn;
        public SidePanelTitleTextField TitleTF;
        public PanelBackingNineSlice BG;
    }
	
}
