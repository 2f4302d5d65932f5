using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Anchor objects for one fighting spot in an arena, chosen by index through
    /// BattleArenaComponent.Initialize.
    /// </summary>
    [Component("Action Phase/BattleZoneComponent", false)]
    public class BattleZoneComponent : Component
    {
        //PlayerTeam Minifigs Container
        public GameObject PlayerContainer { get; set; }

        //EnemyTeam Minifigs Container
        public GameObject EnemyContainer { get; set; }

        //Player Team Idle Spots
        public GameObject PlayerSafeZoneContainer { get; set; }

        //Enemy Team Idle Spots
        public GameObject EnemySafeZoneContainer { get; set; }

        //Where players will run to at beginning of matches.
        public GameObject PlayerIntroPositionContainer { get; set; }

        //Where players will run to at end of matches.
        public GameObject VictoryPositionsContainer { get; set; }

        /// <summary>
        /// Camera or staging anchors, assigned in data; nothing shown reads them.
        /// </summary>
        public GameObject TeamUpShot { get; set; }
        public GameObject EnemyUpShot { get; set; }
        public GameObject LowdownShowdown { get; set; }
        public GameObject DefaultPosition { get; set; }

        /// <summary>
        /// Has no body, so calling it changes nothing.
        /// </summary>
        public void Initialize()
        {
        }
    }
}
