using System;
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Events;

namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// Represents a drag-and-drop event.
	/// </summary>
	public class DragEventArgs : EventArgs
	{
		/// <summary>
		/// Drag source.
		/// </summary>
		public IDraggable Source { get; protected set; }

		/// <summary>
		/// Drop target.
		/// </summary>
		public IDroppable Target { get; protected set; }

		/// <summary>
		/// Drop position in target's local coordinates.
		/// </summary>
		public Vector2 LocalPos { get; protected set; }

		/// <summary>
		/// Whether to accept the drag-drop.
		/// If it is not accepted, OnDragCancel() will be called on the target and the source.
		/// (Never modify this value easily, because other components may have registered event handlers to do things.)
		/// </summary>
		public bool Accept { get; set; }

		/// <summary>
		/// Data given by drag source.
		/// </summary>
		public object Data { get; protected set; }

		/// <summary>
		/// Accept starts false, so a drop is canceled unless a DragDrop handler sets it to true.
		/// </summary>
		public DragEventArgs(IDraggable source, IDroppable target, Vector2 localPos, object data)
		{
			Source = source;
			Target = target;
			LocalPos = localPos;
			Data = data;
		}
	}

	/// <summary>
	/// Represents a display object that operates on user interaction.
	/// Such as mouse, keyboard and other touch. It is an abstract base class
	/// for all of the interactable concrete subclasses.
	/// </summary>
	public abstract class InteractiveObject : DisplayObject, IDraggable, IDroppable, IFastAccess
	{
		/// <summary>
		/// Defines a hit test area for mouse and touch interactivity of a InteractiveObject instance.
		/// X and Y are initially zero. Will automatically fit to the bounds of Width and Height.
		/// </summary>
		[Category("Input")]
		public Rectangle HitRect {
			// Rectangle.Invalid until set, which lets the hit area follow the Width and Height
			// bounds.
			get {
				return hitRect;
			}
			set {
				hitRect = value;
				// The cached rendering depends on the hit area, so it must be rebuilt after every
				// change.
				InvalidateCache();
			}
		}

		/// <summary>
		/// Specifies a shape that is used as hit shape for user interaction.
		/// </summary>
		public Graphics HitShape { get { return hitShape ?? (hitShape = new Graphics(this)); } }

		/// <summary>
		/// Shows or hides the shape defined in HitShape as hit shape.
		/// </summary>
		[Category("Input")]
		public bool HitShapeVisible { get; set; }

		/// <summary>
		/// Specifies whether this object is in the activation area.
		/// </summary>
		[Category("Input")]
		public bool MouseEnabled { get; set; } = true;

		/// <summary>
		/// Whether this is draggable target which accepts drop.
		/// </summary>
		[Category("Input")]
		public bool AllowDrop { get; set; }

		/// <summary>
		/// Whether or not is holdable.
		/// </summary>
		public bool IsHoldable { get { return CaptureTouchHold != null || TouchHold != null; } }

		/// <summary>
		/// Current original translation.
		/// </summary>
		public Vector3 DragOriginalTranslation {
			get {
				// Outside a drag the current translation is returned, so callers need not check
				// whether a drag is in progress.
				if (dragState == null) return Translation;
				return dragState.originalTranslation;
			}
		}

		protected internal Graphics hitShape;

		private Rectangle hitRect = Rectangle.Invalid;

		public InteractiveObject()
		{
		}

		public override void Dispose()
		{
			base.Dispose();
			// Only dispose a shape that was actually created; reading HitShape here would allocate
			// one just to dispose it.
			if (hitShape != null) {
				hitShape.Dispose();
				hitShape = null;
			}
		}

		internal override bool CanHandleTouchEvents()
		{
			// MouseEnabled is switched off while this object is being dragged, so the hit test
			// under the finger finds the object beneath it instead of itself.
			return MouseEnabled;
		}

		#region Touch events

		/// <summary>
		/// Capture the touch begin event on its way up to the target.
		/// </summary>
		public event TouchEventHandler CaptureTouchBegin;

		/// <summary>
		/// The user has pressed the touch primary button over an InteractiveObject instance.
		/// </summary>
		public event TouchEventHandler TouchBegin;

		/// <summary>
		/// Dispatches this TouchEventArgs on the bubbling chain.
		/// </summary>
		/// <param name="touchEvent">The event to be dispatched.</param>
		public void DispatchBeginTouch(TouchEventArgs touchEvent)
		{
			// Capture handlers run on the way down to this object, then the bubbling handlers run
			// on the way back up.
			DispatchCaptureEvent(target => (target as InteractiveObject).CaptureTouchBegin,
				target => (target as InteractiveObject).TouchBegin, this, touchEvent);
		}

		/// <summary>
		/// Capture the touch end event on its way up to the target.
		/// </summary>
		public event TouchEventHandler CaptureTouchEnd;

		/// <summary>
		/// The user has released the touch primary button over an InteractiveObject instance.
		/// </summary>
		public event TouchEventHandler TouchEnd;

		/// <summary>
		/// Dispatches this TouchEventArgs on the bubbling chain.
		/// </summary>
		/// <param name="touchEvent">The event to be dispatched.</param>
		public void DispatchTouchEnd(TouchEventArgs touchEvent)
		{
			DispatchCaptureEvent(target => (target as InteractiveObject).CaptureTouchEnd,
				target => (target as InteractiveObject).TouchEnd, this, touchEvent);
		}

		/// <summary>
		/// Capture the touch move event on its way up to the target.
		/// </summary>
		public event TouchEventHandler CaptureTouchMove;

		/// <summary>
		/// The user has moved touch over an InteractiveObject instance.
		/// </summary>
		public event TouchEventHandler TouchMove;

		/// <summary>
		/// Dispatches this TouchEventArgs on the bubbling chain.
		/// </summary>
		/// <param name="touchEvent">The event to be dispatched.</param>
		public void DispatchTouchMove(TouchEventArgs touchEvent)
		{
			DispatchCaptureEvent(target => (target as InteractiveObject).CaptureTouchMove,
				target => (target as InteractiveObject).TouchMove, this, touchEvent);
		}

		/// <summary>
		/// Capture the touch tap event on its way up to the target.
		/// </summary>
		public event TouchEventHandler CaptureTouchTap;

		/// <summary>
		/// The user has tapped touch over an InteractiveObject instance.
		/// </summary>
		public event TouchEventHandler TouchTap;

		/// <summary>
		/// Dispatches this TouchEventArgs on the bubbling chain.
		/// </summary>
		/// <param name="touchEvent">The event to be dispatched.</param>
		public void DispatchTouchTap(TouchEventArgs touchEvent)
		{
			DispatchCaptureEvent(target => (target as InteractiveObject).CaptureTouchTap,
				target => (target as InteractiveObject).TouchTap, this, touchEvent);
		}

		/// <summary>
		/// Capture the touch hold event on its way up to the target.
		/// </summary>
		public event TouchEventHandler CaptureTouchHold;

		/// <summary>
		/// The user has holded touch over an InteractiveObject instance.
		/// </summary>
		public event TouchEventHandler TouchHold;

		/// <summary>
		/// Dispatches this TouchEventArgs on the bubbling chain.
		/// </summary>
		/// <param name="touchEvent">The event to be dispatched.</param>
		public void DispatchTouchHold(TouchEventArgs touchEvent)
		{
			DispatchCaptureEvent(target => (target as InteractiveObject).CaptureTouchHold,
				target => (target as InteractiveObject).TouchHold, this, touchEvent);
		}

		/// <summary>
		/// Capture the touch over event on its way up to the target.
		/// </summary>
		public event TouchEventHandler CaptureTouchOver;

		/// <summary>
		/// The user has touched over an InteractiveObject instance.
		/// </summary>
		public event TouchEventHandler TouchOver;

		/// <summary>
		/// Dispatches this TouchEventArgs on the bubbling chain.
		/// </summary>
		/// <param name="touchEvent">The event to be dispatched.</param>
		public void DispatchTouchOver(TouchEventArgs touchEvent)
		{
			DispatchCaptureEvent(target => (target as InteractiveObject).CaptureTouchOver,
				target => (target as InteractiveObject).TouchOver, this, touchEvent);
		}

		/// <summary>
		/// Capture the touch out event on its way up to the target.
		/// </summary>
		public event TouchEventHandler CaptureTouchOut;

		/// <summary>
		/// The user has touched out an InteractiveObject instance.
		/// </summary>
		public event TouchEventHandler TouchOut;

		/// <summary>
		/// Dispatches this TouchEventArgs on the bubbling chain.
		/// </summary>
		/// <param name="touchEvent">The event to be dispatched.</param>
		public void DispatchTouchOut(TouchEventArgs touchEvent)
		{
			DispatchCaptureEvent(target => (target as InteractiveObject).CaptureTouchOut, 
				target => (target as InteractiveObject).TouchOut, this, touchEvent);
		}

		#endregion

		#region Focus events

		/// <summary>
		/// The object has gained focus and it is in activation area, such as mouse over and may get soft keyboard input.
		/// </summary>
		public event FocusEventHandler FocusIn;

		public void DispatchFocusIn(FocusEventArgs focusEvent)
		{
			// The null-conditional operator skips ancestors that are not InteractiveObject, unlike
			// the touch dispatchers whose casts assume every target is one.
			DispatchEvent(target => (target as InteractiveObject)?.FocusIn, this, focusEvent);
		}

		/// <summary>
		/// The object has lost focus and is no longer in activation area, such as mouse over and may get soft keyboard input.
		/// </summary>
		public event FocusEventHandler FocusOut;

		public void DispatchFocusOut(FocusEventArgs focusEvent)
		{
			DispatchEvent(target => (target as InteractiveObject)?.FocusOut, this, focusEvent);
		}

		#endregion

		#region Drag-drop

		/// <summary>
		/// Per-drag data; a non-null instance is what marks a drag as in progress.
		/// </summary>
		private class DragState
		{
			public int touchID;
			public Vector2 offset;
			public Vector3 originalTranslation;
			public object data;
			public InteractiveObject currentDropTarget;
		}

		private DragState dragState;

		public void BeginDragDrop(TouchEventArgs touchEvent, object data)
		{
			// A second begin during an active drag is ignored, so the first touch ID and offset
			// stay in use.
			if (dragState != null) return;

			dragState = new DragState();
			dragState.touchID = touchEvent.TouchID;
			// Offset between the finger and the object's origin in parent space, so the object
			// does not jump to put its origin under the finger; a touch at parent point (30,20) on
			// an object at (10,5) gives offset (20,15).
			dragState.offset = Parent.GlobalToLocal(Stage.LocalToGlobal(touchEvent.StagePos)) - new Vector2(Translation.X, Translation.Y);
			dragState.originalTranslation = Translation;
			dragState.data = data;
			// Disabled so the drop-target hit test does not find the dragged object; EndDragDrop
			// restores it to true whatever it was before.
			MouseEnabled = false;

			// Listening on the Stage keeps the drag following a finger that leaves this object's
			// bounds.
			Stage.CaptureTouchMove += Stage_CaptureTouchMove;
			Stage.CaptureTouchEnd += Stage_CaptureTouchEnd;

			RemovedFromStage += InteractiveObject_RemovedFromStage;
		}

		private void InteractiveObject_RemovedFromStage(object sender, EventArgs e)
		{
			// Handle miss end event case where when dragging the object and OnDragDrop() removed 
			// the object from Stage on hittesting.
			EndDragDrop();

			// Unsubscribed here because EndDragDrop leaves this handler attached.
			RemovedFromStage -= InteractiveObject_RemovedFromStage;
		}

		public void EndDragDrop()
		{
			if (dragState == null) return;

			// Cleared before the Stage handlers are removed; unsubscribing reads Stage, so it must
			// still be set at that point.
			MouseEnabled = true;
			dragState.currentDropTarget = null;
			dragState.data = null;
			dragState = null;

			Stage.CaptureTouchMove -= Stage_CaptureTouchMove;
			Stage.CaptureTouchEnd -= Stage_CaptureTouchEnd;
		}

		public event DragEventHandler DragEnter;

		public event DragEventHandler DragLeave;

		public event DragEventHandler DragOver;

		public event DragEventHandler DragDrop;

		public event DragEventHandler DragCancel;

		private void Stage_CaptureTouchMove(object sender, TouchEventArgs touchEvent)
		{
			// Other fingers touching during the drag must not move the object.
			if (touchEvent.TouchID != dragState.touchID) return;

			var globalPos = Stage.LocalToGlobal(touchEvent.StagePos);
			// The offset is subtracted so the grab point stays under the finger; Z is always reset
			// to 0.
			Translation = new Vector3(Parent.GlobalToLocal(globalPos) - dragState.offset, 0);

			var target = Stage.GetObjectUnderPoint(globalPos) as InteractiveObject;
			if (target != null)
				if (!target.AllowDrop || target == this) target = null;

			// Leave and enter fire only when the target changes, the old target's leave always
			// before the new target's enter.
			if (target != dragState.currentDropTarget)
			{
				if (dragState.currentDropTarget != null)
				{
					var de0 = new DragEventArgs(
						this, dragState.currentDropTarget,
						dragState.currentDropTarget.GlobalToLocal(globalPos), dragState.data);
					dragState.currentDropTarget?.OnDragLeave(de0);
					OnDragLeave(de0);
				}
				dragState.currentDropTarget = target;
				if (target != null)
				{
					var de1 = new DragEventArgs(this, target, target.GlobalToLocal(globalPos), dragState.data);
					target.OnDragEnter(de1);
					OnDragEnter(de1);
				}
			}
			// Over fires on every move, including the move that just sent enter.
			target?.OnDragOver(new DragEventArgs(this, target, target.GlobalToLocal(globalPos), dragState.data));
		}

		private void Stage_CaptureTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			if (touchEvent.TouchID != dragState.touchID) return;

			var globalPos = Stage.LocalToGlobal(touchEvent.StagePos);
			var target = Stage.GetObjectUnderPoint(globalPos) as InteractiveObject;
			// With no object under the point there is no local space, so the zero vector stands in
			// for the position.
			var relativePos = target != null ? target.GlobalToLocal(globalPos) : Vector2.Zero;
			var de = new DragEventArgs(this, target, relativePos, dragState.data);
			// AllowDrop is checked again here because the end event is hit-tested separately from
			// the last move.
			if (target != null && target.AllowDrop)
			{
				target?.OnDragDrop(de);
				OnDragDrop(de);
			}

			// Also reached when no target accepted the drop, so the source still gets a cancel;
			// the target may be null then.
			if (!de.Accept)
			{
				// A fresh args object is passed so cancel handlers do not see values changed by
				// drop handlers.
				var decline = new DragEventArgs(this, target, relativePos, de.Data);
				target?.OnDragCancel(decline);
				OnDragCancel(decline);
			}

			// Runs last so the drop and cancel handlers can still read the drag state through this
			// object.
			EndDragDrop();
		}

		public void OnDragEnter(DragEventArgs e)
		{
			DragEnter?.Invoke(this, e);
		}

		public void OnDragLeave(DragEventArgs e)
		{
			DragLeave?.Invoke(this, e);
		}

		public void OnDragOver(DragEventArgs e)
		{
			DragOver?.Invoke(this, e);
		}

		public void OnDragDrop(DragEventArgs e)
		{
			DragDrop?.Invoke(this, e);
		}

		public void OnDragCancel(DragEventArgs e)
		{
			DragCancel?.Invoke(this, e);
		}
		#endregion

		#region Rendering APIs

		internal override void DoDisplay(IntPtr renderHandler, DisplayParams displayParams)
		{
		}

		internal override void DoHitShape(IntPtr renderHandler, DisplayParams displayParams)
		{
			if (hitShape != null && HitShapeVisible) 
			{
				if (displayParams.displayCallbackList != null)
				{
					// Make sure allocate 0 memory when push a DisplayCallback struct.
					displayParams.displayMode = DisplayMode.DoHitShape;
					// The callback is queued and drawn later using the hit-shape display mode set
					// just above.
					displayParams.displayCallbackList.Add(new DisplayCallback(this, displayParams));
				}
				else
				{
					// Not store cases, call render instantly.
					hitShape.DoDisplay(renderHandler, displayParams);
				}
			}
		}
		#endregion

		#region IFastAccess Methods
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// A nonzero level passes the request to the base class with one level fewer, so each
			// class in the hierarchy handles its own tokens.
			if (level != 0) { base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value); return; }
			switch (token)
			{
				// Tokens 27, 30 and 31 are read-only computed values, so setting them is silently
				// ignored.
				case 27: break;
				case 30: break;
				case 31: break;
				// Token 1 writes the field without invalidating the cache; token 26 goes through
				// the property and does invalidate it.
				case 1: hitRect = (Rectangle)value; break;
				case 2: hitShape = (Graphics)value; break;
				case 3: CaptureTouchBegin = (TouchEventHandler)value; break;
				case 4: TouchBegin = (TouchEventHandler)value; break;
				case 5: CaptureTouchEnd = (TouchEventHandler)value; break;
				case 6: TouchEnd = (TouchEventHandler)value; break;
				case 7: CaptureTouchMove = (TouchEventHandler)value; break;
				case 8: TouchMove = (TouchEventHandler)value; break;
				case 9: CaptureTouchTap = (TouchEventHandler)value; break;
				case 10: TouchTap = (TouchEventHandler)value; break;
				case 11: CaptureTouchHold = (TouchEventHandler)value; break;
				case 12: TouchHold = (TouchEventHandler)value; break;
				case 13: CaptureTouchOver = (TouchEventHandler)value; break;
				case 14: TouchOver = (TouchEventHandler)value; break;
				case 15: CaptureTouchOut = (TouchEventHandler)value; break;
				case 16: TouchOut = (TouchEventHandler)value; break;
				case 17: FocusIn = (FocusEventHandler)value; break;
				case 18: FocusOut = (FocusEventHandler)value; break;
				case 19: DragEnter = (DragEventHandler)value; break;
				case 20: DragLeave = (DragEventHandler)value; break;
				case 21: DragOver = (DragEventHandler)value; break;
				case 22: DragDrop = (DragEventHandler)value; break;
				case 23: DragCancel = (DragEventHandler)value; break;
				case 24: dragState = (DragState)value; break;
				case 25: MouseEnabled = (bool)value; break;
				case 26: HitRect = (Rectangle)value; break;
				case 28: HitShapeVisible = (bool)value; break;
				case 29: AllowDrop = (bool)value; break;
				default: throw new FastAccessException(token);
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0) return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			switch (token)
			{
				case 1: return hitRect;
				case 2: return hitShape;
				case 3: return CaptureTouchBegin;
				case 4: return TouchBegin;
				case 5: return CaptureTouchEnd;
				case 6: return TouchEnd;
				case 7: return CaptureTouchMove;
				case 8: return TouchMove;
				case 9: return CaptureTouchTap;
				case 10: return TouchTap;
				case 11: return CaptureTouchHold;
				case 12: return TouchHold;
				case 13: return CaptureTouchOver;
				case 14: return TouchOver;
				case 15: return CaptureTouchOut;
				case 16: return TouchOut;
				case 17: return FocusIn;
				case 18: return FocusOut;
				case 19: return DragEnter;
				case 20: return DragLeave;
				case 21: return DragOver;
				case 22: return DragDrop;
				case 23: return DragCancel;
				case 24: return dragState;
				case 25: return MouseEnabled;
				case 26: return HitRect;
				case 27: return HitShape;
				case 28: return HitShapeVisible;
				case 29: return AllowDrop;
				case 30: return DragOriginalTranslation;
				case 31: return IsHoldable;
				default: throw new FastAccessException(token);
			}
		}
		#endregion
	}
}
