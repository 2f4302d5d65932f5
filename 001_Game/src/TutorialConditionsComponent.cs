/*
 * Checks a tutorial's prerequisites in order and fails at the first unmet one: completed
 * tutorials, current screen, active minifig and battle victory. Passing every check on the
 * configured recovery screen also triggers the tutorial's recovery.
 */
using System.Collections.Generic;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
    public class TutorialConditionsComponent : GameComponent
    {
        public List<TutorialType> RequiredCompletedTutorials { get; set; } = new List<TutorialType>();
        public RequiredScreen RequiredScreen { get; set; }

        public RequiredScreen RecoveryScreen { get; set; } = RequiredScreen.None;

        public string RequiredActiveMinifig { get; set; } = null;

        public TutorialBattleVictoryCondition BattleVictoryCondition { get; set; }

        public bool IsConditionsMet(RequiredScreen currentScreen, string activeMinifigId = null)
        {
            // An empty list passes this step.
            foreach (TutorialType type in RequiredCompletedTutorials)
            {
                if (!TutorialManager.Instance.IsTutorialCompleted(type)) return false;
            }

            // RecoveryScreen defaults to None, meaning no recovery screen is configured.
            if (currentScreen != RequiredScreen && (RecoveryScreen == RequiredScreen.None || currentScreen != RecoveryScreen)) return false;

            // When a minifig is required, a null id fails; the comparison is an ordinal,
            // case-sensitive string match.
            if (!string.IsNullOrWhiteSpace(RequiredActiveMinifig))
            {
                if (activeMinifigId == null || !RequiredActiveMinifig.Equals(activeMinifigId))
                {
                    return false;
                }
            }

            if (BattleVictoryCondition != null)
            {
                if (!BattleVictoryCondition.ConditionMet()) return false;
            }

            // Recover runs only after every check has passed. It also runs when RecoveryScreen
            // equals RequiredScreen and that screen is current.
            if (RecoveryScreen != RequiredScreen.None && currentScreen == RecoveryScreen)
            {
                GetComponent<Tutorial>()?.Recover();
            }

            return true;
        }
    }
}
