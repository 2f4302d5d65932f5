/*
 * Base gate for tutorial recovery; subclasses override ShouldStartThisTutorial and SyncGameState.
 * When the tutorial should not start, GatewayPassed syncs game state, marks a chain of tutorials
 * complete and returns false.
 */
using System;
using System.Linq;
using Action = System.Action;

namespace Game
{
    public class TutorialRecoveryGateway : GameComponent
    {
        public TutorialType CompleteUpToAndIncludingTutorialType { get; set; }
        /// <summary>
        /// Chooses hard rather than soft completion for each tutorial in the chain.
        /// </summary>
        public Boolean HardCompleteTutorialChain { get; set; } = false;

        public bool GatewayPassed()
        {
            if (!ShouldStartThisTutorial())
            {
                CompleteProvidedChain();
                return false;
            }

            return true;
        }

        protected virtual bool ShouldStartThisTutorial()
        {
            return true;
        }

        protected virtual void SyncGameState()
        {
        }

        protected void CompleteProvidedChain()
        {
            SyncGameState();
            var tm = TutorialManager.Instance;
            // Declared null first so the lambda can call itself. Starting from the given type, it
            // completes each tutorial and follows only its first required tutorial, stopping at a
            // missing or already completed one. If C requires B, and B requires A then X, then C,
            // B and A are completed but X is not.
            Action<TutorialType> recurseComplete = null;
            recurseComplete = type =>
            {
                var tut = tm.mTutorials.Find(x => x.TutorialType == type);
                if (tut != null && !tm.IsTutorialCompleted(type))
                {
                    if (HardCompleteTutorialChain)
                    {
                        tm.HardCompleteTutorial(tut.TutorialType);
                    }
                    else
                    {
                        tm.SoftCompleteTutorial(tut.TutorialType);
                    }
                    
                    if (tut.Conditions.RequiredCompletedTutorials.Any())
                    {
                        var next = tut.Conditions.RequiredCompletedTutorials.First();
                        recurseComplete(next);
                    }
                }
            };
            recurseComplete(CompleteUpToAndIncludingTutorialType);
        }
    }
}
