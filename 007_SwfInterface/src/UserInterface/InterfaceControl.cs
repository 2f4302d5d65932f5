/*
 * Declares shared UI types: cheat item kinds, a tween contract with its callback delegate, view
 * and attachment-layer interfaces, and the UILayer enum that views report.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using System.Collections.Generic;
namespace UserInterface
{
	public enum UICheatItemType
	{
		None,
		Button,
		Toggle,
		List,
		Display,
		/// <summary>
		/// Count is last, so its integer value, 5, equals the number of members before it.
		/// </summary>
		Count
	}

	public delegate void TweenDelegate( ITween tween, object param );

	public interface ITween
	{
		bool IsComplete
		{
			get;
			set;
		}

		int TagNum
		{
			get;
			set;
		}

		int Repeat
		{
			get;
			set;
		}

		DisplayObject Target
		{
			get;
			set;
		}

		void Update();
		void Kill();
	}

	public interface IDefaultAttachmentLayer
	{
		DisplayObjectContainer DefaultAttachmentLayer
		{
			get;
		}
	}

	public interface IUIView
	{
		UILayer Layer { get; }
	}


	/// <summary>
	/// Each IUIView reports one of these values through its Layer property.
	/// </summary>
	public enum UILayer
	{
		Background,
		UnderHud,
		Hud,
		Menu,
		OverHud,
		Dialogue,
		Popup,
		Tutorial,
		OverTutorial,
		Load,
		Video,
		Cheat
	}
}
