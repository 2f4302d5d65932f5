/*
 * Campaign component that holds a list of ally minifig information records and has no behavior of
 * its own.
 */
using System.Collections.Generic;

using Ixtarex.Engine;

namespace Game
{
    [Component("Campaign/MinifigAllyComponent")]
    public class MinifigAllyComponent : Component
    {
        public List<MinifigInformation> AllyMinifigInfo { get; set; }
    }
}
