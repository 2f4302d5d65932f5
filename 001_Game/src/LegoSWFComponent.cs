/*
 * Engine UI component that hosts the root SWF node. It adds topmost rendering, orientation polling
 * and focus handling to the base component. The draw callbacks of display objects registered as
 * topmost, and of all their descendants, are moved to the end of the render list. A looping manual
 * timer, advanced only in play-mode updates, polls the orientation. When the orientation changes,
 * it cancels button presses, refreshes the layout and raises OnOrientationChanged. Regaining app
 * focus also cancels all button presses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using static Ixtarex.Engine.SWFComponent;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Common;
using Ixtarex.Util;
using Game.Utils;
using Game.Components.UI;

namespace Game
{
	[Component("UI/Lego SWF Component", false)]
	public class LegoSWFComponent : LegoSWFComponentBase
	{
		public delegate void OrientationChangedEvent(Ixtarex.Engine.MainLoop.Orientation previous, Ixtarex.Engine.MainLoop.Orientation current);
		public event OrientationChangedEvent OnOrientationChanged;
		public event EventHandler OnPreUpdate;
		
		private UserInterface.ManualTimer mOrientationTimer = new UserInterface.ManualTimer(100);
		private Ixtarex.Engine.MainLoop.Orientation mCurrentOrientation = default(Ixtarex.Engine.MainLoop.Orientation);

		/// <summary>
		/// Always false. It drives the EnabledIf attribute on RootClassName, whose value the
		/// constructor sets.
		/// </summary>
		private bool RootClassNameEnabled
		{
			get
			{
				return false;
			}
		}

		[EnabledIf("RootClassNameEnabled")]
		public new string RootClassName
		{
			get
			{
				return base.RootClassName;
			}
			set
			{
				base.RootClassName = value;
			}
		}

		private List<DisplayObject> mRenderTopMost = new List<DisplayObject>();

		/// <summary>
		/// Holds at most one subscriber. A second subscribe is logged as an error and ignored until
		/// UnsubscribeAddToTopMost clears the slot.
		/// </summary>
		private Action<DisplayObject> mOnAddedToTopmost;

		public void SubscribeAddToTopMost(Action<DisplayObject> callback)
		{
			if(mOnAddedToTopmost == null)
				mOnAddedToTopmost = callback;
			else
				LogUtils.Error("Tried to subscribe to a method that should be unique");
		}

		public void UnsubscribeAddToTopMost()
		{
			mOnAddedToTopmost = null;
		}

		/// <summary>
		/// Forwards to TouchManager's HOLD_DELAY rather than storing a value on this instance.
		/// </summary>
		public int HoldTriggerDelayMS
		{
			get {return TouchManager.HOLD_DELAY; }
			set { TouchManager.HOLD_DELAY = value; }
		}

		public LegoSWFComponent()
			: base()
		{
			RootClassName = "Game.Components.UI.UIRootNode";
			
			// The looping timer calls OnOrientationCheck. It is started in OnPostStart and
			// advanced only from OnUpdate while in play mode.
			mOrientationTimer.Loops = true;
			mOrientationTimer.Callback = OnOrientationCheck;
		}

		public override void OnStart()
		{
			base.OnStart();
			
			GameApplication.Instance.World.AppFocusGained += OnFocusGained;
		}
		
		public override void OnStop()
		{
			base.OnStop();
			
			GameApplication.Instance.World.AppFocusGained -= OnFocusGained;
		}
		
		public override void OnPostStart()
		{
			base.OnPostStart();
			
			mOrientationTimer.Start();
		}
		
		public override void OnUpdate()
		{
			// Pre-update listeners, the orientation timer and the base update run only in play
			// mode. OnEditorUpdate handles every other mode.
			if(GameApplication.Instance?.World?.PlayMode == PlayMode.Playing)
			{
				if (OnPreUpdate != null)
				{
					OnPreUpdate(this, EventArgs.Empty);
				}
				mOrientationTimer.Update();
				base.OnUpdate();
			}
		}
		
		public override void OnEditorUpdate()
		{
			if(GameApplication.Instance?.World?.PlayMode != PlayMode.Playing)
			{
				base.OnEditorUpdate();
			}
		}

		public void AddToTopmostRenderList(DisplayObject displayObj)
		{
			// Duplicates are accepted, and the callback fires on every add.
			mRenderTopMost.Add(displayObj);

			if(mOnAddedToTopmost != null)
				mOnAddedToTopmost(displayObj);
		}

		public void RemoveFromTopmostRenderList(DisplayObject displayObj)
		{
			// Removes a single occurrence, so an object added twice keeps one entry.
			mRenderTopMost.Remove( mRenderTopMost.Find( o => o == displayObj ) );
		}

		public void ClearTopmostRenderList()
		{
			mRenderTopMost.Clear();
		}

		protected override List<DisplayCallback> GetRenderList()
		{
			//The default rendering order
			if( mRenderTopMost.Count == 0 )
				return base.GetRenderList();
			
			// Move any elements that should be rendered topmost to the back
			List<DisplayCallback> toMoveToTopmost = new List<DisplayCallback>();
			List<DisplayCallback> orderedList = new List<DisplayCallback>();

			// Each callback is checked against every registered object that is still on a stage,
			// matching either the object itself or a descendant of it. Both groups keep their
			// original relative order; for example, callbacks A, B, C where B is under a topmost
			// panel become A, C, B.
			for(int i = 0; i < displayCallbackList.Count; ++i)
			{
				bool isTopmost = false;
				DisplayCallback callBack = displayCallbackList[i];

				for(int j = 0; j < mRenderTopMost.Count; ++j)
				{
					DisplayObject renderTopmost = mRenderTopMost[j];
					// Registered objects with no stage are skipped but stay registered.
					if(renderTopmost.Stage != null)
					{
						if(callBack.displayObject == renderTopmost || callBack.displayObject.IsChildOf(renderTopmost))
						{
							toMoveToTopmost.Add(callBack);
							isTopmost = true;
						}
					}
				}
				
				if(!isTopmost)
				{
					orderedList.Add(callBack);
				}
			}
			
			// Rewrites the inherited list in place and returns that same list.
			displayCallbackList.Clear();
			displayCallbackList.AddRange(orderedList);
			displayCallbackList.AddRange(toMoveToTopmost);

			// Callbacks whose objects are disposed are counted in an error log and dropped before
			// the list is returned.
			DisplayCallback[] disposedCallbacks = displayCallbackList.Where( c => c.displayObject.IsDisposed ).ToArray();

			if(disposedCallbacks.Any())
			{
				LogUtils.Error(string.Format("Tried to access {0} disposed UI objects!", disposedCallbacks.Length));

				displayCallbackList.RemoveAll( o => disposedCallbacks.Contains( o ) );
			}

			return displayCallbackList;
		}

		private void OnFocusGained()
		{
			SwfInterface.SwfButtonManager.ForceCancelAll();
		}

		private void OnOrientationCheck()
		{
			Ixtarex.Engine.MainLoop.Orientation previousOrientation = mCurrentOrientation;
			Ixtarex.Engine.MainLoop.Orientation newOrientation = LayoutUtils.GetOrientation();
			
			// Work happens only on a change. The first check compares against the enum's default,
			// so starting in any other orientation raises the event once.
			if(newOrientation != mCurrentOrientation)
			{
				mCurrentOrientation = newOrientation;
				
				// Pending presses are cancelled before the layout refresh, and listeners then
				// receive the previous and new orientation.
				SwfInterface.SwfButtonManager.ForceCancelAll();
				LayoutUtils.Refresh();
				
				if(OnOrientationChanged != null)
					OnOrientationChanged(previousOrientation, mCurrentOrientation);
			}
		}
	}
}
