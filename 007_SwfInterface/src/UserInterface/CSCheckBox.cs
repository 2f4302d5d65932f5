/*
 * Two-state toggle sprite: each touch end flips Checked, which shows AssetOn or AssetOff and
 * raises CheckedChanged. Setting Checked refreshes the assets and raises the event even when the
 * value does not change.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface
{
	public class CSCheckBox : Sprite
	{
		#region Properties

		public Sprite AssetOff { get; } = new Sprite();
		public Sprite AssetOn { get; } = new Sprite();

		public event EventHandler CheckedChanged;

		private bool mChecked;
		public bool Checked
		{
			get
			{
				return mChecked;
			}

			set
			{
				mChecked = value;
				RefreshDisplay();
				DispatchCheckedChanged();
			}
		}

		#endregion

		#region Constructors

		public CSCheckBox()
		{
			AddChild(AssetOff);
			AddChild(AssetOn);

			TouchEnd += TouchEndHandler;

			// Shows the off asset at construction, since mChecked starts false, without raising
			// CheckedChanged.
			RefreshDisplay();
		}

		#endregion

		private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Toggle();
		}

		#region Public Interface

		/// <summary>
		/// Goes through the Checked setter, so a toggle always refreshes the display and notifies
		/// listeners.
		/// </summary>
		public virtual void Toggle()
		{
			Checked = !Checked;
		}

		#endregion
		#region Internal Functionality

		protected virtual void RefreshDisplay()
		{
			if (AssetOff != null)
			{
				AssetOff.Visible = !Checked;
			}

			if (AssetOn != null)
			{
				AssetOn.Visible = Checked;
			}
		}

		#endregion

		private void DispatchCheckedChanged()
		{
			CheckedChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
