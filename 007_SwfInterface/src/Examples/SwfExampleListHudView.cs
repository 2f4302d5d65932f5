/*
 * Declares the example list view in Flash/ExampleList.swf. Its fields are an ExampleList, which
 * derives from SwfScrollableList, and a background clip. ListItem is declared apart from the
 * view's fields and pairs a title text field with a ListItemButton.
 */
using System.Collections.Generic;
using Common;
using UserInterface;

namespace SwfInterface.Examples
{
	[SwfAsset("Flash/ExampleList.swf")]
	public class SwfExampleListHudView : HudView
	{
		public ExampleList List;
		public ListBackground Background;
	}

	[SwfAsset("Flash/ExampleList.swf")]
	public class ListItemButton : SwfButtonSimple { }

	public class ListBackground : SwfMovieClip { }

	public class ExampleList : SwfScrollableList {
		}

	[SwfAsset("Flash/ExampleList.swf")]
	public class ListItem : SwfMovieClip
	{
		public ListItemTitleTextField Title;
		public ListItemButton Button;
	}

	[SwfAsset("Flash/ExampleList.swf")]
	public class ListItemTitleTextField : SwfTextfield { }
}
