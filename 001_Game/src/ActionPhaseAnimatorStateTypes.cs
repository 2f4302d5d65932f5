/*
 * Declares four animator states; None = 0 is the default value.
 */
namespace Game
{
    public enum ActionPhaseAnimatorStateTypes
    {
        None,
        Animating,
        WaitingForMotion,
        WaitingForPrevAnimation
    }
}
