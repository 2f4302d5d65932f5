/*
 * Binds an assemble popup. The root view holds a confirm button, one assembly item and a
 * background nine-slice. The assembly item shows a name, a shards count, an item placeholder and
 * an XP bar that extends SwfDelayedProgressBar with ready, fill mask, fill bar and backer
 * nine-slices. A seven-star strip and the level and title types are declared with the asset path
 * as well, and no methods are declared.
 */
using UserInterface;
namespace SwfInterface.AssemblePopup 
{
	[SwfAsset("Flash/AssemblePopup.swf")]
	public class SwfAssemblePopupView:PopupView
	{
		
				public SwfInterface.AssemblePopup.ConfirmButton Btn;
		/// <summary>
		/// The field name AssemblableItem differs from its type name AssemblyItem.
		/// </summary>
		public SwfInterface.AssemblePopup.AssemblyItem AssemblableItem;
		public SwfInterface.AssemblePopup.BGNineSlice BG;
		}

	public class AssemblyItem:SwfMovieClip
	{
		
				public SwfInterface.AssemblePopup.NameTextField NameTF;
		public SwfInterface.AssemblePopup.XpProgressBar XpBar;
		public SwfInterface.AssemblePopup.ShardsTextField ShardsTF;
		public SwfInterface.AssemblePopup.ItemContainerMovieClip Placeholder;
	}
	/// <summary>
	/// Here fill, fillbar and bg are lower-case while Ready is capitalized. C# field names are
	/// case-sensitive, so code using them must match this exact spelling.
	/// </summary>
	public class XpProgressBar : UserInterface.SwfDelayedProgressBar
	{
		
				public SwfInterface.AssemblePopup.BarShardsReadyNineSlice Ready;
		public SwfInterface.AssemblePopup.FillMaskNineSlice fill;
		public SwfInterface.AssemblePopup.FillBarNineSlice fillbar;
		public SwfInterface.AssemblePopup.BarBackerNineSlice bg;
	}
	public class BGNineSlice:SwfNineSlice
	{
		}

	public class ButtonTextField:SwfTextfield
	{
		}

	public class ConfirmButton:SwfButtonSimple
	{
		
				public SwfInterface.AssemblePopup.ButtonTextField TF;
		}

	[SwfAsset("Flash/AssemblePopup.swf")]
	public class StarContainerMovieClip:SwfMovieClip
	{
		
				public SwfInterface.AssemblePopup.StarFillMovieClip Fill;
		}

	[SwfAsset("Flash/AssemblePopup.swf")]
	public class StarFillMovieClip:SwfMovieClip
	{
		}

	/// <summary>
	/// The stars are seven separate StarContainerMovieClip fields, each exposing a Fill clip. There
	/// is no collection, so iterating over them means naming Star1 through Star7.
	/// </summary>
	[SwfAsset("Flash/AssemblePopup.swf")]
	public class StarStripMovieClip:SwfMovieClip
	{
		
				public SwfInterface.AssemblePopup.StarContainerMovieClip Star1;
		public SwfInterface.AssemblePopup.StarContainerMovieClip Star2;
		public SwfInterface.AssemblePopup.StarContainerMovieClip Star3;
		public SwfInterface.AssemblePopup.StarContainerMovieClip Star4;
		public SwfInterface.AssemblePopup.StarContainerMovieClip Star5;
		public SwfInterface.AssemblePopup.StarContainerMovieClip Star6;
		public SwfInterface.AssemblePopup.StarContainerMovieClip Star7;
	}
	[SwfAsset("Flash/AssemblePopup.swf")]
	public class GreenBGOffNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/AssemblePopup.swf")]
	public class GreenBGOnNineSlice:SwfNineSlice
	{
		}

	public class ItemContainerMovieClip:SwfMovieClip
	{
		}

	[SwfAsset("Flash/AssemblePopup.swf")]
	public class LevelBG:SwfMovieClip
	{
		}

	[SwfAsset("Flash/AssemblePopup.swf")]
	public class LockedBtnNineSlice:SwfNineSlice
	{
		}

	public class NameTextField:SwfTextfield
	{
		}

	public class BarBackerNineSlice:SwfNineSlice
	{
		}

	public class BarShardsReadyNineSlice:SwfNineSlice
	{
		}

	public class FillBarNineSlice:SwfNineSlice
	{
		}

	public class FillMaskNineSlice:SwfNineSlice
	{
		}

	public class ShardsTextField:SwfTextfield
	{
		}
	
	[SwfAsset("Flash/AssemblePopup.swf")]
	public class LevelTextField:SwfTextfield
	{
		}

	[SwfAsset("Flash/AssemblePopup.swf")]
	public class TitleTextField:SwfTextfield
	{
	}

}
