/*
 * Plain holder of references to the last ability report and to the minifigs that last used an
 * ability, attacked or defended; it has no logic.
 */
using Newtonsoft.Json;


namespace Game
{
    public class ActionPhaseContext
    {
        public AbilityReport LastTurnReport;
        public MinifigAPController LastAbilityUser;
        
        public MinifigAPController LastAttacker;
        public MinifigAPController LastDefender;
        public MinifigAPController LastAttackerPlayer;
        public MinifigAPController LastAttackerEnemy;
    }
}
