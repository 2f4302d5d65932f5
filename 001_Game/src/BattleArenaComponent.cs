/*
 * Holds one arena's battle zones and scenery meshes. Starting the component plays its ambiance
 * label through the world's global ambiance controller. Initialize selects and returns a zone by
 * index, and EnableMeshes switches all the listed meshes on or off together.
 */
using Common;
using Ixtarex.Engine;
using Game.Components.Audio;
using Ixtarex.Util;
using System.Collections.Generic;

namespace Game
{
    [Component("Action Phase/BattleArenaComponent", false)]
    public class BattleArenaComponent : GameComponent
    {
        BattleZoneComponent CurrentBattleZone;

        [FileName("Camera Template", "*.tx")]
        public string CinematicCameraTemplate { get; set; }

        public GameAudioLabel Ambiance { get; set; }

        public override void OnStart()
        {
            base.OnStart();
            World.GetGlobalComponent<GameAmbianceControllerComponent>().PlayAudio(Ambiance);
        }
        public BattleZoneComponent Initialize(int zone)
        {
            // Only indices at or past the count are rejected: with two zones, index 2 logs an
            // error and returns null, leaving CurrentBattleZone as it was.
            if (BattleZones.Count <= zone)
            {
                LogUtils.Error("Battle Zone index out of range.");
                return null;
            }
            CurrentBattleZone = BattleZones[zone];
            return CurrentBattleZone;
        }

        public void EnableMeshes(bool enable)
        {
            foreach (var mesh in Meshes)
                mesh.Enabled = enable;
        }


        public List<GameObject> Meshes { get; set; } = new List<GameObject>();

        public List<BattleZoneComponent> BattleZones { get; set; } = new List<BattleZoneComponent>();
    }
}
