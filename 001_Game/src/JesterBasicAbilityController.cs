/*
 * Holds the ranged ability back until the caster is idle. Play only hooks the animation binder. At
 * the first clip end seen while the current animation is "Idle", the hook is removed and the base
 * ranged Play runs, just once.
 */
using Ixtarex.Engine;
using Common;

namespace Game
{
    [Component( "Minifig/Custom Ability/JesterBasicAbilityController" )]
    class JesterBasicAbilityController: RangedAbilityController
    {
        public override void Play()
        {
            var anim = CurrentMinifig.GetComponent<RuntimeAnimationBinderComponent>();
            anim.EventHandlers += OnClipEnd;
        }

        private void OnClipEnd( object sender, AnimatorEventArgs e )
        {
            if ( e.Name == "clipEnd" )
            {
                if ( CurrentMinifig.AnimationController.CurrentAnimationName == "Idle" )
                {
                    CurrentMinifig.GetComponent<RuntimeAnimationBinderComponent>().EventHandlers -= OnClipEnd;
                    base.Play();
                }
            }
        }

    }
}
