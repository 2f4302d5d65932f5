/*
 * Shows a modal carousel of picture-and-text slides and raises OnComplete once the player confirms
 * on the final slide. OnSetupView wires the arrow buttons, builds one indicator pip per slide and
 * then binds the slide list, whose item callbacks fill each slide from mInfographics by index. The
 * arrows only step the list's Value, and the list's index-changed event keeps the selected pip in
 * step. The overlay cannot close the popup, so the only close path wired here is the button on the
 * last slide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Engine.UI.Flash.Display;
using SwfInterface;
using SwfInterface.InfographicPopup;
using UserInterface;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Flash.Text;

namespace Game.Components.UI
{
	[AssociatedView(typeof(SwfInfographicPopupView))]
	public class InfographicPopupController : PopupController
	{
		/// <summary>
		/// One slide's content: the message goes to the slide's description field and ImagePath is
		/// swapped into its image placeholder.
		/// </summary>
		public class InfographicData
		{
			public string Message { get ; set; }
			[FileName("Image", "*png")]
			public string ImagePath { get ; set; }
		}

		// ================================== VARIABLES ================================== //
		private SwfInfographicPopupView	mView;
		// ================================== PROPERTIES ================================= //
		private	InfographicList				List => mView.List;
		private	PipRadio					RadioList => mView.Radio;
		private ArrowLeftButton				LeftArrow => mView.LeftBtn;
		private ArrowButton					RightArrow => mView.RightBtn;
		private readonly List<InfographicData>	mInfographics;
		private readonly string							mTitle;
		// ================================== METHODS ==================================== //
		private string					mButtonText = Localization.ENTRY.BUTTON_OK;
		/// <summary>
		/// A null params array becomes an empty list, otherwise the array is copied into a new
		/// list; null or empty button text keeps the default OK label.
		/// </summary>
		public InfographicPopupController(string title, string buttonText, params InfographicData[] rewards)
		{
			this.mTitle = title;
			this.mInfographics = rewards != null ? rewards.ToList() : new List<InfographicData>();
			if (!string.IsNullOrEmpty(buttonText))
				this.mButtonText = buttonText;
		}

		/// <summary>
		/// The caller's list is stored by reference, not copied, so it must not be changed while
		/// the popup is showing.
		/// </summary>
		public InfographicPopupController(string title, string buttonText, List<InfographicData> rewards)
		{
			this.mTitle = title;
			this.mInfographics = rewards ?? new List<InfographicData>();
			if (!string.IsNullOrEmpty(buttonText))
				this.mButtonText = buttonText;
		}

		protected override void OnSetupView(IUIView view)
		{
			mView = view as SwfInfographicPopupView;
			mView.HAnchor = HorizontalAnchor.CENTER;
			mView.VAnchor = VerticalAnchor.MIDDLE;
			mView.OverlayCloseable = false;
			mView.BG.Border = new SwfNineSlice.BorderParams()
			{
				Bottom = 0.3f,
				Top = 0.68f,
				Left = 0.48f,
				Right = 0.48f
			};
			mView.TitleTF.SetText(mTitle);
			LeftArrow.ButtonTap	+= OnLeftArrowTapped;
			RightArrow.ButtonTap += OnRightArrowTapped;
			// The pips are built before the list is initialised, so they already exist by name
			// when the index-changed handler looks one up.
			InitRadio();
			InitList();
		}

		private void InitList()
		{
			var layout = new HorizontalLayout();
			List.Init(typeof(InfographicItem), layout, true);
			List.OnItemSet += OnItemSet;
			List.OnItemRemoved += OnItemRemoved;
			List.OnIndexChanged += OnListIndexChanged;
			List.DataLength = mInfographics.Count;
		}
		
		private void InitRadio()
		{
			// The pips only display the position; with mouse input off, they cannot be tapped to
			// jump between slides.
			RadioList.MouseEnabled = false;
			RadioList.MouseChildren = false;
			RadioList.ClearButtons();
			for(int i = 0; i < mInfographics.Count; i++)
			{
				var button = new PipCheckBox()
				{
					Name = $"Slide_{i}"
				};
				// Pips are placed side by side from a 10-unit offset, so with a pip width of 20
				// they land at x = 10, 30 and 50.
				button.X = (i * button.Width) + 10;
				RadioList.AddChild(button);
			}
			RadioList.UpdateButtons();
			// Centres the pip row on the background: a background 600 wide with a row 120 wide
			// gives X = 240.
			RadioList.X = (mView.BG.Width - RadioList.Width) / 2.0f;
		}
		
		private void OnItemRemoved(MovieClip sender, int index)
		{
			var item = sender as InfographicItem;
			// Undoes the subscription made in OnItemSet, so a reused item does not keep a confirm
			// handler from an earlier slide.
			item.Btn.ButtonTap -= OnConfirmClicked;
		}

		private void OnItemSet(MovieClip sender, int index)
		{
			var item = sender as InfographicItem;
			InfographicData data = mInfographics[index];
			item.Placeholder.SwapImage(data.ImagePath);
			item.DescriptionTF.SetText(data.Message);
			
			// Only the final slide shows the confirm button; with three slides, only index 2 gets
			// it and its click handler.
			item.Btn.Visible = index == List.DataLength - 1;
			if(item.Btn.Visible)
			{
				item.Btn.TF.SetText(mButtonText);
				item.Btn.ButtonTap += OnConfirmClicked;
			}
		}
		
		private void OnLeftArrowTapped(object sender, EventArgs e)
		{
			List.Value--;
		}
		
		private void OnRightArrowTapped(object sender, EventArgs e)
		{
			List.Value++;
		}
		
		private void OnListIndexChanged(int previous, int current)
		{
			// Pips are found by the Slide_{i} names given in InitRadio, so both places must use
			// the same name format.
			RadioList.SetSelectedButton($"Slide_{current}", false);
		}

		private void OnConfirmClicked(object sender, EventArgs e) => OnCloseTapped(sender, null);
		
		private void OnCloseTapped(object sender, TouchEventArgs e)
		{
			// OnComplete is raised after the assertion whether or not the pop succeeded.
			var result = PopIfTopmost(true);
			LogUtils.Assert(result, "Unable to pop Item Infographic Popup.");
			OnComplete?.Invoke();
		}
		
		public event Action OnComplete;
	}
}
