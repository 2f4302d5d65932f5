/*
 * Spins its game object about Axis at AngularVelocity. During play it turns every frame; in the
 * editor it turns only while EditorPreview is set and play is stopped. Both paths pass a frame
 * time to Update.
 */
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    [Component("Gameplay/Rotator")]
    public class RotatorComponent : Component
    {
        [TemplateIgnore(true)]
        public bool EditorPreview { get; set; }

        public Angle AngularVelocity { get; set; } = Angle.Tau * 0.25f;

        public Vector3 Axis { get; set; } = Vector3.Up;
        public override void OnUpdate()
        {
            Update(World.DeltaTime);
        }
        public override void OnEditorUpdate()
        {
            if (EditorPreview && World.PlayMode == PlayMode.Stopped)
            {
                Update(GameApplication.Instance.ApplicationDeltaTime);
            }
        }
        private void Update(Time time)
        {
            if (time != Time.Zero)
            {
                // With the default quarter turn per second, a 0.5 s frame turns the object by
                // Tau/8.
                Quaternion rot = Quaternion.FromAngleAxis(AngularVelocity * time.Seconds, Axis);
                GameObject.LocalRotation = rot * GameObject.LocalRotation;
            }
        }
    }
}
