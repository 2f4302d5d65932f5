/*
 * Drives the tutorial dialogue UI: a full-screen dimming overlay whose alpha OnUpdate fades frame
 * by frame, a dialogue bubble with message and speaker name, and one or two minifigs loaded
 * asynchronously and shown through render-to-texture sprites inside the bubble. SpawnTutorialPopup
 * stores minifig ids, animations and anchors, then ShowContents rebuilds the bubble: Cleanup,
 * sizing, text, optional pop-in tween, positioning, and minifig loads whose callbacks insert the
 * RTT sprites. FadeIn and FadeOut only set fade state, and OnUpdate advances it and raises
 * OnFadeInComplete or OnFadeOutComplete. The overlay is created in OnPostStart, so the fade
 * methods need that to have run with a UIRootNode present.
 */
using System;
using Common;
using Game.Localization;
using Game.Utils;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using Newtonsoft.Json;
using SwfInterface;
using SwfInterface.TutorialDialogue;
using UserInterface;
using UserInterface.Controls.CS;

using Matrix = Ixtarex.Engine.UI.Flash.Geom.Matrix;

namespace Game.Components.UI
{
	[Component( "UI/Tutorial/TutorialUIComponent" )]
	public class TutorialUIController : GameComponent
	{
		public enum CTATextType
		{
			None,
			Tap,
			Hold
		}

		/// <summary>
		/// Tags group tweens so TweenMax.KillAllByTag can cancel them together; kPopupScaleTweenTag
		/// marks both stages of the popup scale tween.
		/// </summary>
		public const int kOverlayTweenTag = 63689316;
		public const int kPopupScaleTweenTag = 34196437;
		public const int kOverlayAnimInDuration = 150;
		public const int kOverlayAnimOutDuration = 150;
		public const int kPopupScaleUpDuration = 150;
		public const int kPopupScaleDownDuration = 200;

		private AsyncGameObjectLoader mLeftMinifigLoader;
		private AsyncGameObjectLoader mRightMinifigLoader;

		private GameObject mLeftMinifig;
		private GameObject mRightMinifig;
		/// <summary>
		/// Fade state: while isFading is set, OnUpdate adds elapsed milliseconds to mTimer and
		/// lerps the overlay alpha from mOrigin to mTarget over mDuration; 0.8 is the fade-in
		/// target alpha.
		/// </summary>
		bool isFading = false;
		int mDuration = 5000;
		float mTimer = 0f;
		float mOrigin = 0f;
		float mTarget = 0.8f;
		/// <summary>
		/// Static, so the overlay sprite is shared by every instance of this class; SpawnOverlay
		/// replaces it and DestroyOverlay clears it.
		/// </summary>
		static Sprite mTutorialOverlay =	null;
		/// <summary>
		/// An empty right store id selects the single-speaker layout in ShowContents,
		/// SetTextContents and PositionPopup.
		/// </summary>
		private String mLeftMinifigStoreId = string.Empty;
		private string mLeftMinifigAnimation = string.Empty;
        private String mRightMinifigStoreId = string.Empty;
		private string mRightMinifigAnimation = string.Empty;

		/// <summary>
		/// Chooses whose name is shown, where the name sits and which minifig sprite gets the
		/// stronger tint.
		/// </summary>
		private bool mIsRightMinifigTalking = false;

		private HorizontalAnchor hAnchor;
		private VerticalAnchor vAnchor;
		/// <summary>
		/// Kept so ShowContents can refill the message each time it rebuilds the bubble.
		/// </summary>
		private string mMessage;

		public event Action OnFadeInComplete;
		public event Action OnFadeOutComplete;
		/// <summary>
		/// Only the most recent call-to-action clip is tracked here, for PlayCTAAnimation and
		/// RemoveCTAText.
		/// </summary>
		private SwfMovieClip cta;

		/// <summary>
		/// Overshoot scale for the pop-in tween; ShowContents also sizes the bubble bounds by it so
		/// the enlarged container still fits.
		/// </summary>
		Vector2 mBigScale = new Vector2(1.1f, 1.1f);
		Vector2 mSmallScale = new Vector2(0.9f, 0.9f);

