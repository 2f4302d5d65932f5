/*
 * Tag component marking objects whose particles LowEndTagsManager disables, optionally
 * recursively.
 */
using Ixtarex.Engine;

namespace Game
{
    [Component("Config/Game Options/DisableParticlesOnLowEndTag")]
    public class DisableParticlesOnLowEndTag : TagComponent
    {
        public bool Recursive { get; set; }
    }
}
