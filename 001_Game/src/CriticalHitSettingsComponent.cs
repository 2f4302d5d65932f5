/*
 * Component registered under a StatSettings path, holding separate physical and special
 * critical-hit parameter sets, each starting at CriticalHitParams defaults.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Common;
using Newtonsoft.Json;

namespace Game
{
    [Component("StatSettings/CriticalHitSettingsComponent")]
    public class CriticalHitSettingsComponent : GameComponent
    {
        public CriticalHitParams PhysicalParams { get; set; } = new CriticalHitParams();
        public CriticalHitParams SpecialParams { get; set; } = new CriticalHitParams();
    }
} 
