/*
 * Reports completion of every tutorial-flagged daily activity with its rewards, whatever its claim
 * state, then ends the action.
 */
using System.Linq;

namespace Game
{
    public class TutorialForceDailyRewards : TutorialAction
    {
        protected override void Create()
        {
            foreach (var activityInfo in AchievementManager.Instance.DailyActivities.Where(i => i.tutorial))
            {
                TorNetServerManager.Instance.SendCompleteActivity(activityInfo.Id, activityInfo.rewards);
            }
            EndAction();
        }

        public override void Destroy()
        {

        }
    }
}
