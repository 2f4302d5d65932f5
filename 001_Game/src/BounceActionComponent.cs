/*
 * Squashes and stretches the object's Y scale once over a given time, then restores it and removes
 * itself. Bounce starts or restarts the effect, and each update advances the time and recomputes
 * the scale.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
    [Ixtarex.Engine.Component("Action/BounceAction", false)]
	public class BounceActionComponent : Ixtarex.Engine.Component
    {
		private const float kIntensity = 0.25f;

		private float TotalTime = 0;
		private float mCurrentTime = 0;
		private const int kNumBounces= 1;
		bool isStarted = false;

		public void Bounce(float time)
		{
			TotalTime = time;
			isStarted = true;
			mCurrentTime = 0.0f;
		}
        public override void OnUpdate() 
        {
			if( isStarted )
			{					
				mCurrentTime+= World.DeltaTime.Seconds;

				// The magnitude is |sin(πt/T)| times a linear decay (1 − t/T) times 0.25, e.g. T =
				// 1 and t = 0.5 give 1 × 0.5 × 0.25 = 0.125, so Y scale is 1.125.
				double mCurrentMagnitude = (System.Math.Abs(System.Math.Sin(mCurrentTime *System.Math.PI / TotalTime* kNumBounces)) *( -mCurrentTime /TotalTime + 1) * kIntensity );            

				GameObject.LocalScale = GameObject.LocalScale.WithY((float)(1.0 + mCurrentMagnitude));

                if (mCurrentTime >= TotalTime)
                {
                    isStarted = false;
					// Y is reset to exactly 1 because the last frame's t can overshoot T and leave
					// a small leftover scale.
					GameObject.LocalScale = GameObject.LocalScale.WithY(1.0f);
					// Destroy the component when being done
					GameObject.RemoveComponent(this);
				}
			}
		}

	}
}
