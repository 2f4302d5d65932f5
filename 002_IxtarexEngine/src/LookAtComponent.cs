/*
 * Turns its object each update to face TargetGameObject, keeping its own up direction, and repeats
 * that in the editor while the world is not running.
 */
using Ixtarex.Aspects;
using Ixtarex.Sequences;

namespace Ixtarex.Engine
{
    [Scriptable]
    [KeepInHeadlessMode(false)]
    [Component("Animation/Look At", false)]
    public class LookAtComponent : Component
    {
        public GameObject TargetGameObject { get; set;}

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (TargetGameObject != null)
            {
                var look = Quaternion.LookRotation((TargetGameObject.WorldPosition - GameObject.WorldPosition).GetNormalized(), 
                    GameObject.Up.GetNormalized());

                // A NaN or invalid rotation is skipped, leaving the current rotation as it was.
                if (!look.IsNaN && look.IsValid)
                    GameObject.WorldRotation = look;
            }
        }

        public override void OnEditorUpdate()
        {
            // Acts only while the world is stopped, reusing OnUpdate so the facing is applied in
            // the editor.
            if (!World.IsRunning)
            {
                base.OnEditorUpdate();
                OnUpdate();
            }
        }
    }
}
