/*
 * Controls the build-sequence overlay: a progress scrubber, a skip button and a swipe tutorial
 * during the build, then replay and rotation controls, box art, set details with tags, and a
 * builder-secret reveal at the end. OnSetupView must run first: it creates and anchors the
 * controls, sets IsInit, and hides everything; every public method checks IsInit before touching
 * the view. StoreId must be set before the ending or set info is shown, because those methods look
 * up the set's data by it. Tags and the set-info timeline are chained through a shared action
 * queue that timeline frame scripts drain one step at a time. Button taps are forwarded to the
 * public events.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Layout;
using Game.Utils;
using Common;

using static UserInterface.UIUtils;
using static SwfInterface.SwfTextfield;
using static UserInterface.TagUtils;

using System;
using System.Linq;
using System.Collections.Generic;
using UserInterface;

namespace Game.Components
{
	[UI.AssociatedView(typeof(SwfInterface.BuildSequence.SwfBuildSequenceMenuView))]
	public class BuildSequenceMenuController : UI.MenuController
	{
		/// <summary>
		/// Tag shared by every ending fade tween, so KillAllByTag can cancel in-flight fades as a
		/// group.
		/// </summary>
		private const int kEndingTag = 354930543;
		/// <summary>
		/// Fade duration for the ending controls; ToggleEndingVisibility uses 0 when animate is
		/// false, so the fade completes at once.
		/// </summary>
		private const int kAnimationTimeMS = 200;
		
		public event Action OnSkipClicked;
		public event Action OnReplayClicked;
		public event Action OnComplete;
		
		/// <summary>
		/// Assigned in OnSetupView by casting the view it receives.
		/// </summary>
		private SwfInterface.BuildSequence.SwfBuildSequenceMenuView mView { get; set; }
		private SwfInterface.BuildSequence.SkipButton SkipBtn { get; set; }
		private SwfInterface.BuildSequence.TutorialWidget Widget { get; set; }
		private SwfInterface.BuildSequence.ReplayButton ReplayBtn { get; set; }
		private SwfInterface.BuildSequence.RotationVisuals Arrows { get; set; }
		
		/// <summary>
		/// True between OnSetupView and the view's Pop event. Public methods refuse to run while
		/// false, and the Setup helpers return early while true, so they only build controls once.
		/// </summary>
		public bool IsInit { get; private set; } = false;
		
		/// <summary>
		/// Setting Position before initialization only stores it, because UpdatePosition returns
		/// until IsInit is true.
		/// </summary>
		private float mPosition = 0f;
		[Ixtarex.Util.Range(0d, 1d)]
		public float Position
		{
			get => mPosition;
			set
			{
				mPosition = value;
				UpdatePosition();
			}
		}
		
		public string StoreId { get; set; }
		
		/// <summary>
		/// Resolved once, when the controller is constructed, from the running game application's
		/// world.
		/// </summary>
		private LocalizationComponent LocalizationManager { get; } = GameApplication.Instance.World.GetLocalization();
		
		public void ToggleButtonVisibility(bool visible)
		{
			if (!IsInit)
			{
				LogUtils.Error("Can't call this function before initialization.");
				return;
			}
			
			SkipBtn.Visible = visible;
		}
		
		public void ToggleTimelineVisibility(bool visible)
		{
			if (!IsInit)
			{
				LogUtils.Error("Can't call this function before initialization.");
				return;
			}
			
			mView.Scrubber.Visible = visible;
			mView.ScrubberBG.Visible = visible;
		}
		
		public void ToggleWidgetVisibility(bool visible)
		{
			if (!IsInit)
			{
				LogUtils.Error("Can't call this function before initialization.");
				return;
			}
			
			Widget.Visible = visible;
		}
		
		/// <summary>
		/// Cancels any pending ending fades first, so a new show or hide does not race an older
		/// one. Showing makes the controls visible and then fades alpha up; hiding fades alpha down
		/// and sets Visible false only when the tween completes.
		/// </summary>
		public void ToggleEndingVisibility(bool visible, bool animate = true)
		{
			if (!IsInit)
			{
				LogUtils.Error("Can't call this function before initialization.");
				return;
			}
			
			TweenMax.KillAllByTag(kEndingTag);
			int animationTimeMS = animate? kAnimationTimeMS : 0;
			
			if (visible)
			{
				// The set lookup below and in ShowBoxInfo needs a StoreId, so showing without one
				// logs and does nothing.
				if (String.IsNullOrEmpty(StoreId))
				{
					LogUtils.Error($"StoreId is not set. Please set it before calling this function.");
					return;
				}
				
				ReplayBtn.Visible = true;
				Arrows.Visible = true;
				TweenLite.To(ReplayBtn, animationTimeMS, new TweenLiteArgs() { Alpha = 1f }, kEndingTag);
				TweenLite.To(Arrows, animationTimeMS, new TweenLiteArgs() { Alpha = 1f }, kEndingTag);
				
				{
					SetItem SetUnlocked = GameDatabase.Instance.TryGetSetItem(StoreId);
					LogUtils.Assert(SetUnlocked != null, $"Unable to get SetItem for -> {StoreId}.");
					
					if (SetUnlocked != null)
					{
						string SetName = LocalizationManager.FormatString(SetUnlocked.SetNameLoc);
						string str2 = LocalizationManager.FormatString("YOU BUILT<br/>{0}", SetName).ToUpper();
						Arrows.GotoAndPlay("Start");
					}
				}
				
				// Box art is shown only on the visible path; hiding the ending leaves box info as
				// it is.
				ShowBoxInfo(visible, animate);
			}
			else
			{
				TweenLite.To(ReplayBtn, animationTimeMS, new TweenLiteArgs() { Alpha = 0f, OnComplete = (tween, param) => tween.Target.Visible = false }, kEndingTag);
				TweenLite.To(Arrows, animationTimeMS, new TweenLiteArgs() { Alpha = 0f, OnComplete = (tween, param) => tween.Target.Visible = false }, kEndingTag);
			}
		}
		
		/// <summary>
		/// Fills one of two box panels from the set's data: sets whose ThemeLogo is Legoland use
		/// the alternative box art and logo, all others use BoxInfo. When animate is false, each
		/// panel jumps to its last frame instead of playing. A screen flash is added whether
		/// visible is true or false.
		/// </summary>
		public void ShowBoxInfo(bool visible, bool animate)
		{
			if (!IsInit)
			{
				LogUtils.Error("Can't call this function before initialization.");
				return;
			}
			
			if (visible)
			{
				SetItem SetUnlocked = GameDatabase.Instance.TryGetSetItem(StoreId);
				LogUtils.Assert(SetUnlocked != null, $"Unable to get SetItem for -> {StoreId}.");
				
				if (SetUnlocked != null)
				{
					if (SetUnlocked.ThemeLogo == ThemeLogo.Legoland)
					{
						mView.BoxInfo.Visible = false;
						
						// The enum name, lowercased, selects the banner image; for Legoland the
						// path ends in lego_logo_legoland.png.
						string themeLogoStr = SetUnlocked.ThemeLogo.ToString().ToLower();
						mView.AlternativeBoxArt.ThemeBanner.SwapImage($"Menus/images/sets/setBuild/lego_logo_{themeLogoStr}.png", MovieClipScaleMode.ConstrainAll);
						// Number, year and piece count are raw values, so localization is turned
						// off for those fields before their text is set.
						mView.AlternativeBoxArt.IdTF.IsLocalized = false;
						mView.AlternativeBoxArt.IdTF.SetText($"{SetUnlocked.Number}");
						mView.AlternativeBoxArt.MadeInTF.SetText("Made In");
						mView.AlternativeBoxArt.YearTF.IsLocalized = false;
						mView.AlternativeBoxArt.YearTF.SetText($"{SetUnlocked.YearReleased}");
						mView.AlternativeBoxArt.NumOfPiecesTF.IsLocalized = false;
						mView.AlternativeBoxArt.NumOfPiecesTF.SetText($"{SetUnlocked.Pieces}");
						mView.AlternativeBoxArt.PiecesTF.SetText("PCS");
						
						mView.AlternativeBoxArt.Visible = visible;
						mView.AlternativeLegoLogo.Visible = visible;

						if (animate)
						{
							mView.AlternativeLegoLogo.Play();
							mView.AlternativeBoxArt.Play();
						}
						else
						{
							mView.AlternativeLegoLogo.GotoAndStop(mView.AlternativeLegoLogo.TotalFrames - 1);
							mView.AlternativeBoxArt.GotoAndStop(mView.AlternativeBoxArt.TotalFrames - 1);
						}
					}
					else
					{
						mView.AlternativeBoxArt.Visible = false;
						mView.AlternativeLegoLogo.Visible = false;

						string themeLogoStr = SetUnlocked.ThemeLogo.ToString().ToLower();
						mView.BoxInfo.ThemeBanner.SwapImage($"Menus/images/sets/setBuild/lego_logo_{themeLogoStr}.png", MovieClipScaleMode.ConstrainAll);
						mView.BoxInfo.IdTF.IsLocalized = false;
						mView.BoxInfo.IdTF.SetText($"{SetUnlocked.Number}");
						mView.BoxInfo.MadeInTF.SetText("Made In");
						mView.BoxInfo.YearTF.IsLocalized = false;
						mView.BoxInfo.YearTF.SetText($"{SetUnlocked.YearReleased}");
						mView.BoxInfo.NumOfPiecesTF.IsLocalized = false;
						mView.BoxInfo.NumOfPiecesTF.SetText($"{SetUnlocked.Pieces}");
						mView.BoxInfo.PiecesTF.SetText("PCS");
						
						mView.BoxInfo.Visible = visible;

						if (animate)
						{
							mView.BoxInfo.Play();
						}
						else
						{
							mView.BoxInfo.GotoAndStop(mView.BoxInfo.TotalFrames - 1);
						}
					}
				}
			}
			
			var screenFlash = new SwfInterface.BuildSequence.ScreenFlash();
			// Inserting at index NumChildren puts the flash above every other child of the view.
			mView.AddChildAt(screenFlash, mView.NumChildren);
			
			// The last-frame script removes the flash once it has played through, so each call's
			// flash cleans itself up.
			screenFlash.AddFrameScript(screenFlash.TotalFrames - 1, RemoveScreenFlash);
			screenFlash.LegoAnchor(HorizontalAnchor.STRETCH, 0f);
			screenFlash.LegoAnchor(VerticalAnchor.STRETCH, 0f);
			screenFlash.Play();
		}
		
		private void RemoveScreenFlash(MovieClip mc)
		{
			// The frame script is removed before the clip is detached, so the callback does not
			// stay on the clip.
			mc.RemoveFrameScript(mc.TotalFrames - 1);
			mView.RemoveChild(mc);
		}
		
		/// <summary>
		/// Fills the set-info panel and lays out one tag per tag type. Each tag is only queued
		/// here; when animate is true the timeline reveals the tags one by one, and otherwise the
		/// queue is drained immediately.
		/// </summary>
		public void ShowSetInfo(bool visible, bool animate)
		{
			if (!IsInit)
			{
				LogUtils.Error("Can't call this function before initialization.");
				return;
			}
			
			mView.SetInfo.Visible = visible;
			
			if (visible)
			{
				if (String.IsNullOrEmpty(StoreId))
				{
					LogUtils.Error($"StoreId is not set. Please set it before calling this function.");
					return;
				}
				
				SetItem SetUnlocked = GameDatabase.Instance.TryGetSetItem(StoreId);
				LogUtils.Assert(SetUnlocked != null, $"Unable to get SetItem for -> {StoreId}.");
				
				if (SetUnlocked != null)
				{
					mView.SetInfo.TitleTF.SetText(SetUnlocked.SetNameLoc);
					mView.BuildSecret.Talisman.Image.SwapImage(SetUnlocked.GetFullTalismanFlatPath(), MovieClipScaleMode.ConstrainAll);
					// Tags start 15 units below the bottom of the title text.
					mView.SetInfo.Tags.Y = mView.SetInfo.TitleTF.Y + mView.SetInfo.TitleTF.Height + 15f;
					float parentWidth = mView.SetInfo.Tags.Width;
					
					float tagX = 0f;
					int i = 0;
					float tagY = 0f;
					float tagHeight = 0f;
					// Walks every TagTypes value in declaration order and takes the set's first
					// tag of each type, so a type appears at most once.
					var types = Enum.GetValues(typeof(TagData.TagTypes)).Cast<TagData.TagTypes>();
					foreach (var type in types)
					{
						TagData tagData = GetTagWithType(SetUnlocked.Tags, type).FirstOrDefault();
						if (tagData == null)
						{
							continue;
						}
						
						var tag = CreateTag(tagData);
						
						// i counts tags on the current row; the fourth tag (i == 3) moves down one
						// row, by the tag's height plus 3, and restarts the count. With 23-unit
						// tags, the fourth tag gets tagY 26.
						if (i > 2)
						{
							tagY += tag.Height + 3f;
							i = 0;
						}
						
						// A tag that would overrun the panel's width restarts at the left edge.
						if (tagX + tag.Width > parentWidth)
						{
							tagX = 0f;
						}
						
						var cont = new SwfInterface.BuildSequence.TagAnimationContainer();
						cont.X = mView.SetInfo.Tags.X + tagX;
						cont.Y += tagY;
						// Centers the tag horizontally on its container's origin, which the
						// container's X then positions.
						tag.X = -tag.Width / 2f;
						tag.Y = -11.5f;
						
						tagX += tag.Width + 5f;
						// Records the bottom edge of the latest tag, so the description can be
						// placed below all the tags.
						tagHeight = tagY + tag.Height;
						++i;
						
						// Deferred so tags appear in sequence. Each action attaches its container,
						// plays it, and at frame 10 calls SpawnNextTag_FrameScript to start the
						// next queued action. The null check skips work if the view is gone by
						// then.
						mTagActions.Enqueue(() =>
						{
							if (mView != null)
							{
								mView.SetInfo.Tags.AddChild(cont);
								cont.TagContainer.AddChild(tag);
								cont.Play();
								cont.AddFrameScript(10, SpawnNextTag_FrameScript);
							}
						});
					}
					
					// Formats 0xFFFFFF as hex, giving the color string #ffffff for the description
					// text.
					mView.SetInfo.DescriptionTF.SetText(SetUnlocked.SetDescLoc, $"#{0xFFFFFFu.ToString("x")}");
					mView.SetInfo.DescriptionTF.Y = mView.SetInfo.Tags.Y + tagHeight;
					
					mView.BuildSecret.UnlockedTF.SetText(Localization.ENTRY.TITLE_UNLOCKED);
					mView.BuildSecret.TF.SetText(SetUnlocked.Abilities[0].NameLoc);
				}
			}
			
			// When animated, the panel plays until its "ShowDescription" label, where
			// Resume_FrameScript pauses it while the tags spawn. Its last frame then starts the
			// builder secret through StartBuildSecret.
			if (animate)
			{
				mView.SetInfo.LoopTimeline = false;
				mView.SetInfo.Play();
				mView.SetInfo.AddFrameScript("ShowDescription", Resume_FrameScript);
			}
			else
			{
				// Runs every queued tag action at once; each container's frame-10 script later
				// finds the queue empty and does nothing.
				while (mTagActions.Count > 0)
				{
					SpawnNextTag();
				}
				mView.SetInfo.GotoAndStop(mView.SetInfo.TotalFrames - 1);
			}
		}
		
		/// <summary>
		/// Pauses the panel and queues its resume behind every tag already queued, so the timeline
		/// continues only after the last tag has spawned; then starts the first tag.
		/// </summary>
		private void Resume_FrameScript(MovieClip clip)
		{
			clip.Stop();
			mTagActions.Enqueue(() => { clip?.Play(); });
			SpawnNextTag();
		}
		
		/// <summary>
		/// FIFO of pending tag spawns plus the panel's resume step, shared by ShowSetInfo and the
		/// frame scripts. Each SpawnNextTag call runs one entry.
		/// </summary>
		Queue<System.Action> mTagActions = new Queue<System.Action>();
		private void SpawnNextTag_FrameScript(MovieClip clip)
		{
			clip.Stop();
			SpawnNextTag();
		}
		
		/// <summary>
		/// Does nothing on an empty queue, so extra frame-script calls are harmless.
		/// </summary>
		private void SpawnNextTag()
		{
			if (mTagActions.Count > 0)
			{
				var action = mTagActions.Dequeue();
				action.Invoke();
			}
		}
		
		/// <summary>
		/// Each show restarts the reveal from frame 0 and plays it once without looping.
		/// </summary>
		public void ToggleBuilderSecret(bool visible)
		{
			if (!IsInit)
			{
				LogUtils.Error("Can't call this function before initialization.");
				return;
			}
			
			mView.BuildSecret.Visible = visible;
			if (visible)
			{
				mView.BuildSecret.LoopTimeline = false;
				mView.BuildSecret.GotoAndStop(0);
				mView.BuildSecret.Play();
			}
		}
		
		/// <summary>
		/// Returns Vector2.NaN before initialization; callers should test for that before using the
		/// result as screen coordinates.
		/// </summary>
		public Vector2 GetTilePosition()
		{
			if (!IsInit)
			{
				return Vector2.NaN;
			}
			
			return mView.BuildSecret.Talisman.LocalToGlobal(Vector2.Zero);
		}

		/// <summary>
		/// The Setup helpers must run while IsInit is still false, since each returns early
		/// otherwise. The Toggle calls must come after IsInit is set, since they refuse to run
		/// before it.
		/// </summary>
		protected override void OnSetupView(IUIView view)
		{
			mView = view as SwfInterface.BuildSequence.SwfBuildSequenceMenuView;
			mView.MouseEnabled = mView.MouseChildren = false;
			
			// The track spans 95% of the scaled screen width and starts at half the remaining 5%,
			// which centers it. For a 1000-wide screen: width 950, X 25.
			mView.ScrubberBG.ResizeWidth(UI.UIRootNode.Instance.ScaledBounds.Width * 0.95f);
			mView.ScrubberBG.X = UI.UIRootNode.Instance.ScaledBounds.Width * 0.05f / 2f;
			mView.Scrubber.LegoAnchor(VerticalAnchor.TOP, 34f);
			mView.ScrubberBG.LegoAnchor(VerticalAnchor.TOP, 34f);
			
			mView.LegoAnchor(HorizontalAnchor.STRETCH, 0f);
			mView.LegoAnchor(VerticalAnchor.STRETCH, 0f);
			
			// Pop triggers teardown of the controls that live outside this view.
			mView.Pop += OnViewDestroyed;
			
			UpdatePosition();
			SetupSkipButton();
			SetupBoxInfo();
			SetupSetInfo();
			SetupWidget();
			SetupReplayButton();
			SetupRotation();
			SetupBuilderSecret();
			
			IsInit = true;
			
			ToggleButtonVisibility(false);
			ToggleTimelineVisibility(false);
			ToggleWidgetVisibility(false);
			ToggleEndingVisibility(false, false);
			ToggleBuilderSecret(false);
		}
		
		private void SetupSkipButton()
		{
			if (IsInit)
			{
				return;
			}
			
			SkipBtn = new SwfInterface.BuildSequence.SkipButton();
			// Added to the root's UnderHud layer rather than to the view, so OnViewDestroyed
			// removes it explicitly.
			UI.UIRootNode.Instance.AddToLayer(UILayer.UnderHud, SkipBtn);
			SkipBtn.LegoAnchor(HorizontalAnchor.LEFT, 24f);
			SkipBtn.LegoAnchor(VerticalAnchor.BOTTOM, 24f);
			SkipBtn.ButtonTap += OnSkipTapped;
		}
		
		private void SetupBoxInfo()
		{
			if (IsInit)
			{
				return;
			}
			
			mView.BoxInfo.LegoAnchor(HorizontalAnchor.RIGHT, 34f);
			mView.BoxInfo.LegoAnchor(VerticalAnchor.BOTTOM, 34f);
			mView.AlternativeBoxArt.LegoAnchor(HorizontalAnchor.RIGHT, 0);
			mView.AlternativeBoxArt.LegoAnchor(VerticalAnchor.BOTTOM, 0);
			
			mView.BoxInfo.LegoIcon.SwapImage("Menus/images/sets/setBuild/lego_logo.png", MovieClipScaleMode.ConstrainAll);
			mView.AlternativeLegoLogo.LegoIcon.SwapImage("Menus/images/sets/setBuild/lego_logo.png", MovieClipScaleMode.ConstrainAll);
			
			mView.AlternativeLegoLogo.Visible = false;
			mView.AlternativeBoxArt.Visible = false;
			mView.BoxInfo.Visible = false;
			
			// Panels are parked on frame 0 with looping off, so ShowBoxInfo can either play them
			// once or jump to their last frame.
			mView.AlternativeBoxArt.GotoAndStop(0);
			mView.BoxInfo.GotoAndStop(0);
			mView.AlternativeLegoLogo.GotoAndStop(0);
			
			mView.AlternativeBoxArt.LoopTimeline = false;
			mView.BoxInfo.LoopTimeline = false;
			mView.AlternativeLegoLogo.LoopTimeline = false;
			
			mView.AlternativeLegoLogo.LegoAnchor(VerticalAnchor.BOTTOM, 34f);
			mView.AlternativeLegoLogo.LegoAnchor(HorizontalAnchor.LEFT, 34f);
		}
		
		private void SetupSetInfo()
		{
			if (IsInit)
			{
				return;
			}
			
			mView.SetInfo.LegoAnchor(HorizontalAnchor.LEFT, 34f);
			mView.SetInfo.LegoAnchor(VerticalAnchor.BOTTOM, 172f);
			
			mView.SetInfo.Visible = false;
			mView.AlternativeBoxArt.Visible = false;
			mView.AlternativeLegoLogo.Visible = false;
			
			mView.SetInfo.GotoAndStop(0);
			mView.SetInfo.LoopTimeline = false;
			// Reaching the panel's last frame stops it and starts the builder secret.
			mView.SetInfo.AddFrameScript(mView.SetInfo.TotalFrames - 1, StartBuildSecret);
		}
		
		/// <summary>
		/// Removes the last-frame script from SetInfo whichever clip is passed. Because
		/// SetupSetInfo registers it only once, only the first full playback starts the builder
		/// secret.
		/// </summary>
		private void GenericStopMC(MovieClip mc)
		{
			mc.Stop();
			mView.SetInfo.RemoveFrameScript(mView.SetInfo.TotalFrames - 1);
		}
		
		private void StartBuildSecret(MovieClip mc)
		{
			GenericStopMC(mc);
			
			ToggleBuilderSecret(true);
		}
		
		private void SetupWidget()
		{
			if (IsInit)
			{
				return;
			}
			
			Widget = new SwfInterface.BuildSequence.TutorialWidget();
			
			// The looping timeline swaps the instruction text each time it passes these labels.
			Widget.AddFrameScript("Start", (mc) => { Widget.InstructionTF.SetText(Localization.ENTRY.SET_BUILD_SWIPE_RIGHT); });
			Widget.AddFrameScript("Dismantle", (mc) => { Widget.InstructionTF.SetText(Localization.ENTRY.SET_BUILD_SWIPE_LEFT); });
			
			Widget.MouseEnabled = Widget.MouseChildren = false;
			Widget.LoopTimeline = true;
			UI.UIRootNode.Instance.AddToLayer(UILayer.UnderHud, Widget);
			Widget.LegoAnchor(HorizontalAnchor.CENTER, 0f);
			Widget.LegoAnchor(VerticalAnchor.CENTER, 0f);
			
			Widget.MainTF.SetText(Localization.ENTRY.SET_BUILD_SWIPE_MESSAGE);
			Widget.InstructionTF.SetText(Localization.ENTRY.SET_BUILD_SWIPE_RIGHT);
			
			Widget.Play();
		}
		
		private void SetupReplayButton()
		{
			if (IsInit)
			{
				return;
			}
			
			ReplayBtn = new SwfInterface.BuildSequence.ReplayButton();
			UI.UIRootNode.Instance.AddToLayer(UILayer.UnderHud, ReplayBtn);
			ReplayBtn.LegoAnchor(HorizontalAnchor.RIGHT, 0f);
			ReplayBtn.LegoAnchor(VerticalAnchor.BOTTOM, 0f);
			ReplayBtn.ButtonTap += OnReplayTapped;
		}
		
		private void SetupRotation()
		{
			if (IsInit)
			{
				return;
			}
			
			Arrows = new SwfInterface.BuildSequence.RotationVisuals();
			// Stops the arrows at "End" so their animation plays once per GotoAndPlay("Start").
			Arrows.AddFrameScript("End", (mc) => { mc.Stop(); });
			
			Arrows.MouseEnabled = Arrows.MouseChildren = false;
			UI.UIRootNode.Instance.AddToLayer(UILayer.UnderHud, Arrows);
			Arrows.LegoAnchor(HorizontalAnchor.CENTER, 0f);
			Arrows.LegoAnchor(VerticalAnchor.TOP, 50f);
		}
		
		private void SetupBuilderSecret()
		{
			if (IsInit)
			{
				return;
			}
			
			mView.BuildSecret.Anchor(HorizontalAnchor.LEFT, 0f);
			mView.BuildSecret.Anchor(VerticalAnchor.TOP, 20f);
		}

		private void OnViewDestroyed(object sender, EventArgs e)
		{
			// Clearing IsInit first makes later public calls log and return instead of touching
			// the destroyed view. The tween kill stops pending fade callbacks from acting on the
			// removed controls.
			IsInit = false;
			TweenMax.KillAllByTag(kEndingTag);
			UI.UIRootNode.Instance.RemoveFromLayer(UILayer.UnderHud, SkipBtn);
			UI.UIRootNode.Instance.RemoveFromLayer(UILayer.UnderHud, Widget);
			UI.UIRootNode.Instance.RemoveFromLayer(UILayer.UnderHud, ReplayBtn);
			UI.UIRootNode.Instance.RemoveFromLayer(UILayer.UnderHud, Arrows);
		}
		
		/// <summary>
		/// Maps Position onto the track: maxX is the track width minus the handle width. With a
		/// 950-wide track at X 25, a 50-wide handle and Position 0.5, the handle sits at 25 + 450 =
		/// 475. The clamp keeps out-of-range values on the track.
		/// </summary>
		private void UpdatePosition()
		{
			if (!IsInit)
			{
				return;
			}
			
			float maxX = mView.ScrubberBG.Width - mView.Scrubber.Width;
			mView.Scrubber.X = mView.ScrubberBG.X + GameMath.Clamp(maxX * mPosition, 0f, maxX);
		}
		
		private void OnReplayTapped(object sender, EventArgs e)
		{
			OnReplayClicked?.Invoke();
		}
		
		private void OnSkipTapped(object sender, EventArgs e)
		{
			OnSkipClicked?.Invoke();
		}
	}
}
