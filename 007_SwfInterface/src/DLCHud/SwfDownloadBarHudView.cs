/*
 * Declares the download bar view in Flash/DownloadBarHud.swf. It holds a dots animation and two
 * fields, DownloadedTF and TitleTF, which share the DownloadedTextField type. The only other class
 * is LoopBackerNineSlice, a nine-slice.
 */
using Common;
using UserInterface;

namespace SwfInterface.DLCHud
{
    [SwfAsset("Flash/DownloadBarHud.swf")]
    public class SwfDownloadBarHudView : HudView
    {
        public DotsAnim Dots;
        public DownloadedTextField DownloadedTF;
        public DownloadedTextField TitleTF;
    }

    public class DotsAnim : SwfMovieClip { }

	[SwfAsset("Flash/DownloadBarHud.swf")]
	public class LoopBackerNineSlice : SwfNineSlice { }

    public class DownloadedTextField : SwfTextfield { }
}
