/*
 * Holds settings for an ability's action: the animation name to play and a .tx template file.
 */
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [Component("Minifig/Ability/AbilityImplementationSettings")]
    public class AbilityImplementationSettings : GameComponent
    {
        public string AnimationName { get; set; } = "DefaultAction";
        [FileName("Template", "*.tx")]
        public string ActionTemplate { get; set; } = "Template.tx";
    }
}
