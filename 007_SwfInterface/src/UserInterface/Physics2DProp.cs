/*
 * Holds one scalar's start and current value and converts velocity and acceleration given per time
 * unit into per-step v and a.
 */
namespace UserInterface
{
	internal class Physics2DProp
	{
		public float start;

		public float velocity;

		public float v;

		public float a;

		public float value;

		public float acceleration;

		public Physics2DProp(float start, float velocity, float acceleration, int stepsPerTimeUnit)
		{
			this.value = (this.start = start);
			this.velocity = velocity;
			v = this.velocity / stepsPerTimeUnit;
			// Non-positive acceleration is stored as zero; acceleration 120 with 60 steps gives a
			// = 120 / 3600.
			if (acceleration > 0f) {
				this.acceleration = acceleration;
				a = this.acceleration / (stepsPerTimeUnit * stepsPerTimeUnit);
			}
			else {
				a = (this.acceleration = 0f);
			}
		}
	}
}
