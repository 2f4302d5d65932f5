/*
 * Base component for action-phase animation sequences: subclasses implement Play and invoke
 * OnSequenceComplete with the user when they finish.
 */
using Ixtarex.Engine;

namespace Game
{
    [Component("Minifig/Ability/ActionPhaseAnimationBase", false)]
    public abstract class ActionPhaseAnimationBase : GameComponent
    {
        public delegate void SequenceCompleteDelegate(MinifigAPController user);

        public SequenceCompleteDelegate OnSequenceComplete;

        public abstract void Play();
    }
}
