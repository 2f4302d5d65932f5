/*
 * Raises the tutorial manager's forced-return flag and ends at once; the action itself moves
 * nothing.
 */
using Ixtarex.Engine;

namespace Game
{
    [Component("Tutorial/Action/ReturnToPiptownTutorialAction", false)]
    public class ReturnToPiptownTutorialAction : TutorialAction
    {
        protected override void Create()
        {
            TutorialManager.Instance.ForceReturnToPiptown = true;

            EndAction();
        }
        public override void Destroy()
        {
        }
    }
}