		/// <summary>
		/// Looks the component up in the application's world on each access; null when there is no
		/// GameApplication.
		/// </summary>
		public static TutorialUIController Instance
		{
			get 
			{
				GameApplication gameApplication = GameApplication.Instance;
				return ( gameApplication != null ) ? gameApplication.World.GetActiveComponent<TutorialUIController>() : null;
			}
		}

		/// <summary>
		/// The RTT containers belong to RTTManager; these return null without one, and the minifig
		/// container properties below would then throw.
		/// </summary>
		public GameObject LeftRTTContainer
		{
			get
			{
				RTTManager rttManager = World.GetActiveComponent<RTTManager>();
				return (rttManager != null) ? rttManager.LeftRTTContainer : null;
			}
		}

		public GameObject RightRTTContainer
		{
			get
			{
				RTTManager rttManager = World.GetActiveComponent<RTTManager>();
				return (rttManager != null) ? rttManager.RightRTTContainer : null;
			}
		}

		/// <summary>
		/// The loaded minifig is parented under the child named "MinifigPosition".
		/// </summary>
		public GameObject LeftMinifigContainer
		{
			get
			{
				return LeftRTTContainer.FindObject( "MinifigPosition" );
			}
		}

		public GameObject RightMinifigContainer
		{
			get
			{
				return RightRTTContainer.FindObject( "MinifigPosition" );
			}
		}

		public TutorialDialogueHudView DialogueBubble
		{
			get;
			private set;
		}

		/// <summary>
		/// The null-conditional access yields null when the RTT container is missing.
		/// </summary>
		CameraComponent LeftCamera => this.LeftRTTContainer?.GetComponent<CameraComponent>();
		CameraComponent RightCamera => this.RightRTTContainer?.GetComponent<CameraComponent>();

		RenderTargetComponent LeftRenderComponent => this.LeftRTTContainer?.GetComponent<RenderTargetComponent>();
		RenderTargetComponent RightRenderComponent => this.RightRTTContainer?.GetComponent<RenderTargetComponent>();

		/// <summary>
		/// Read only when SpawnOverlay draws the overlay, so a later change does not recolour an
		/// existing overlay.
		/// </summary>
		public Color32 OverlayColor { get; set; } = new Color32((byte)18, (byte)11, (byte)18, (byte)255);

