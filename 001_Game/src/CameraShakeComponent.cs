/*
 * Shakes the owning game object by rotating it each update with Perlin noise on yaw, pitch and
 * roll. Trauma, raised through AddTrauma or the "Add Trauma" verb, decays by one per second of
 * world time and scales both the shake strength and the noise speed. While trauma is positive or
 * idle shake is on, the previous frame's shake rotation is undone before the new one is applied,
 * so the offset never builds up.
 */
using System;
using lannelia;
using Ixtarex.Engine;



namespace Game
{
    [Ixtarex.Engine.Component("Camera/CameraShakeComponent")]
    class CameraShakeComponent : GameComponent
    {
        Quaternion mLastRotation;
        
        public float MaxYaw { get; set; } = 10.0f;
        public float MaxPitch { get; set; } = 5.0f;
        public float MaxRoll { get; set; } = 5.0f;

        public float TimeScale { get; set; } = .25f;
        public float ShakeAmount { get; set; } = .1f;
        public float CurrentShake { get; set; } = 2.0f;

        [Ixtarex.Util.Range(0.0, 1.0)]
        public float Trauma { get; set; } = 0.0f;

        public bool EnableIdleShake { get; set; } = false;
        
        public override void OnActivate()
        {
            base.OnActivate();

            // Starts from identity so the first inverse rotation in OnUpdate leaves the object
            // unchanged.
            mLastRotation = Quaternion.Identity;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        [Ixtarex.Util.Verb("Add Trauma")]
        public void AddTrauma()
        {
            AddTrauma(0.25f);
        }

        public void AddTrauma(float traumaLevel)
        {
            Trauma += traumaLevel;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            float timeScale = TimeScale;

            if (Trauma > 0.0f)
            {
                // Decays at one unit per second, so a single AddTrauma(0.25) lasts about a quarter
                // second.
                Trauma -= World.DeltaTime.Seconds;
                // Scales noise speed by trauma, so the shake slows as trauma fades.
                timeScale *= Trauma;
            }
            else
            {
                Trauma = 0.0f;
            }

            if ((Trauma > 0.0f) || EnableIdleShake)
            {
                // Example: Trauma 0.5, CurrentShake 2 and ShakeAmount 0.1 give 1.1, so yaw reaches
                // at most MaxYaw 10 times 1.1 times the noise value.
                float traumaPow = CurrentShake * Trauma + ShakeAmount;
                float yawDegrees = MaxYaw * traumaPow * PerlinNoise.Generate((GameApplication.Instance.ApplicationTime.Seconds) * timeScale);
                Angle yaw = new Angle() { Degrees = yawDegrees };

                // The +500 and +1000 offsets sample different stretches of noise, so the three
                // axes move independently.
                float pitchDegrees = MaxPitch * traumaPow * PerlinNoise.Generate((GameApplication.Instance.ApplicationTime.Seconds + 500.0f) * timeScale);
                Angle pitch = new Angle() { Degrees = pitchDegrees };

                float rollDegrees = MaxRoll * traumaPow * PerlinNoise.Generate((GameApplication.Instance.ApplicationTime.Seconds + 1000.0f) * timeScale);
                Angle roll = new Angle() { Degrees = rollDegrees };


                // Undoes last frame's shake before applying the new one, keeping rotation relative
                // to the unshaken orientation.
                GameObject.Rotate(mLastRotation.Inverse());

                mLastRotation = Quaternion.FromYawPitchRoll(yaw, pitch, roll);
                GameObject.Rotate(mLastRotation);
            }
        }

        
    }
}
