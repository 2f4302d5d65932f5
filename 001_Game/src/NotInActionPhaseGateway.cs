/*
 * Passes unless the current game state is the action phase; a missing state manager also passes.
 */
namespace Game
{
    public class NotInActionPhaseGateway: TutorialRecoveryGateway
    {
        protected override bool ShouldStartThisTutorial()
        {
            return !(GameStateManager.Instance?.CurrentGameState is GSActionPhase);
        }
    }
}