		void ShowContents(bool animate)
		{
			//spawn new popup
			this.Cleanup();
			// Cleanup above removes any previous bubble and minifigs first, so only one bubble is
			// on screen at a time.
			DialogueBubble = UIRootNode.Instance.GameSwfManager.CreateManagedSwfObject<TutorialDialogueHudView>();
			if (!string.IsNullOrEmpty(mRightMinifigStoreId))
			{
				// Two speakers get a wider bubble (716) than one (600); in both cases the text
				// field is 20 narrower than the background, matching the 20 offset applied to its
				// X below.
				DialogueBubble.Container.BG.ResizeWidth(716.0f);
				DialogueBubble.Container.MessageTF.Width = 696.0f;
			}
			else
			{
				DialogueBubble.Container.BG.ResizeWidth(600.0f);
				DialogueBubble.Container.MessageTF.Width = 580.0f;
			}
			
			// align text
			DialogueBubble.Container.MessageTF.X = DialogueBubble.Container.BG.X + 20.0f;

			// set render size
            LeftRenderComponent.Width = (int)DialogueBubble.Container.PlaceholderLeft.Width;
			// Render targets are sized to the placeholders, truncated to whole pixels by the int
			// cast, so the RTT sprites built later show the texture unscaled.
			LeftRenderComponent.Height = (int)DialogueBubble.Container.PlaceholderLeft.Height;
			RightRenderComponent.Width = (int)DialogueBubble.Container.PlaceholderRight.Width;
			RightRenderComponent.Height = (int)DialogueBubble.Container.PlaceholderRight.Height;

			// set alpha to placeholders to 0
			DialogueBubble.Container.PlaceholderLeft.Alpha = 0;
			// Placeholders are only layout markers; the RTT sprites are drawn at their positions
			// instead.
			DialogueBubble.Container.PlaceholderRight.Alpha = 0;

			// The bubble does not intercept mouse input.
			DialogueBubble.MouseEnabled = false;
			DialogueBubble.MouseChildren = false;

			UIRootNode.Instance.AddToLayer( UILayer.Hud, DialogueBubble );

			// set scale
			DialogueBubble.Bounds.Size = DialogueBubble.Container.Size * mBigScale;
			// Centres the container in bounds 1.1 times its size, e.g. a 600x200 container gives
			// 660x220 bounds and puts the container at (330, 110).
			DialogueBubble.Container.X = DialogueBubble.Bounds.Width / 2.0f;
			DialogueBubble.Container.Y = DialogueBubble.Bounds.Height / 2.0f;

			SetTextContents(mMessage);

			if (animate)
			{
				this.ScaleInPopup();
			}
			
			// Runs after text and sizing, because the anchoring and placeholder positions depend
			// on the final bubble size and on whether a right minifig is set.
			PositionPopup( hAnchor, vAnchor );

			// Left RTT
			if (!string.IsNullOrEmpty(mLeftMinifigStoreId))
			{
				LeftRTTContainer.Enabled = true;

				// Any earlier minifig and pending load for this side are dropped before a new load
				// starts; the spinner shows while the template loads and OnLeftMinifigLoaded
				// finishes the setup.
				mLeftMinifig?.Destroy();
				mLeftMinifigLoader?.Cancel();

				this.mLeftMinifig = null;
				this.mLeftMinifigLoader = DLCManager.Instance.LoadGameObject( LeftMinifigContainer, "Templates/Minifigs/" + mLeftMinifigStoreId + ".tx", CreateOptions.None, MakeSpinnerForAsyncMinifigLoad( LeftCamera, LeftMinifigContainer, DialogueBubble.Container.PlaceholderLeft ), OnLeftMinifigLoaded );
			}

            // Right RTT
			if (!string.IsNullOrEmpty(mRightMinifigStoreId))
			{
				RightRTTContainer.Enabled = true;

				mRightMinifig?.Destroy();
				mRightMinifigLoader?.Cancel();

				this.mRightMinifig = null;
				this.mRightMinifigLoader = DLCManager.Instance.LoadGameObject( RightMinifigContainer, "Templates/Minifigs/" + mRightMinifigStoreId + ".tx", CreateOptions.None, MakeSpinnerForAsyncMinifigLoad(RightCamera, RightMinifigContainer, DialogueBubble.Container.PlaceholderRight), OnRightMinifigLoaded );
			}
			else
			{
				// Without a right minifig the left one is treated as the speaker even if the
				// caller passed isRightTalking as true.
				this.mIsRightMinifigTalking = false;
			}
		}

		private void ScaleInPopup()
		{
			// Killing tweens by tag first stops an earlier pop-in from running alongside the new
			// one.
			TweenMax.KillAllByTag(kPopupScaleTweenTag);

			TweenDelegate scaleToNormalSizeDelegate = (tween, data) =>
			{
				// The bubble may have been removed by Cleanup between the two tween stages, so the
				// second stage checks it first.
				if (this.DialogueBubble != null)
				{
					TweenLite.To(DialogueBubble.Container, kPopupScaleDownDuration, new TweenLiteArgs()
						{
							ScaleX = 1.0f,
							ScaleY = 1.0f,
							OnComplete = OnPopupAnimComplete
						}, kPopupScaleTweenTag);
				}
			};

			// Two stages: scale up to mBigScale with alpha to 1 over kPopupScaleUpDuration, then
			// back to 1.0 over kPopupScaleDownDuration.
			TweenLite.To(DialogueBubble.Container, kPopupScaleUpDuration, new TweenLiteArgs()
			{
				ScaleX = mBigScale.X,
				ScaleY = mBigScale.Y,
				Alpha = 1.0f,
				OnComplete = scaleToNormalSizeDelegate
			}, kPopupScaleTweenTag);

			GameSoundManager.Instance.PlaySound("play_menu_tutorial_popup");
		}

		private void OnPopupAnimComplete(ITween tween, object obj)
		{
			//Nothing needed for now
		}

