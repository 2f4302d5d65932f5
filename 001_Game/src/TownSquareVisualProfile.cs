/*
 * Describes one town square look, keyed by ProfileId: a lighting profile plus flags that
 * TownSquareVisualsController uses to show or hide Majisto, the trees, the boulders, the road
 * ground and the firefly effect.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    public class TownSquareVisualProfile : GameComponent
    {
        #region Properties

        public TownSquareVisualProfileId ProfileId { get; set; }

        public TownSquareLightingProfile LightingProfile { get; set; }
        public bool MajistoPresentInTown { get; set; }
        public bool PopulatePiptown { get; set; }
        public bool RoadComplete { get; set; }
        public bool LTreeVisible { get; set; }
        public bool RTreeVisible { get; set; }
        public bool LBoulderVisible { get; set; }
        public bool RBoulderVisible { get; set; }
        public bool TownSquareVFX { get; set; }

        /// <summary>
        /// Defaults to 0 when not set.
        /// </summary>
        public int RequiredPlayerLevel { get; set; } = 0;

        #endregion
    }
}
