/*
 * World component that strips costly content on low-end devices according to three
 * DeviceOptionsManager flags. After start it walks the world's tagged objects, disabling whole
 * objects, their animators or their particle systems, and if any flag is set it keeps handling
 * objects added later through AnyObjectAdded. The later path also skips tags whose Ignore flag is
 * set.
 */
using Ixtarex.Engine;

namespace Game
{
    [Component("Config/Game Option/LowEndTagsManager")]
    public class LowEndTagsManager : GameComponent
    {
        public override void OnPostStart()
        {
            DeviceOptionsManager deviceOptionsMgr = DeviceOptionsManager.GetInstance();

            if (deviceOptionsMgr.DropObjectsForLowEnd)
                World.Root.EnumerateTaggedGameObjects<DisableObjectOnLowEndTag>().ForEach(g => g.Enabled = false);

            if (deviceOptionsMgr.DropAnimatoinsForLowEnd)
                World.Root.EnumerateTaggedGameObjects<DisableAnimationsOnLowEndTag>().ForEach(g =>DisableHighEndAnimation(g));

            if (deviceOptionsMgr.DropParticlesForLowEnd)
                World.Root.EnumerateTaggedGameObjects<DisableParticlesOnLowEndTag>().ForEach(g => DisableParticlesOnTaggedObject(g));

            // With no flag set no later object can be affected, so the handler is not subscribed.
            if (deviceOptionsMgr.DropObjectsForLowEnd || deviceOptionsMgr.DropAnimatoinsForLowEnd || deviceOptionsMgr.DropParticlesForLowEnd)
                World.AnyObjectAdded += OnAnyObjectAdded;
        }

        private void OnAnyObjectAdded(GameObjectListItemArgs e)
        {
            DeviceOptionsManager deviceOptionsMgr = DeviceOptionsManager.GetInstance();

            if (deviceOptionsMgr.DropObjectsForLowEnd && IsTagEnabled<DisableObjectOnLowEndTag>(e.GameObject))
                e.GameObject.Enabled = false;                

            if (deviceOptionsMgr.DropAnimatoinsForLowEnd && IsTagEnabled<DisableAnimationsOnLowEndTag>(e.GameObject))
                DisableHighEndAnimation(e.GameObject);

            if (deviceOptionsMgr.DropParticlesForLowEnd && IsTagEnabled<DisableParticlesOnLowEndTag>(e.GameObject))
                DisableParticlesOnTaggedObject(e.GameObject);
        }

        private bool IsTagEnabled<T>(GameObject gameObject) where T:TagComponent
        {
            T tagC = gameObject.GetComponent<T>();

            return (tagC != null && !tagC.Ignore);
        }

        /// <summary>
        /// Disables the BaseAnimatorComponent returned by GetComponent; an object without one is
        /// left as is.
        /// </summary>
        private void DisableHighEndAnimation(GameObject gameObject)
        {
            BaseAnimatorComponent animatorC = gameObject.GetComponent<BaseAnimatorComponent>();

            if (animatorC != null)
                animatorC.Enabled = false;
        }

        /// <summary>
        /// Disables every particle system on the object; with recursive set, each child repeats
        /// this with recursive true, covering the whole subtree.
        /// </summary>
        private void DisableParticles(GameObject gameObject, bool recursive)
        {
            gameObject.GetComponents<ParticleSystemComponent>().ForEach(p => p.Enabled = false);

            if (recursive)
                gameObject.Children.ForEach(c => DisableParticles(c, true));
        }

        private void DisableParticlesOnTaggedObject(GameObject gameObject)
        {
            // Callers only pass objects carrying the tag, whose Recursive setting picks subtree or
            // single object.
            DisableParticles(gameObject, gameObject.GetComponent<DisableParticlesOnLowEndTag>().Recursive);
        }
    }
}
