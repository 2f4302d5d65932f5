/*
 * Decides where the game goes once the intro scene is ready. If no loading-screen tutorial starts,
 * it moves to the town square through a transition state; otherwise the tutorial takes over. The
 * scene also refuses both the disconnect transition and the disconnection popup.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Templates;
using System.Timers;

namespace Game
{
    public sealed class GSIntroScene : SceneGameState
    {
        protected override void OnStateReady()
        {
            var gameState = GameStateManager.Instance;
            if (gameState != null)
            {
                // CheckAndStartTutorials both checks and starts, so a true result means a tutorial
                // is already running and this state must not replace it.
                if (!TutorialManager.Instance.CheckAndStartTutorials(RequiredScreen.LoadingScreen)) //i.e. there isn't a tutorial to start
                {
                    // The town square state is wrapped in a GSTransition on the GameStateManager's
                    // own game object rather than set directly.
                    var transitionState = GSTransition.Create(GameStateManager.Component.GameObject, new GSTownSquare());
                    GameStateManager.Instance.SetCurrentState(transitionState);
                }
                else
                {
                    LogUtils.Info("Yup, we're definitely starting the first tutorial here");
                }                
            }
        }

        public override bool ShouldTransitionOnDisconnect()
        {
            return false;
        }

        public override bool ShouldShowDisconnectionPopup()
        {
            return false;
        }

        protected override void OnStateStopped()
        {
            base.OnStateStopped();
        }

        Timer mConnectionTakingTooLongTimer = new Timer();
        object mConnectionTakingTooLongSyncObject = new object();        
    }
}