		/// <summary>
		/// Divides the placeholder's absolute position by the UI root scale to get unscaled UI
		/// coordinates, then adds the camera's screen projection, given the placeholder size, of a
		/// point 0.3 units above the minifig parent. E.g. placeholder at (400, 300) with root scale
		/// 2 gives (200, 150); a projection of (120, 80) puts the spinner at (320, 230).
		/// </summary>
		public static Spinner MakeSpinnerForAsyncMinifigLoad(CameraComponent camera, GameObject minifigParent, MinifigPlaceholder placeholder)
		{
			Vector2 placeholderPosition = new Vector2(placeholder.AbsoluteTranslation.X, placeholder.AbsoluteTranslation.Y);
			Vector2 uiRootScale = new Vector2(UIRootNode.Instance.ScaleX, UIRootNode.Instance.ScaleY);
			
			Vector2 spinnerPosition = placeholderPosition / uiRootScale;

			Vector3 worldPosition = minifigParent.WorldPosition;
			Vector3 spinnerWorldPosition = worldPosition + (Vector3.Up * 0.3f);

			Vector2 minifigScreenPosition =
				camera.WorldToScreen(spinnerWorldPosition, new Vector2(placeholder.Width, placeholder.Height));

			spinnerPosition += minifigScreenPosition;

			return new Spinner("Menus/images/loadscreens/rocket_spinner.png", spinnerPosition, 1f, UILayer.Popup);
		}

		void OnRightMinifigLoaded(GameObject obj)
		{
			// Stores the minifig, starts its animation, then builds a sprite from the right render
			// target sized to the placeholder.
			mRightMinifig = obj;
			SetMinifigAnimation( mRightMinifig, mRightMinifigAnimation );
			
			// create rtt container
			Vector2 placeHolderSize = DialogueBubble.Container.PlaceholderRight.Size;
			Sprite rttContainer = CreateRTT(mRightMinifigStoreId, this.RightRenderComponent, placeHolderSize.X, placeHolderSize.Y);
			rttContainer.X = DialogueBubble.Container.PlaceholderRight.X;
            rttContainer.Y = DialogueBubble.Container.PlaceholderRight.Y;
			// add to hierarchy
			DialogueBubble.Container.AddChildAt(rttContainer, DialogueBubble.Container.GetChildIndex(DialogueBubble.Container.PlaceholderRight));
			uint bgColor = 0x120b1e;
			// The lookup is by the render target's texture name, which CreateRTT gives to the
			// container. It searches DialogueBubble.Container, where the container was added.
			DisplayObject o = DialogueBubble.Container.GetChildByName(RightRenderComponent.OutputTextureName);
			if (o != null)
			{
				o.X = DialogueBubble.Container.PlaceholderRight.X;
				// The right sprite gets tint 0 while the right minifig talks and 50 otherwise;
				// OnLeftMinifigLoaded does the mirror image, so the listener is the one tinted 50.
				if (mIsRightMinifigTalking)
				{
					UIUtils.Tint(o, bgColor, 0);
				}
				else
				{
					UIUtils.Tint(o, bgColor, 50);

				}
			}
		}

        void OnLeftMinifigLoaded(GameObject obj)
		{
			mLeftMinifig = obj;

			SetMinifigAnimation( mLeftMinifig, mLeftMinifigAnimation );

			// create rtt container
			Vector2 placeHolderSize = DialogueBubble.Container.PlaceholderLeft.Size;
			Sprite rttContainer = CreateRTT(mLeftMinifigStoreId, this.LeftRenderComponent, placeHolderSize.X, placeHolderSize.Y);
			rttContainer.X = DialogueBubble.Container.PlaceholderLeft.X;
			rttContainer.Y = DialogueBubble.Container.PlaceholderLeft.Y;
			// add to hierarchy
			DialogueBubble.Container.AddChildAt(rttContainer, DialogueBubble.Container.GetChildIndex(DialogueBubble.Container.PlaceholderLeft));
			uint bgColor = 0x120b1e;
			// Same lookup as the right side: the sprite was named after the left render target's
			// texture in CreateRTT.
			DisplayObject o = DialogueBubble.Container.GetChildByName(LeftRenderComponent.OutputTextureName);
			if (o != null)
			{
				o.X = DialogueBubble.Container.PlaceholderLeft.X;
				if (mIsRightMinifigTalking)
				{
					UIUtils.Tint(o, bgColor, 50);
				}
				else
				{
					UIUtils.Tint(o, bgColor, 0);
				}
			}
		}
        
