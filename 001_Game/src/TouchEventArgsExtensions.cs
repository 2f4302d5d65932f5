/*
 * Report which phase of event dispatch a touch event is in, by comparing its Phase with the
 * capturing, target and bubbling values of EventPhase.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;

namespace Game
{
    public static class TouchEventArgsExtensions
    {
        public static bool IsInCapturePhase(this TouchEventArgs evt)
        {
            return evt.Phase == EventPhase.Capturing;
        }
        public static bool IsInTargetPhase(this TouchEventArgs evt)
        {
            return evt.Phase == EventPhase.Target;
        }
        public static bool IsInBubblePhase(this TouchEventArgs evt)
        {
            return evt.Phase == EventPhase.Bubbling;
        }
    }
}
