/*
 * Shows an image, plus optional backer and tier images, in named child clips, and reports taps and
 * holds with a caller-supplied data object. Init stores the data and URIs but applies them only
 * once the clip has been added to stage, and OnAddedToStage replays a stored Init that came
 * earlier. IsLocked drives both tapping and greyscale, going through IsTappable to add or remove
 * the touch handlers. Clear hides the images, detaches the handlers and drops every ItemTapped and
 * ItemHeld subscriber.
 */
using System;
using Common;
using UserInterface;
using Ixtarex.Engine.UI.Flash.Display;

namespace SwfInterface
{
    public class SwfTriggerableItem : SwfMovieClip
    {
        #region constants
        /// <summary>
        /// These child clip names are looked up once the clip is on stage; only the image container
        /// falls back to the item itself when its child is missing.
        /// </summary>
        private const string kImageContainer = "Placeholder";
        private const string kBackerContainer = "Backer";
        private const string kTierContainer = "Tier";
        #endregion

        #region events
        /// <summary>
        /// Handlers receive the object passed to Init, not the touch event.
        /// </summary>
        public delegate void TriggerableItemEventArgs(object data);
        public event TriggerableItemEventArgs ItemTapped;
        public event TriggerableItemEventArgs ItemHeld;
        #endregion

        #region properties
        public SwfMovieClip ImageContainer { get; private set; }
        public SwfMovieClip BackerContainer { get; private set; }
        public SwfMovieClip TierContainer { get; private set; }

        /// <summary>
        /// Adds or removes the touch handlers only when the value changes. Clear detaches them
        /// without changing this flag, so after Clear they return only through Init or a
        /// false-then-true toggle.
        /// </summary>
        public bool IsTappable
        {
            get { return mTappable; }
            set
            {
                if (mTappable == value) { return; }
                mTappable = value;
                if (mTappable) { AddListeners(); }
                else { RemoveListeners(); }
            }
        }
        /// <summary>
        /// Locking sets IsTappable false and unlocking sets it true, whatever IsTappable was
        /// before. For example, with IsTappable false, setting IsLocked true and then back to false
        /// leaves the item tappable. Greyscale is applied only once IsInit is true.
        /// </summary>
        public bool IsLocked
        {
            get { return mIsLocked; }
            set
            {
                if (mIsLocked == value) { return; }
                mIsLocked = value;
                IsTappable = !mIsLocked;
                UpdateGreyScale();
            }
        }
        /// <summary>
        /// True only after Init has run with a non-empty URI while ready; Clear resets it to false.
        /// </summary>
        public bool IsInit { get; private set; } = false;

        public object Data { get; private set; }
        public string ImageURI { get; private set; }
        public string BackerURI { get; private set; }
        public string TierURI { get; private set; }

        /// <summary>
        /// Set once in OnAddedToStage and never reset; before that, Init only stores its arguments.
        /// </summary>
        private bool IsReady { get; set; } = false;
        /// <summary>
        /// Starts true, yet the constructor attaches no touch handlers; they are first added by
        /// Init or by the IsTappable setter.
        /// </summary>
        private bool mTappable = true;
        private bool mIsLocked = false;
        #endregion

        #region constructors
        public SwfTriggerableItem() : base()
        {
            // Container lookup waits for this event, and the handler removes itself so the setup
            // runs once per instance.
            AddedToStage += OnAddedToStage;
        }
        #endregion

        #region publics
        /// <summary>
        /// An empty or null uri clears the item instead, which also drops all event subscribers.
        /// Otherwise the values are stored; before the clip is ready nothing else happens, and
        /// OnAddedToStage later calls Init again with them.
        /// </summary>
        public void Init(object data, string uri, string backerUri, string tierUri = "")
        {
            if (string.IsNullOrEmpty(uri))
            {
                Clear();
                return;
            }

            Data = data;
            ImageURI = uri;
            BackerURI = backerUri;
            TierURI = tierUri;
            if (IsReady)
            {
                IsInit = true;
                SetupImage();
                UpdateGreyScale();
                // Listeners are removed first so a reinit never adds them twice, and are only
                // added back while the item is tappable.
                RemoveListeners();
                if (mTappable) { AddListeners(); }
            }
        }
        /// <summary>
        /// Subscribers to ItemTapped and ItemHeld are removed too, so callers must subscribe again
        /// after Clear; the stored Data and URIs are left as they were.
        /// </summary>
        public void Clear()
        {
            IsInit = false;
            ClearImage();
            RemoveListeners();
            ItemTapped = null;
            ItemHeld = null;
        }
        #endregion