        public void FadeIn(int duration)
		{
			// Fades the overlay from 0 to 0.8. With duration 0 or less the alpha is set straight
			// to 0.8, and the next OnUpdate, where mTimer is already at or past mDuration, ends
			// the fade and raises OnFadeInComplete.
			this.isFading = true;

			this.mDuration = duration;
			this.mTimer = 0f;
			this.mTarget = 0.8f;
			this.mOrigin = 0f;
			mTutorialOverlay.Alpha = duration > 0 ? 0f : mTarget;
			mTutorialOverlay.Visible = true;
		}

		public void FadeOut(int duration, int delay)
		{
			// A zero duration ends any fade at once and raises OnFadeOutComplete synchronously;
			// otherwise the fade starts from the current alpha, so interrupting a fade-in
			// continues smoothly toward 0.
			if (duration == 0)
			{
				this.isFading = false;
				mTutorialOverlay.Alpha = 0f;
				this.OnFadeOutComplete?.Invoke();
			}
			else
			{
				this.isFading = true;

				this.mDuration = duration;
				this.mTimer = 0f;
				this.mTarget = 0f;
				this.mOrigin = mTutorialOverlay.Alpha;
				mTutorialOverlay.Visible = true;
			}
		}

		/** Spawns tutorial popup
		 * 
		 */
		public void SpawnTutorialPopup(string minifigId, string animation, HorizontalAnchor horizontalAnchor, VerticalAnchor verticalAnchor, bool animate)
		{
			// The single-speaker form clears the right id and the talking flag so the left minifig
			// is the speaker.
			this.mLeftMinifigStoreId = minifigId;
			this.mLeftMinifigAnimation = animation;
			this.mRightMinifigStoreId = string.Empty;
			this.mIsRightMinifigTalking = false;
			this.hAnchor = horizontalAnchor;
			this.vAnchor = verticalAnchor;
			ShowContents(animate);
		}

        public void SpawnTutorialPopup(String leftMinifig, string leftAnimation, String rightMinifig, string rightAnimation, bool isRightTalking, HorizontalAnchor horizontalAnchor, VerticalAnchor verticalAnchor, bool animate)
        {
            this.mLeftMinifigStoreId = leftMinifig;
            this.mLeftMinifigAnimation = leftAnimation;
			this.mRightMinifigStoreId = rightMinifig;
			this.mRightMinifigAnimation = rightAnimation;
            this.mIsRightMinifigTalking = isRightTalking;
            hAnchor = horizontalAnchor;
			vAnchor = verticalAnchor;
			ShowContents(animate);
        }

      

        public override void OnPostStart()
		{

			if (UIRootNode.Instance != null)
			{
				// The overlay is created hidden; FadeIn makes it visible. Without a UIRootNode no
				// overlay exists.
				this.SpawnOverlay();
				mTutorialOverlay.Visible = false;

			}
		}

		private bool InputOverride(InputEvent e)
		{
			return true;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if (this.isFading == true)
			{

				this.mTimer += World.DeltaTime.Milliseconds;
				// The lerp fraction can pass 1 on the last frame, e.g. FadeIn(300) with 16 ms
				// frames reaches mTimer 304; the block below then snaps alpha to exactly mTarget.
				mTutorialOverlay.Alpha = GameMath.Lerp(this.mOrigin, this.mTarget, this.mTimer / this.mDuration);

				if (this.mTimer >= this.mDuration)
				{
					mTutorialOverlay.Alpha = this.mTarget;
					this.isFading = false;

					// Exact float comparison works because mTarget is only assigned the literals 0
					// and 0.8; a zero target marks a fade-out, which also hides the overlay.
					if (this.mTarget == 0f)
					{
						mTutorialOverlay.Visible = false;
						this.OnFadeOutComplete?.Invoke();
					}
					else
					{
						this.OnFadeInComplete?.Invoke();
					}
				}
			}
		}

