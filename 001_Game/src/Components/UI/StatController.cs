/*
 * Animates one gear stat row: the amount text shows the bonus Value in yellow and a second text
 * shows the current stat. Combine chains three tweens through OnComplete callbacks: it fades the
 * current stat in just left of the amount, slides it onto the amount, then clears it and starts a
 * 33 ms ticker. The ticker counts the amount from Value up to Value plus CurrentStat and turns it
 * blue at the end. SetData and Reset restore the starting texts, and Clear stops the ticker and
 * blanks the row.
 */
using UserInterface;
using SwfInterface.GearPanel;
using Ixtarex.Engine;

namespace Game.Components.UI
{
    class StatController
    {
        private const uint kColorYellow = 0xffcd03;
        private const uint kColorBlue = 0xd6f8ff;
        private const int kTick = 33;

        public GearDetailsStatsItem View { get; private set; }
        public MinifigAttributeId TargetAttribute { get; private set; }
        public int Value { get; private set; }
        public float CurrentValue { get; private set; }
        public int CombinationTimeMS { get; set; } = 500;
        public int CurrentStat { get; private set; }

        /// <summary>
        /// Fires every kTick ms; OnTick is attached once, in the constructor.
        /// </summary>
        private TimerWrapper mTicker = new TimerWrapper(kTick);
        private TweenLite mCombinationTween;

        public StatController(GearDetailsStatsItem view)
        {
            View = view;
            mTicker.Tick += OnTick;

            Clear();
        }

        public void SetData(MinifigAttributeId attribute, int value, int currentStat)
        {
            TargetAttribute = attribute;
            Value = value;
            CurrentValue = 0;
            CurrentStat = currentStat;
            Reset();
        }

        /// <summary>
        /// Each phase kills the previous tween first, so calling Combine again restarts from the
        /// first phase.
        /// </summary>
        public void Combine(int delayMS = 0)
        {
            Reset();

            mCombinationTween?.Kill();

            View.OriginalTF.X = View.AmountTF.X - View.OriginalTF.Width;
            View.OriginalTF.SetText(CurrentStat);

            mCombinationTween = TweenLite.To(View.OriginalTF, 200, new TweenLiteArgs
            {
                Delay = delayMS,
                Alpha = 1,
                OnComplete = Phase2,
            });
        }

        private void Phase2(ITween tween, object args)
        {
            mCombinationTween?.Kill();

            mCombinationTween = TweenLite.To(View.OriginalTF, 200, new TweenLiteArgs
            {
                X = View.AmountTF.X,
                OnComplete = Phase3,
            });
        }

        private void Phase3(ITween tween, object args)
        {
            mCombinationTween?.Kill();

            View.OriginalTF.SetText(string.Empty);
            View.OriginalTF.X = View.AmountTF.X - View.OriginalTF.Width;
            Tick(Value, Value + CurrentStat);
        }

        public void Reset()
        {
            View.TitleTF.SetText(TargetAttribute.LocName());
            View.AmountTF.TextColor = kColorYellow;
            View.AmountTF.SetText(Localization.ENTRY.ADD_AMOUNT, Value);
            View.OriginalTF.SetText(CurrentStat);
        }

        public void Clear()
        {
            mTicker.Stop();
            TargetAttribute = MinifigAttributeId.NONE;
            Value = 0;
            CurrentValue = 0;
            View.TitleTF.SetText(string.Empty);
            View.OriginalTF.SetText(string.Empty);
            View.AmountTF.SetText(string.Empty);
        }

        private void Tick(int from, int to)
        {
            mTicker.Stop();
            // The target is carried in the timer's event data and read back in OnTick.
            mTicker.SetEventArgs(to);
            CurrentValue = from;
            View.AmountTF.TextColor = kColorYellow;
            View.AmountTF.SetText(from);
            mTicker.Start();
        }

        private void OnTick(object sender, TimerEventArgs e)
        {
            int to = (int)e.TimerData;
            // Steps are sized to finish in about CombinationTimeMS: with Value 20, CurrentStat 100
            // and 500 ms, 500/33 is 15 by integer division and 100/15 rounds up to 7, so the text
            // goes 27, 34 and so on, clamping to 120 on the fifteenth tick.
            float diff = GameMath.Ceil((to - Value) / (float)(CombinationTimeMS / kTick));

            // CurrentValue starts at the 'from' shown by Tick; Min clamps the last step so
            // equality ends the count.
            CurrentValue = GameMath.Min(to, CurrentValue + diff);
            View.AmountTF.SetText(CurrentValue);

            if (CurrentValue == to)
            {
                mTicker.Stop();
                View.AmountTF.TextColor = kColorBlue;
            }
        }
    }
}
