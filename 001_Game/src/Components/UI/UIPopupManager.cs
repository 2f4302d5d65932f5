/*
 * Runs popups as a stack on top of the game. A controller's view type is registered and pushed
 * onto a UIMenuStack<PopupView>, and the view is then shown either at once or, when screen blur is
 * requested, only after the blur finishes, optionally with a dimming or blurred overlay sprite and
 * a bounce-in scale tween. mCurrentController and mCurrentMenu hold the popup being shown and are
 * shared by the show, blur and tween callbacks. A popup can also wait in a FIFO queue until the
 * stack empties, be parked per game-state type until that state is drained, or be marked to close
 * once it reaches the top. Overlay ownership is tracked in mOverlayOwners so that a pop removes
 * only an overlay its popup added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using UserInterface;
using Ixtarex.Engine.UI.Flash.Display;

namespace Game.Components.UI
{
    public class UIPopupManager
    {

        /// <summary>
        /// Tags group tweens so that KillAllByTag can cancel every overlay tween, or every popup
        /// scale tween, before a new one starts or an overlay is removed.
        /// </summary>
        public const int kOverlayTweenTag = 63689376;
        public const int kPopupScaleTweenTag = 34796437;
        /// <summary>
        /// Durations are passed straight to TweenLite.To. An overlay is given the fade-in duration
        /// only when it is the first overlay and the popup animates.
        /// </summary>
        public const int kOverlayAnimInDuration = 150;
        public const int kOverlayAnimOutDuration = 150;
        public const int kPopupScaleUpDuration = 100;
        public const int kPopupScaleDownDuration = 150;

        /// <summary>
        /// Raised with mCurrentController when the scale-in bounce of the current popup finishes.
        /// </summary>
        public event Action<IUIController> OnAnimateInComplete;

        public static readonly Ixtarex.Engine.Color32 kBackerColor = new Ixtarex.Engine.Color32(18, 11, 30, 204);

        /// <summary>
        /// Static so that controllers can be registered before any manager exists; the list is
        /// replayed and emptied by OnInit of whichever instance sees its layer manager initialize.
        /// </summary>
        private static List<PopupController> mQueuedBeforeCreation = new List<PopupController>();

        public static UIPopupManager Instance => UIRootNode.Instance?.PopupManager;

        public IUIController TopPopup => mActiveControllers.FirstOrDefault();
        public int ActivePopupCount => mActiveControllers.Count;

        /// <summary>
        /// Looked up from the world on every access rather than stored.
        /// </summary>
        ScreenBlurPostProcessComponent mScreenBlur => Ixtarex.Engine.GameApplication.Instance.World.GetGlobalComponent<ScreenBlurPostProcessComponent>();

        UserInterface.LayerManager mLayerManager;
        UserInterface.MenuView mCurrentMenu;
        IUIController mCurrentController;

        /// <summary>
        /// The top of the stack is the topmost popup. Stack enumeration runs from the top, which
        /// TopPopup and PopIfTopmost rely on.
        /// </summary>
        Stack<IUIController> mActiveControllers = new Stack<IUIController>();
        /// <summary>
        /// Popups waiting for the popup stack to empty, served first in, first out; the params may
        /// be null.
        /// </summary>
        Queue<Tuple<IUIController, PopupPushParams>> mQueuedControllers = new Queue<Tuple<IUIController, PopupPushParams>>();
        /// <summary>
        /// For each game-state type, the hash-code keys of the popups parked for that state. A
        /// popup listed under several states has its key in several queues but only one entry in
        /// mStoredControllers.
        /// </summary>
        Dictionary<Type, Queue<int>> mGameStateQueues = new Dictionary<Type, Queue<int>>();
        Dictionary<int, Tuple<IUIController, PopupPushParams>> mStoredControllers = new Dictionary<int, Tuple<IUIController, PopupPushParams>>();

        UIMenuStack<PopupView> mPopupStack;

        Stack<Sprite> mOverlays = new Stack<Sprite>();
        HashSet<IUIController> mOverlayOwners = new HashSet<IUIController>();
        List<Type> mRegisteredTypes = new List<Type>();
        /// <summary>
        /// Controllers asked to close while not topmost, mapped to the showNext value to use when
        /// they are finally popped.
        /// </summary>
        Dictionary<IUIController, bool> mQueuedForDismissal = new Dictionary<IUIController, bool>();

        DisplayObjectContainer DefaultAttachmentLayer => ((UserInterface.IDefaultAttachmentLayer)mLayerManager).DefaultAttachmentLayer;

        public UIPopupManager(UserInterface.LayerManager layerManager, UIGameSwfManager gameSwfManager)
        {
            mLayerManager = layerManager;
            mPopupStack = new UIMenuStack<PopupView>(gameSwfManager);

            // Popups registered before creation are pushed only once the layer manager reports
            // that it is initialized.
            layerManager.OnInitialized += OnInit;
        }

        private void OnInit(object sender, EventArgs e)
        {
            foreach(PopupController controller in mQueuedBeforeCreation)
            {
                // Each controller pushes itself; the list is cleared afterwards, so the replay
                // happens once.
                controller.PushOnTop();
            }

            mQueuedBeforeCreation.Clear();
        }

        public static void QueuePopupBeforeCreated(PopupController controller)
        {
            mQueuedBeforeCreation.Add(controller);
        }

        public bool PushOnTop(IUIController controller, PopupPushParams pushParams = null)
        {
            var type = controller.GetViewType();
            // At most one popup per view type: a second push of a type already on the popup stack
            // returns false without touching anything.
            if (!mPopupStack.Contains(type))
            {
                EnsureTypeRegistered(type);

                // The controller is expected to be a PopupController. If Validate fails, the type
                // stays registered but nothing is pushed.
                if (!(controller as PopupController).Validate())
                    return false;

                mPopupStack.Push(type, pushParams ?? PopupPushParams.Default);

                // Remembers the popup being shown. ShowPopup, the blur callback and the tween
                // callbacks read these fields instead of taking parameters.
                mCurrentController = controller;
                mCurrentMenu = mPopupStack.TopMenu;

                pushParams = pushParams == null ? PopupPushParams.Default : pushParams;

                bool blurScreen = pushParams == null || pushParams.BlurScreen;
                bool staticBlur = pushParams == null || pushParams.StaticBlur;
                bool hasOverlay = pushParams == null || pushParams.RequiresOverlay;
                bool animate = pushParams == null || pushParams.AnimatePopUp;

                ShowPopup(controller, hasOverlay, animate, blurScreen, staticBlur);

                return true;
            }

            return false;
        }

        private void ShowPopup(IUIController controller, bool hasOverlay, bool animate, bool blurScreen, bool staticBlur)
        {
            // An animated popup starts fully transparent, and OnBlurComplete uses Alpha == 0 as
            // the sign that it should still run the scale-in.
            mCurrentMenu.Alpha = (float)(animate ? 0 : 1);

            if (blurScreen)
            {
                // When blur is requested, the popup is not attached yet: InternalPushOnTop, the
                // scale-in and the overlay all wait for OnBlurComplete. Handlers are removed
                // before being added so that repeated pushes never subscribe twice.
                mScreenBlur.ToggleBlur(true, staticBlur);
                mScreenBlur.OnBlurComplete -= OnBlurComplete;
                mScreenBlur.OnBlurComplete += OnBlurComplete;
                mScreenBlur.OnBlurOutComplete -= OnBlurOutComplete;
                mScreenBlur.OnBlurOutComplete += OnBlurOutComplete;
            }
            else
            {
                // Without blur, the popup is attached and recorded as active immediately, before
                // any overlay is made.
                InternalPushOnTop(controller);

                if (hasOverlay)
                {
                    // Only the first overlay fades in. With animate true and no overlays yet,
                    // SetOverlayLayer gets kOverlayAnimInDuration and SetupOverlay starts the
                    // scale-in itself. With an overlay already present the duration is 0 and
                    // ScaleInPopup is called here instead, so an animated popup scales in once.
                    bool bghasAnimateIn = animate && mOverlays.Count == 0;

                    TweenMax.KillAllByTag(kOverlayTweenTag);

                    SetOverlayLayer(mCurrentMenu.Layer, null, bghasAnimateIn ? kOverlayAnimInDuration : 0);

                    if (animate && !bghasAnimateIn)
                    {
                        ScaleInPopup();
                    }

                }
                else if (animate)
                {
                    ScaleInPopup();
                }
            }
        }

        /// <summary>
        /// Bounces the current popup about its centre: it jumps to 0.9 scale, tweens to 1.1, then
        /// settles at 1.0 on its original position. The offsets keep the centre fixed; for example,
        /// a width of 200 at X 0 gives X 10 at 0.9 scale (180 wide) and X -10 at 1.1 scale (220
        /// wide).
        /// </summary>
        private void ScaleInPopup()
        {
            float initX = mCurrentMenu.X;
            float initY = mCurrentMenu.Y;

            float bounceInX = initX + (mCurrentMenu.Width - mCurrentMenu.Width * 0.9f) / 2;
            float bounceInY = initY + (mCurrentMenu.Height - mCurrentMenu.Height * 0.9f) / 2;

            float bounceOutX = initX + (mCurrentMenu.Width - mCurrentMenu.Width * 1.1f) / 2;
            float bounceOutY = initY + (mCurrentMenu.Height - mCurrentMenu.Height * 1.1f) / 2;

            mCurrentMenu.X = bounceInX;
            mCurrentMenu.Y = bounceInY;
            mCurrentMenu.ScaleX = 0.9f;
            mCurrentMenu.ScaleY = 0.9f;

            // Stops any earlier bounce so two scale tweens never drive the same popup at once.
            TweenMax.KillAllByTag(kPopupScaleTweenTag);

            // The second stage starts when the scale-up ends. It returns the popup to its saved
            // position at scale 1 and then raises OnAnimateInComplete.
            TweenDelegate scaleUpComplete = delegate (ITween tween, object param)
            {
                TweenLite.To(mCurrentMenu, kPopupScaleDownDuration, new TweenLiteArgs(initX, initY, 1, 1 , onComplete: OnPopupAnimComplete), kPopupScaleTweenTag);
            };

            TweenLite.To(mCurrentMenu, kPopupScaleUpDuration, new TweenLiteArgs(bounceOutX, bounceOutY, 1.1f, 1.1f, null, null, null, null, null, 1, onComplete: scaleUpComplete), kPopupScaleTweenTag);
        }

        private void InternalPushOnTop(IUIController controller)
        {
            // The view is attached at index -1 of its layer and the controller is recorded as
            // active before it receives the view, so it is already active when OnViewCreated runs.
            mLayerManager.AddToLayer(mCurrentMenu.Layer, mCurrentMenu, -1);
            mActiveControllers.Push(controller);

            controller.OnViewCreated(mCurrentMenu);
        }

        private void OnPopupAnimComplete(ITween tween, object obj)
        {
            OnAnimateInComplete?.Invoke(mCurrentController);
        }

        /// <summary>
        /// Completes the deferred show once the blur-in finishes. The handler is dropped so a later
        /// blur cannot push this popup again. The popup is then attached and scaled in only if it
        /// was meant to animate, and an overlay filled with the blurred texture is added without a
        /// fade.
        /// </summary>
        private void OnBlurComplete(Ixtarex.Engine.Texture texture)
        {
            // Unsubcribe from event
            mScreenBlur.OnBlurComplete -= OnBlurComplete;

            InternalPushOnTop(mCurrentController);

            if (mCurrentMenu.Alpha == 0)
                ScaleInPopup();

            SetOverlayLayer(mCurrentMenu.Layer, texture, 0);
        }

        private void OnBlurOutComplete()
        {
            // Unsubcribe from event
            mScreenBlur.OnBlurOutComplete -= OnBlurOutComplete;
        }

        /// <summary>
        /// Returns true both when the popup is pushed and when it is queued; it returns false only
        /// when an immediate PushOnTop is refused.
        /// </summary>
        public bool PushQueued(IUIController controller, PopupPushParams pushParams = null)
        {
            // Push the menu if we got nothing on the stack
            if (mPopupStack.Count == 0)
            {
                return PushOnTop(controller, pushParams);
            }

            // Queue it if there is already something on the stack
            mQueuedControllers.Enqueue(new Tuple<IUIController, PopupPushParams>(controller, pushParams));
            return true;
        }

        public bool PushToState(IUIController controller, PopupPushParams pushParams = null, params Type[] gameStates)
        {
            // An empty gameStates list does nothing and still returns true.
            if (gameStates.Length > 0)
            {
                GameState currState = GameStateManager.Instance.CurrentGameState;
                if (gameStates.Contains(currState.GetType()))
                {
                    PushQueued(controller, pushParams);
                }
                else
                {
                    // Parked popups are keyed by hash code. Parking a controller again while it is
                    // still stored makes Dictionary.Add throw ArgumentException after its key has
                    // already been enqueued.
                    int popupKey = controller.GetHashCode();
                    foreach (Type gameState in gameStates)
                    {
                        Queue<int> q;
                        if (!mGameStateQueues.TryGetValue(gameState, out q))
                        {
                            q = new Queue<int>();
                            mGameStateQueues.Add(gameState, q);
                        }
                        q.Enqueue(popupKey);
                    }
                    // Stored once, however many states list it.
                    mStoredControllers.Add(popupKey, new Tuple<IUIController, PopupPushParams>(controller, pushParams));
                }
            }

            return true;
        }

        /// <summary>
        /// Pushes only the front waiting popup, and only when the popup stack is empty; the others
        /// stay queued for later pops to serve.
        /// </summary>
        public void PushAllQueued()
        {
            if (mPopupStack.Count == 0 && mQueuedControllers.Count != 0)
            {
                Tuple<IUIController, PopupPushParams> cachedPopup = mQueuedControllers.Dequeue();
                IUIController next = cachedPopup.Item1;
                PopupPushParams pushParams = cachedPopup.Item2;
                PushOnTop(next, pushParams);
            }
        }

        public void QueueAllOfState(GameState gameState)
        {
            List<Type> typesToRemove = new List<Type>();
            Queue<int> storedPopups;
            // Only the queue for the exact runtime type of gameState is drained.
            if (mGameStateQueues.TryGetValue(gameState.GetType(), out storedPopups))
            {
                typesToRemove.Add(gameState.GetType());
                while (storedPopups.Count > 0)
                {
                    int hash = storedPopups.Dequeue();
                    Tuple<IUIController, PopupPushParams> popupItem;
                    // A key whose popup was already released through another state's queue is no
                    // longer stored and is skipped. So a popup parked for states X and Y is pushed
                    // only by whichever of the two is drained first.
                    if (mStoredControllers.TryGetValue(hash, out popupItem))
                    {
                        // PushQueued shows the popup at once, or puts it in the FIFO queue if a
                        // popup is already on the stack.
                        PushQueued(popupItem.Item1, popupItem.Item2);
                        mStoredControllers.Remove(hash);
                    }
                }
            }

            // Removal waits until after the loop; the list only ever holds this state's type.
            foreach (Type t in typesToRemove)
                mGameStateQueues.Remove(t);
        }

        public bool Pop(bool showNext = true)
        {
            // The active controller stack, not the popup view stack, decides whether there is
            // anything to pop.
            if (mActiveControllers.Count == 0)
                return false;

            // Both stacks lose their top together; the value returned is the view stack's result.
            bool result = mPopupStack.Pop();
            IUIController popped = mActiveControllers.Pop();

            // Only a popup that owns an overlay removes one, so an overlay belonging to a popup
            // beneath it stays.
            if (mOverlayOwners.Remove(popped))
                RemoveOverlay();

            // Blur is switched off on every pop. Pending blur callbacks are dropped, so an
            // unfinished blur-in cannot attach its popup afterwards.
            mScreenBlur.ToggleBlur(false, false);
            mScreenBlur.OnBlurComplete -= OnBlurComplete;
            mScreenBlur.OnBlurOutComplete -= OnBlurOutComplete;

            if (mActiveControllers.Count > 0)
            {
                IUIController controller = mActiveControllers.Peek();
                // A popup marked by QueueForPop that is now on top is popped as well, using its
                // saved showNext. That nested call also deals with the waiting queue, so this call
                // returns its result.
                if (mQueuedForDismissal.ContainsKey(controller))
                {
                    bool show = mQueuedForDismissal[controller];
                    mQueuedForDismissal.Remove(controller);
                    return PopIfTopmost(controller, show);
                }
            }


            // Waiting popups are served only once no popup view remains. With showNext, the next
            // one is pushed; otherwise every waiting popup is parked for the GSTownSquare state
            // via PushToState.
            if (mPopupStack.Count == 0 && mQueuedControllers.Count != 0)
            {
                if (showNext)
                {
                    Tuple<IUIController, PopupPushParams> cachedPopup = mQueuedControllers.Dequeue();
                    PushOnTop(cachedPopup.Item1, cachedPopup.Item2);
                }
                else
                {
                    while (mQueuedControllers.Count > 0)
                    {
                        Tuple<IUIController, PopupPushParams> cachedPopup = mQueuedControllers.Dequeue();
                        PushToState(cachedPopup.Item1, cachedPopup.Item2, typeof(GSTownSquare));
                    }
                }
            }

            return result;
        }

        public bool PopIfTopmost(IUIController controller, bool showNext = true)
        {
            if (controller != null && mActiveControllers.FirstOrDefault() == controller)
            {
                return Pop(showNext);
            }

            return false;
        }

        /// <summary>
        /// Overlays owned by the popups above the controller are removed along with them.
        /// </summary>
        public bool PopAllAbove(IUIController controller)
        {
            if (mActiveControllers.Contains(controller))
            {
                // Controllers above the target drop their overlays but get no blur toggling or
                // dismissal handling; the view stack is then trimmed to the target's view type.
                while (mActiveControllers.Peek() != controller)
                {
                    if (mOverlayOwners.Remove(mActiveControllers.Pop()))
                        RemoveOverlay();
                }

                mPopupStack.PopAllAbove(controller.GetViewType());
                return true;
            }

            return false;
        }

        public void PopAllActive()
        {
            // Pop runs with showNext true here, so a waiting popup can be pushed as the last
            // active one leaves. If that popup becomes active at once, it is popped in turn.
            while (ActivePopupCount > 0)
            {
                Pop();
            }
        }

        /// <summary>
        /// Stored state popups are discarded together with their state queues.
        /// </summary>
        public void PopAll()
        {
            // The queues are emptied first so the pops that follow have nothing to bring up.
            mQueuedControllers.Clear();
            mGameStateQueues.Clear();
            mStoredControllers.Clear();
            PopAllActive();
        }

        public void QueueForPop(IUIController controller, bool showNext = true)
        {
            // If the controller is not on top, the request is stored and carried out by Pop once
            // the popup above it closes; a later call for the same controller overwrites its
            // showNext.
            if (!PopIfTopmost(controller, showNext))
                mQueuedForDismissal[controller] = showNext;
        }

        public bool IsQueued(IUIController controller)
        {
            IEnumerable<IUIController> queuedControllers = mQueuedControllers.Select(cont => cont.Item1);
            return queuedControllers.Contains(controller);
        }

        public bool IsActive(IUIController controller)
        {
            return mActiveControllers.Contains(controller);
        }

        /// <summary>
        /// Hides or shows every active popup view that is a DisplayObject, plus every overlay,
        /// without changing any stack.
        /// </summary>
        public void TogglePopupVisibility(bool visible)
        {
            if (mActiveControllers.Count == 0)
                return;

            foreach(IUIController controller in mActiveControllers)
            {
                UserInterface.IUIView view = controller.View;
                DisplayObject obj = view as DisplayObject;
                if (obj != null)
                    obj.Visible = visible;
            }

            mOverlays.ForEach(o => o.Visible = visible);
        }

        private void EnsureTypeRegistered(Type regType)
        {
            if (!mRegisteredTypes.Contains(regType))
            {
                mPopupStack.RegisterMenuType(regType, DefaultAttachmentLayer);
                mRegisteredTypes.Add(regType);
            }
        }

        /// <summary>
        /// Builds an overlay sprite covering the layer manager's scaled bounds. With a texture it
        /// is bitmap-filled and scaled to fit; for example, bounds 1920 wide over a texture 480
        /// wide give scaleX 4. Without a texture it gets a solid kBackerColor fill. The sprite is
        /// pushed but not attached here; SetOverlayLayer attaches it.
        /// </summary>
        private void SetupOverlay(Ixtarex.Engine.Texture texture = null, int animationTime = 0)
        {
            Sprite screenblurSprite = new Sprite();

            if (texture != null)
            {
                float scaleX = mLayerManager.ScaledBounds.Width / texture.Width;
                float scaleY = mLayerManager.ScaledBounds.Height / texture.Height;
                screenblurSprite.Graphics.BeginBitmapFill(Ixtarex.Engine.UI.Flash.Display.BitmapData.FromTexture((Ixtarex.Engine.Texture2D)texture), Ixtarex.Engine.UI.Flash.Geom.Matrix.ScaleMatrix(new Ixtarex.Engine.Vector3(scaleX, scaleY, 1)), false);
                screenblurSprite.Graphics.DrawRect(new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0, 0, mLayerManager.ScaledBounds.Width, mLayerManager.ScaledBounds.Height));
            }
            else
            {
                screenblurSprite.Graphics.BeginFill(kBackerColor);
                screenblurSprite.Graphics.DrawRect(0, 0, mLayerManager.ScaledBounds.Width, mLayerManager.ScaledBounds.Height);
            }

            screenblurSprite.Graphics.EndFill();

            mOverlays.Push(screenblurSprite);

            TweenMax.KillAllByTag(kOverlayTweenTag);

            // Taps on the overlay go to OnOverlayTapped. A nonzero animationTime starts the popup
            // scale-in rather than a tween of the overlay itself.
            screenblurSprite.TouchTap += OnOverlayTapped;
            if (animationTime > 0)
                ScaleInPopup();
        }

        private void RemoveOverlay()
        {
            TweenMax.KillAllByTag(kOverlayTweenTag);

            // Overlay tweens are killed even when there is no overlay to remove.
            if (mOverlays.Count == 0)
                return;

            Sprite sprite = mOverlays.Peek();

            // The overlay is detached only if it has a parent, but it is popped from the stack
            // either way.
            if (sprite?.Parent != null)
            {
                sprite.Parent.RemoveChild(sprite);
            }

            mOverlays.Pop();
        }
        
        private void SetOverlayLayer(UserInterface.UILayer layer, Ixtarex.Engine.Texture texture, int animationTime = 0)
        {
            // Adds an overlay only while overlays are fewer than active popups, and gives it to
            // the current top controller. It is inserted one below the layer's item count, under
            // the popup attached last.
            if (mOverlays.Count < mActiveControllers.Count)
            {
                SetupOverlay(texture, animationTime);
                mOverlayOwners.Add(mActiveControllers.Peek());
                mLayerManager.AddToLayer(layer, mOverlays.Peek(), mLayerManager.GetNumItemsOnLayer(layer) - 1);
            }
        }

        private void OnOverlayTapped(object sender, TouchEventArgs touchEvent)
        {
            // Only a top popup whose view is a PopupView with OverlayCloseable set reacts to taps.
            if (mActiveControllers.FirstOrDefault()?.View is UserInterface.PopupView)
            {
                UserInterface.PopupView popupView = mActiveControllers.FirstOrDefault().View as UserInterface.PopupView;

                if (popupView.OverlayCloseable)
                {
                    IUIController controller = mActiveControllers.FirstOrDefault();
                    // Assemble popups log a skip interaction and close through their own
                    // PopIfTopmost, while every other popup closes through Pop. The close sound
                    // plays in both cases.
                    if (controller is AssemblePopupController)
                    {
                        TrackingEventHelper.CreateAssemblePopupInteractionEvent(((AssemblePopupController)controller).ItemId, TRACKING_POPUP_INTERACTION.TRACKING_POPUP_INTERACTION_SKIP);
                        (controller as AssemblePopupController).PopIfTopmost();
                    }
                    GameSoundManager.Instance.PlaySound("play_menu_close");
                    if (!(controller is AssemblePopupController))
                        Pop();
                }
            }
        }
    }
}