		public void DespawnTutorialPopup()
		{
			// Disabling the RTT containers before Cleanup stops their rendering; this needs an
			// RTTManager, since both properties are dereferenced directly.
			this.LeftRTTContainer.Enabled = false;
			this.RightRTTContainer.Enabled = false;

			this.Cleanup();

		}

		/// <summary>
		/// Only despawns RTT if is not despawned already.
		/// </summary>
		public void TryDespawnTutorialPopup()
		{
			if (this.LeftRTTContainer.Enabled || this.RightCamera.Enabled)
			{
				this.DespawnTutorialPopup();
			}
		}

		private void SetTextContents(string message)
		{
			LogUtils.Assert(DialogueBubble != null, "No active dialogue to populate");

			if (DialogueBubble == null)
				return;

			// The speaker follows mIsRightMinifigTalking; TryGetMinifigItem may return null, and
			// the null-conditional below then passes null as the name text.
			string minifigId = mIsRightMinifigTalking ? mRightMinifigStoreId : mLeftMinifigStoreId;
			MinifigItem minifigItem = GameDatabase.Instance.TryGetMinifigItem(minifigId);
			
			if (mIsRightMinifigTalking)
			{
				// Name placement: right-aligned with a 30 inset when the right minifig talks, left
				// with a 30 inset when the left one talks beside a right minifig, and otherwise by
				// hAnchor. E.g. Center with BG width 600 and name width 200 gives BG.X + 200.
				DialogueBubble.Container.Name.X = DialogueBubble.Container.BG.X + DialogueBubble.Container.Width - DialogueBubble.Container.Name.Width - 30f;
			}
			else
			{
				if (!string.IsNullOrEmpty(mRightMinifigStoreId))
				{
					DialogueBubble.Container.Name.X = DialogueBubble.Container.BG.X + 30f;
				}
				else
				{
					switch (hAnchor)
					{
						case HorizontalAnchor.Left:
							DialogueBubble.Container.Name.X = DialogueBubble.Container.BG.X + 30f;
							break;
						case HorizontalAnchor.Center:
							DialogueBubble.Container.Name.X = DialogueBubble.Container.BG.X + ((DialogueBubble.Container.BG.Width / 2.0f) - (DialogueBubble.Container.Name.Width / 2.0f));
							break;
						case HorizontalAnchor.Right:
							DialogueBubble.Container.Name.X = DialogueBubble.Container.BG.X + DialogueBubble.Container.BG.Width - DialogueBubble.Container.Name.Width - 30f;
							break;
					}
				}

			}
			DialogueBubble.Container.MessageTF.VAlign = TextFormatVAlign.Middle;
			DialogueBubble.Container.MessageTF.AntiSpillType = AntiSpillType.Normal;
			DialogueBubble.Container.MessageTF.SetText( message );
			DialogueBubble.Container.Name.TF.SetText( minifigItem?.MinifigNameShortLoc );
		}


		public CSBdaeDisplay AddCallToActionVFX(string templatePath, Vector2 uiPos, float yOffset, float scaleMultiplyer)
		{
			// The effect is added to the HUD and returned without being tracked here, so the
			// caller must remove it; Y is shifted by subtracting yOffset, and scale multiplies the
			// existing uniform scale.
			CSBdaeDisplay ret = new CSBdaeDisplay(templatePath);
			ret.X = uiPos.X;
			ret.Y = uiPos.Y - yOffset;
			ret.UniformScale *= scaleMultiplyer;
			UIRootNode.Instance.AddToLayer(UILayer.Hud, ret);

			return ret;
		}

		public void SetText(String message)
		{
			// Storing the message lets the next ShowContents reuse it; the assert in
			// SetTextContents fires if no bubble exists yet.
			this.mMessage = message;
			SetTextContents(message);
		}

