/*
 * Decides whether the daily-activities tutorial should run and, when it should not, brings the
 * dailies in line with skipping it. Both methods take the tutorial-flagged daily activities that
 * are not yet claimed and apply the same test. The tutorial runs while every tutorial daily is
 * still unclaimed or while the one with Id 0 is unclaimed; with none unclaimed it does not run.
 */
using System.Linq;

namespace Game
{
    public class CompletedDailiesRecoveryGateway: TutorialRecoveryGateway
    {
        protected override bool ShouldStartThisTutorial()
        {
            var achievementManager = AchievementManager.Instance;
            var gathered = achievementManager.DailyActivities
                .Where(act => act.tutorial && act.activityState != ActivityState.Claimed).ToList();

            if (gathered.Any())
            {
                if (gathered.Count() != achievementManager.DailyActivities.Where(act => act.tutorial).Count()
                    && gathered.Find(d => d.Id == 0) == null)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }
        
        protected override void SyncGameState()
        {
            var achievementManager = AchievementManager.Instance;
            var gathered = achievementManager.DailyActivities
                .Where(act => act.tutorial && act.activityState != ActivityState.Claimed).ToList();

            if (gathered.Any())
            {
                if (gathered.Count() != achievementManager.DailyActivities.Where(act => act.tutorial).Count()
                    && gathered.Find(d => d.Id == 0) == null)
                {
                    // For example, with tutorial dailies 0, 1 and 2 where only 0 is claimed,
                    // dailies 1 and 2 are claimed locally and reported to the server with their
                    // rewards.
                    gathered.ForEach((info) =>
                    {
                        achievementManager.TryClaimDailies(info.Id);
                        TorNetServerManager.Instance.SendCompleteActivity(info.Id, info.rewards);
                    });
                }
            }
        }
    }
}
