/*
 * Turns a movie clip with child clips named "On" and "Off" into a two-state checkbox: one of them
 * is visible depending on Checked, and a tap toggles the state unless Disabled. Taps come from the
 * state clips when either is a SwfButtonSimple, otherwise from a Bounds sprite covering the clip's
 * local bounds. Changes through Checked or Toggle raise OnStateChanged, while SetCheckState can
 * change the state silently.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface
{
    public class SwfCheckBox : SwfInterface.SwfMovieClip
    {
        public delegate void StateChangedDelegate(SwfCheckBox sender, bool state);
        /// <summary>
        /// Raised only on an actual change and only when triggerCallback is true.
        /// </summary>
        public event StateChangedDelegate OnStateChanged;

        bool mChecked;
        public bool Checked { get => mChecked; set => SetCheckState(value, true); }

        bool mDisabled;
        /// <summary>
        /// Forwards the flag to whichever state clips are SwfButtonSimple; Toggle also checks it,
        /// so taps are ignored while disabled.
        /// </summary>
        public bool Disabled
        {
            get => mDisabled;
            set
            {
                mDisabled = value;

                if (OffState is SwfInterface.SwfButtonSimple)
                {
                    ((SwfInterface.SwfButtonSimple)OffState).Disabled = mDisabled;
                }
                if (OnState is SwfInterface.SwfButtonSimple)
                {
                    ((SwfInterface.SwfButtonSimple)OnState).Disabled = mDisabled;
                }
            }
        }

        bool mDebugBounds = false;
        public bool DebugBounds
        {
            get => mDebugBounds;
            set
            {
                if (mDebugBounds == value)
                    return;

                mDebugBounds = value;
                Bounds.Alpha = mDebugBounds ? 1 : 0;
            }
        }

        /// <summary>
        /// Starts as an unattached sprite; RegenerateBounds replaces it with one drawn over the
        /// clip.
        /// </summary>
        public InteractiveObject Bounds { get; private set; } = new Sprite();

        public SwfCheckBox() : base()
        {
            // If either state clip is missing the constructor stops here, and no bounds or tap
            // handlers are set up.
            if (false == Validate())
                return;

            RegenerateBounds();
            Refresh();
        }

        /// <summary>
        /// Setting the current state again does nothing: no refresh and no event.
        /// </summary>
        public void SetCheckState(bool state, bool triggerCallback)
        {
            if (mChecked == state)
                return;

            mChecked = state;
            Refresh();

            if (triggerCallback)
            {
                OnStateChanged?.Invoke(this, mChecked);
            }
        }

        public void Toggle()
        {
            if (Disabled)
                return;

            Checked = !Checked;
        }

        /// <summary>
        /// The sprite is sized from LocalBounds at the time of the call, so the clip's current size
        /// is only covered after calling this again.
        /// </summary>
        public void RegenerateBounds()
        {
            if (Bounds != null)
            {
                RemoveChild(Bounds);
            }
            Bounds = GenerateBounds();
            SetupListeners();
        }

        void SetupListeners()
        {
            if (false == Validate())
                return;

            // Both state clips get the handler even if only one of them is a SwfButtonSimple, and
            // Bounds stops taking input.
            if ((OnState is SwfInterface.SwfButtonSimple) || (OffState is SwfInterface.SwfButtonSimple))
            {
                Bounds.MouseEnabled = false;
                // Removing before adding keeps repeated calls from subscribing the handler twice.
                OffState.TouchTap -= OnTapped;
                OnState.TouchTap -= OnTapped;
                OffState.TouchTap += OnTapped;
                OnState.TouchTap += OnTapped;
            }
            else
            {
                Bounds.MouseEnabled = true;
                Bounds.TouchTap -= OnTapped;
                Bounds.TouchTap += OnTapped;
            }
        }

        void OnTapped(object sender, TouchEventArgs touchEvent) => Toggle();

        void Refresh()
        {
            if (false == Validate())
                return;

            OnState.Visible = Checked;
            OffState.Visible = !Checked;
        }

        InteractiveObject GenerateBounds()
        {
            Sprite sprite = new Sprite();
            sprite.Graphics.BeginFill(new Color32(0, 0, 0, 100));
            sprite.Graphics.DrawRect(LocalBounds.X, LocalBounds.Y, LocalBounds.Width, LocalBounds.Height);
            sprite.Graphics.EndFill();
            sprite.Alpha = mDebugBounds ? 1 : 0.001f;
            AddChild(sprite);

            return sprite;
        }

        bool Validate()
        {
            Common.LogUtils.Assert(OffState != null, "Unable to find OffState clip.");
            Common.LogUtils.Assert(OnState != null, "Unable to find OnState clip.");

            return OffState != null && OnState != null;
        }

        /// <summary>
        /// Looked up by child name on every access rather than cached.
        /// </summary>
        InteractiveObject OffState { get => GetChildByName<InteractiveObject>("Off"); }
        InteractiveObject OnState { get => GetChildByName<InteractiveObject>("On"); }
    }
}