        private void Cleanup()
		{

			// Removes the bubble, destroys the minifigs and cancels pending loads; the overlay and
			// call-to-action clip are left alone.
			if (DialogueBubble != null)
			{
				UIRootNode.Instance?.RemoveFromLayer(UILayer.Hud, DialogueBubble);
				DialogueBubble = null;
			}

			this.mLeftMinifig?.Destroy();
			this.mLeftMinifig = null;
			this.mRightMinifig?.Destroy();
			this.mRightMinifig = null;

			this.mLeftMinifigLoader?.Cancel();
			this.mLeftMinifigLoader = null;

			this.mRightMinifigLoader?.Cancel();
			this.mRightMinifigLoader = null;
		}

		private void PositionPopup(Ixtarex.Engine.UI.Layout.HorizontalAnchor horizontalAnchor, Ixtarex.Engine.UI.Layout.VerticalAnchor verticalAnchor)
		{
			// Left placeholder: at the background's left edge for Left, and also whenever two
			// speakers are shown; centred for Center alone, e.g. BG.X 0, width 600, placeholder
			// 150 gives 225; at the right edge for other anchors alone.
			switch (horizontalAnchor)
			{
				case Ixtarex.Engine.UI.Layout.HorizontalAnchor.Left:
					DialogueBubble.Container.PlaceholderLeft.X = DialogueBubble.Container.BG.X;
					LayoutUtils.LegoAnchor(DialogueBubble, horizontalAnchor, 0.0f, true);
					break;

				case Ixtarex.Engine.UI.Layout.HorizontalAnchor.Center:
					if (string.IsNullOrEmpty(mRightMinifigStoreId))
					{
						DialogueBubble.Container.PlaceholderLeft.X = DialogueBubble.Container.BG.X + (DialogueBubble.Container.BG.Width / 2.0f) - (DialogueBubble.Container.PlaceholderLeft.Width / 2.0f);
					}
					else
					{
						DialogueBubble.Container.PlaceholderLeft.X = DialogueBubble.Container.BG.X;
					}
					LayoutUtils.LegoAnchor(DialogueBubble, horizontalAnchor, 0.0f, true);
					break;

				default:
					if (string.IsNullOrEmpty(mRightMinifigStoreId))
					{
						DialogueBubble.Container.PlaceholderLeft.X = DialogueBubble.Container.BG.X + DialogueBubble.Container.BG.Width - DialogueBubble.Container.PlaceholderLeft.Width;
					}
					else
					{
						DialogueBubble.Container.PlaceholderLeft.X = DialogueBubble.Container.BG.X;
					}
					LayoutUtils.LegoAnchor(DialogueBubble, Ixtarex.Engine.UI.Layout.HorizontalAnchor.Right, 0.0f, true);
					break;
			}

			// With two speakers the right placeholder sits flush with the background's right edge.
			if (!string.IsNullOrEmpty(mRightMinifigStoreId))
			{
				DialogueBubble.Container.PlaceholderRight.X = DialogueBubble.Container.BG.X + DialogueBubble.Container.BG.Width - DialogueBubble.Container.PlaceholderRight.Width;
			}

			// Top anchors 100 from the top; Middle anchors to the bottom with 140; any other value
			// anchors to the bottom with 30.
			switch (verticalAnchor)
			{
				case Ixtarex.Engine.UI.Layout.VerticalAnchor.Top:
					LayoutUtils.LegoAnchor(this.DialogueBubble, verticalAnchor, 100.0f, true);
					break;
				case Ixtarex.Engine.UI.Layout.VerticalAnchor.Middle:
					LayoutUtils.LegoAnchor(this.DialogueBubble, Ixtarex.Engine.UI.Layout.VerticalAnchor.Bottom, 140.0f, true);
					break;
				default:
					LayoutUtils.LegoAnchor(this.DialogueBubble, Ixtarex.Engine.UI.Layout.VerticalAnchor.Bottom, 30.0f, true);
					break;
			}
		}