        #region privates
        private void OnAddedToStage(object sender, EventArgs e)
        {
            AddedToStage -= OnAddedToStage;

            // Backer and tier containers are null when their children are missing, and later code
            // null-checks them; ImageContainer is never null here because of the fallback.
            ImageContainer = GetImageContainer();
            BackerContainer = GetBackerContainer();
            TierContainer = GetTierContainer();
            IsReady = true;

            if (!IsInit)
            {
                // Replays any Init that came before the clip was ready; with no stored URI the
                // image is only hidden and subscribers are kept.
                if (string.IsNullOrEmpty(ImageURI)) { ClearImage(); }
                else { Init(Data, ImageURI, BackerURI, TierURI); }
            }
        }
        /// <summary>
        /// Without a "Placeholder" child, the image is swapped onto this item itself.
        /// </summary>
        private SwfMovieClip GetImageContainer() => this.GetChildByName<SwfMovieClip>(kImageContainer) ?? this;
        private SwfMovieClip GetBackerContainer() => this.GetChildByName<SwfMovieClip>(kBackerContainer);
        private SwfMovieClip GetTierContainer() => this.GetChildByName<SwfMovieClip>(kTierContainer);
        private void AddListeners()
        {
            TouchTap += OnItemTapped;
            TouchHold += OnItemHeld;
        }
        private void RemoveListeners()
        {
            TouchTap -= OnItemTapped;
            TouchHold -= OnItemHeld;
        }
        /// <summary>
        /// A failed image swap logs the URI and calls ClearImage. A missing backer or tier child is
        /// logged only when a URI for it was given.
        /// </summary>
        private void SetupImage()
        {
            if (!IsInit) { return; }

            //-- NOTE: Image
            ImageContainer.Visible = true;
            var imageResult = ImageContainer.SwapImage(ImageURI, UIUtils.MovieClipScaleMode.ConstrainAll);
            if (!imageResult)
            {
                LogUtils.Error("Unable to load image using URI -> " + ImageURI + ". Please check!");
                ClearImage();
            }
            //-- NOTE: Backer
            if (BackerContainer != null)
            {
                // Visibility follows the swap result, so a backer that fails to load stays hidden.
                BackerContainer.Visible = BackerContainer.SwapImage(BackerURI, UIUtils.MovieClipScaleMode.ConstrainAll);
            }
            else if (!string.IsNullOrEmpty(BackerURI))
            {
                LogUtils.Error("Cannot find backer movieclip to swap in backer -> " + BackerURI + ".");
            }
            //-- NOTE: Tier
            if (TierContainer != null)
            {
                // The tier follows the same rule as the backer: it is shown only when its swap
                // succeeds.
                TierContainer.Visible = TierContainer.SwapImage(TierURI, UIUtils.MovieClipScaleMode.ConstrainAll);
            }
            else if (!string.IsNullOrEmpty(TierURI))
            {
                LogUtils.Error("Cannot find tier movieclip to swap in tier -> " + TierURI + ".");
            }
        }
        /// <summary>
        /// Skipped until IsInit is true, so an IsLocked value set before Init takes effect when
        /// Init calls this.
        /// </summary>
        private void UpdateGreyScale()
        {
            if (!IsInit) { return; }

            ImageContainer.GreyScale = IsLocked;
            if (BackerContainer != null) { BackerContainer.GreyScale = IsLocked; }
            if (TierContainer != null) { TierContainer.GreyScale = IsLocked; }
        }
        /// <summary>
        /// The null checks let this run from Clear or OnAddedToStage before the containers exist,
        /// or when backer or tier children are missing.
        /// </summary>
        private void ClearImage()
        {
            if (ImageContainer != null) { ImageContainer.Visible = false; }
            if (BackerContainer != null) { BackerContainer.Visible = false; }
            if (TierContainer != null) { TierContainer.Visible = false; }
        }
        /// <summary>
        /// Both handlers ignore the touch arguments and raise their event with the Data stored by
        /// Init.
        /// </summary>
        private void OnItemTapped(object sender, TouchEventArgs touchEvent)
        {
            ItemTapped?.Invoke(Data);
        }
        private void OnItemHeld(object sender, TouchEventArgs touchEvent)
        {
            ItemHeld?.Invoke(Data);
        }
        #endregion
    }
}
