/*
 * Writes Message to the info log and ends at once, so a step can log its progress without waiting.
 */
using Common;
using Ixtarex.Engine;

namespace Game
{
    [Component("Tutorial/Action/TutorialDebugMessage", false)]
    public class TutorialDebugMessage : TutorialAction
    {
        public string Message { get; set; } = "";

        protected override void Create()
        {
            LogUtils.Info(Message);
            EndAction();
        }
        public override void Destroy()
        {
        }
    }
}