		/// <summary>
		/// Create a render to texture container for the animated minifig
		/// </summary>
		/// <param name="minifigId">Minifig store id</param>
		/// <param name="renderTarget">Render target component</param>
		/// <param name="width">Render to texture width</param>
		/// <param name="height">Render to texture height</param>
		/// <returns>DiplayObject that displays the contents of the render target</returns>
		private Sprite CreateRTT(string minifigId, RenderTargetComponent renderTarget, float width, float height)
		{
			Sprite container = new Sprite();
			// Naming the sprite after the texture lets the minifig load callbacks find it again
			// with GetChildByName; if the texture is missing the assert fires and an empty sprite
			// is returned.
			container.Name = renderTarget.OutputTextureName;

			Texture texture = Texture.FromName(renderTarget.OutputTextureName);
			LogUtils.Assert(texture != null, "Unable to find texture with name -> " + renderTarget.OutputTextureName + ".");
			if (texture != null)
			{
				container.Graphics.BeginBitmapFill(BitmapData.FromTexture((Texture2D)texture));
				container.Graphics.DrawRect(new Rectangle(0.0f, 0.0f, width, height));
				container.Graphics.EndFill();
			}

			return container;
		}

		public void SpawnOverlay()
		{
			// Destroying first keeps a single overlay; its rectangle matches the viewport size at
			// spawn time only.
			this.DestroyOverlay();
			
			Rectangle Rect = UIRootNode.Instance.LocalViewport;

			mTutorialOverlay = new Sprite();
			mTutorialOverlay.Graphics.Clear();
			mTutorialOverlay.Graphics.BeginFill(this.OverlayColor);
			mTutorialOverlay.Graphics.DrawRect(0, 0, Rect.Width, Rect.Height);
			mTutorialOverlay.Graphics.EndFill();
			mTutorialOverlay.MouseChildren = false;
			mTutorialOverlay.MouseEnabled = false;

			// Index 0 places the overlay beneath HUD items added later, such as the dialogue
			// bubble.
			UIRootNode.Instance.AddToLayer( UILayer.Hud, mTutorialOverlay, 0 );
		}

		public void DestroyOverlay()
		{
			if ( mTutorialOverlay != null )
			{
				UIRootNode.Instance?.RemoveFromLayer( UILayer.Hud, mTutorialOverlay );
				mTutorialOverlay = null;
			}
		}

		private void SetMinifigAnimation( GameObject target, string animationName )
		{
			RuntimeAnimationBinderComponent animationBinder = target.GetComponent<RuntimeAnimationBinderComponent>();
			// The clip only changes when a binder exists, the name is non-empty and differs from
			// the current clip, so an already playing clip is not reassigned.
			if ( animationBinder != null && !string.IsNullOrEmpty( animationName ) && animationBinder.CurrentClipName != animationName )
			{
				animationBinder.Loop = true;
				animationBinder.CurrentClipName = animationName;
			}
		}

		public void AddCallToActionText(float x, float y, CTATextType type )
		{
			// Creates the clip stopped and non-looping so PlayCTAAnimation plays it once from
			// frame 0; None creates nothing and leaves cta unchanged.
			switch (type)
			{
				case CTATextType.Tap:
					AbilityTapCTA a = UIRootNode.Instance.GameSwfManager.CreateManagedSwfObject<AbilityTapCTA>();
					UIRootNode.Instance.AddToLayer(UILayer.Hud, a);

					a.X = x;
					a.Y = y;
					
					a.Stop();

					a.TF.SetText(ACTIONPHASE.TAP);
					a.LoopTimeline = false;
					cta = a;
					break;
				case CTATextType.Hold:
					AbilityHoldCTA f = UIRootNode.Instance.GameSwfManager.CreateManagedSwfObject<AbilityHoldCTA>();
					UIRootNode.Instance.AddToLayer(UILayer.Hud, f);

					f.X = x;
					f.Y = y;

					f.Stop();
					
					f.TF.SetText(ACTIONPHASE.HOLD);
					f.LoopTimeline = false;
					cta = f;
					break;
			}
		}

		public void PlayCTAAnimation()
		{
			cta?.GotoAndPlay(0);
		}

		public void RemoveCTAText()
		{
			if (cta != null)
			{
				UIRootNode.Instance.RemoveFromLayer(UILayer.Hud, cta);
				cta = null;
			}
		}

		#region GameComponent Overrides

		protected override void OnDestroy()
		{
			// Removes the popup and the shared overlay before the base teardown.
			this.Cleanup();
			DestroyOverlay();
			base.OnDestroy();
		}

		#endregion
	}
}
