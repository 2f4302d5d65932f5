/*
 * Keeps a lookup from status effect type to its definition, built from the child objects of the
 * manager's object.
 */
using System.Collections.Generic;
using Common;
using Ixtarex.Engine;

namespace Game
{
    class StatusEffectManager : GameComponent
    {
        /// <summary>
        /// Resolved from the world on every access rather than cached, so it returns whichever
        /// manager is currently active.
        /// </summary>
        public static StatusEffectManager Instance
        {
            get
            {
                return GameApplication.Instance.World.GetActiveComponent<StatusEffectManager>();
            }
        }
        public Dictionary<StatusEffectType, StatusEffectComponent> Effects = new Dictionary<StatusEffectType, StatusEffectComponent>();

        public override void OnPostStart()
        {
            // Clearing first makes a repeated post-start rebuild the map from the current
            // children.
            Effects.Clear();

            foreach(var effect in GameObject.Children)
            {
                var comp = effect.GetComponent<StatusEffectComponent>();
                if(comp != null)
                {
                    // The first child with a given type is kept; later ones are logged and
                    // skipped, so child order decides which definition wins.
                    if (!Effects.ContainsKey(comp.Type))
                    {
                        Effects.Add(comp.Type, comp);
                    }
                    else
                    {
                        LogUtils.Error($"Duplicate effect detected! Both {Effects[comp.Type].GameObject.Name} and {effect.Name} use {comp.Type}");
                    }
                }
            }
        }
    }
}
