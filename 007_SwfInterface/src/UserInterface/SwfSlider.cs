/*
 * Drives a slider built from two children named Indicator and Track, holding its value as a
 * fraction from 0 to 1. Setup waits until the clip reaches the stage, finds both children, picks
 * the direction from the track's longer side and places the indicator. A touch on the indicator
 * saves the touch point and starting fraction; stage move events turn drag distance into a new
 * fraction, which goes through Position, moves the indicator and raises OnPositionChanged.
 * Releasing returns to listening on the indicator only. Orientation decides which end of the track
 * means 0.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using SwfInterface;
using System;
using Common;

namespace UserInterface
{
    public class SwfSlider : SwfMovieClip
    {
        /// <summary>
        /// SetDefaultDirection replaces this when the slider reaches the stage, so a direction set
        /// earlier does not survive setup.
        /// </summary>
        SliderDirection mDirection = SliderDirection.Horizontal;

        public SliderDirection Direction
        {
            get { return mDirection; }
            set
            {
                if (mDirection != value)
                {
                    mDirection = value;
                    // Repositions for the new axis without raising OnPositionChanged, since the
                    // value is unchanged.
                    SetIndicatorByPercentage(mPosition, false);
                }
            }
        }

        public bool AtBeginning { get { return Position == 0.0f; } }

        public bool AtEnd { get { return Position == 1.0f; } }

        public InteractiveObject IndicatorObj { get; private set; }

        public DisplayObject TrackObj { get; private set; }

        VerticalSliderOrientation mVerticalOrientation = VerticalSliderOrientation.Bottom;

        public VerticalSliderOrientation VerticalOrientation
        {
            get { return mVerticalOrientation; }
            set {
                mVerticalOrientation = value;
                // Unlike Direction, both orientation setters reposition and raise
                // OnPositionChanged even with an unchanged value, because the same fraction now
                // maps to the other end of the track.
                SetIndicatorByPercentage(mPosition, true);
            }
        }

        HorizontalSliderOrientation mHorizontalOrientation = HorizontalSliderOrientation.Right;

        public HorizontalSliderOrientation HorizontalOrientation
        {
            get { return mHorizontalOrientation; }
            set { mHorizontalOrientation = value; SetIndicatorByPercentage(mPosition, true); }
        }

        float mPosition = 0.0f;
        /// <summary>
        /// 0 - lower part of the slider --> lowerNumberTypded
        /// 1 - upper part of the slider --> higherNumberTyped
        /// 0.5 is slider at 50% | everything else is mapped
        /// </summary>
        public float Position
        {
            // Values are scaled by 100, passed through GameMath.Round and scaled back, keeping two
            // decimal places; a new value that rounds to the stored one is ignored by the setter.
            get { return GameMath.Round(mPosition * 100) / 100.0f; }
            set
            {
                value = GameMath.Round(value * 100) / 100.0f;

                if (mPosition != value)
                {
                    // The setter does not clamp: a value outside 0 to 1 is stored as given, and
                    // only the indicator is held inside the track by SetIndicatorPosition.
                    SetIndicatorByPercentage(value);
                }
            }
        }

        public event PositionChangedArgs OnPositionChanged;

        /// <summary>
        /// Each move is measured from the drag's starting touch and fraction, not from the previous
        /// move.
        /// </summary>
        private Vector2 mSavedMousePosition;
        private float mSavedIndicatorPercentage;

        public SwfSlider()
        {
            AddedToStage += OnAddedToStage;
        }

        void OnAddedToStage(object sender, EventArgs e)
        {
            //Подписываемся на работу с мышкой:
            AddedToStage -= OnAddedToStage;

            IndicatorObj = GetIndicator();
            TrackObj = GetTrack();

            if (IndicatorObj == null || TrackObj == null)
            {
                LogUtils.Error(string.Format("Unable to initialize Slider. Either the Indicator -> {0} or the Track -> {1} is null.", IndicatorObj, TrackObj));
                // Left uninitialised: no touch listeners are attached, and any later position
                // change only stores the value.
                return;
            }

            SetDefaultDirection();
            SetupIdleListeners();
            SetIndicatorByPercentage(mPosition, false);
        }

        private void OnTouchBegin(object sender, TouchEventArgs touchEvent)
        {
            // Switches to drag mode: moves and the release are read from the stage, so the drag
            // continues after the finger leaves the indicator.
            SetupHoldListeners();

            mSavedMousePosition = touchEvent.StagePos;
            mSavedIndicatorPercentage = mPosition;
        }

        private void OnTouchMove(object sender, TouchEventArgs touchEvent)
        {
            float newPosPercentage = mSavedIndicatorPercentage;

            if (Direction == SliderDirection.Horizontal)
            {
                float movePower = HorizontalOrientation == HorizontalSliderOrientation.Left ? 1 : -1;
                // Stage distance divided by AbsoluteScale gives local units, then by the free
                // travel (track minus indicator). Example: track width 200, indicator width 20,
                // scale 1, Left orientation: a 90 pixel drag right adds 90 / 180 = 0.5; Right
                // flips the sign to match its reversed mapping.
                newPosPercentage += (movePower * ((touchEvent.StagePos.X - mSavedMousePosition.X) / AbsoluteScale.X)) / (TrackObj.Width - IndicatorObj.Width);
            }
            else
            {
                // Bottom puts 0 at the bottom, so moving down (growing Y) lowers the fraction.
                float movePower = VerticalOrientation == VerticalSliderOrientation.Bottom ? -1 : 1;
                newPosPercentage += (movePower * ((touchEvent.StagePos.Y - mSavedMousePosition.Y) / AbsoluteScale.Y)) / (TrackObj.Height - IndicatorObj.Height);
            }

            // Only clamped here; rounding and repositioning happen in the Position setter.
            Position = GameMath.Clamp(newPosPercentage, 0.0f, 1.0f);
        }

        private void OnTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            SetupIdleListeners();
        }

        void SetupHoldListeners()
        {
            IndicatorObj.TouchBegin -= OnTouchBegin;
            Stage.TouchEnd += OnTouchEnd;
            Stage.TouchMove += OnTouchMove;
        }

        void SetDefaultDirection()
        {
            mDirection = TrackObj.Width > TrackObj.Height ? SliderDirection.Horizontal : SliderDirection.Vertical;
        }

        void SetupIdleListeners()
        {
            // Stage handlers go first so the drag stops at release; SetupHoldListeners removed
            // TouchBegin, so the indicator regains a single handler.
            Stage.TouchEnd -= OnTouchEnd;
            Stage.TouchMove -= OnTouchMove;
            IndicatorObj.TouchBegin += OnTouchBegin;
        }

        void SetIndicatorPosition(float X, float Y)
        {
            Vector2 indicatorCenter = new Vector2(IndicatorObj.Width / 2.0f, IndicatorObj.Height / 2.0f);
            Vector2 trackCenter = new Vector2(TrackObj.Width / 2.0f, TrackObj.Height / 2.0f);

            // The moving axis is clamped between the track's start and its end less the indicator
            // size, the other axis centres the indicator on the track, and the unused argument is
            // ignored.
            if (Direction == SliderDirection.Horizontal)
            {
                //sets position on X axis
                IndicatorObj.X = GameMath.Max(GameMath.Min(X, TrackObj.X + TrackObj.Width - IndicatorObj.Width), TrackObj.X);
                IndicatorObj.Y = TrackObj.Y + trackCenter.Y - indicatorCenter.Y;
            }
            else
            {
                //sets position on Y axis
                IndicatorObj.X = TrackObj.X + trackCenter.X - indicatorCenter.X;
                IndicatorObj.Y = GameMath.Max(GameMath.Min(Y, TrackObj.Y + TrackObj.Height - IndicatorObj.Height), TrackObj.Y);
            }
        }

        void SetIndicatorByPercentage(float percentage, bool callback = true)
        {
            mPosition = percentage;
            // Right and Bottom are reversed, so 0 lies at the right or bottom end. Example: track
            // X 10, width 200, indicator width 20, Right and 0.25 give mapped 0.75 and X = 10 +
            // 180 * 0.75 = 145.
            bool reversed = Direction == SliderDirection.Horizontal ? HorizontalOrientation == HorizontalSliderOrientation.Right : VerticalOrientation == VerticalSliderOrientation.Bottom;
            float mappedPercentage = reversed ? (1.0f - percentage) : percentage;

            // Before the children are found, only the value is stored; OnAddedToStage applies it.
            if (TrackObj != null && IndicatorObj != null)
            {
                if (Direction == SliderDirection.Horizontal)
                {
                    SetIndicatorPosition(TrackObj.X + (TrackObj.Width - IndicatorObj.Width) * (mappedPercentage), 0.0f);
                }
                else
                {
                    SetIndicatorPosition(0.0f, TrackObj.Y + (TrackObj.Height - IndicatorObj.Height) * mappedPercentage);
                }
            }

            // The event reports the rounded Position, not the raw percentage.
            if (callback)
                OnPositionChanged?.Invoke(this, Position);
        }

        private InteractiveObject GetIndicator()
        {
            return GetChildByName<InteractiveObject>("Indicator");
        }

        private DisplayObject GetTrack()
        {
            return GetChildByName<DisplayObject>("Track");
        }

        public enum HorizontalSliderOrientation
        {
            Left,
            Right
        }

        public delegate void PositionChangedArgs(SwfSlider sender, float position);

        public enum SliderDirection
        {
            Vertical,
            Horizontal
        }

        public enum VerticalSliderOrientation : int
        {
            Top,
            Bottom
        }
    }
}
