/*
 * Base task for one turn of battle. It holds the attacking and defending teams, the acting
 * attacker, an optional manually chosen enemy target and the ability report for the turn. OnRun
 * does nothing here. Subclasses call BeginTurn and CompleteTurn, which raise TurnBegin and
 * TurnComplete in turn. GetAIDifficulty maps a minifig's AI capability to a difficulty level; a
 * running combat simulation forces the highest level.
 */
using System;
using Ixtarex.Engine;
using System.Collections.Generic;
using Ixtarex.Util;
using Common;
using UserInterface;

namespace Game
{
    //This class triggers a single ability event cycle
    public class ActionPhaseTurnBase : GameTask
    {
        protected BattleTeam mAttackerTeam;
        protected BattleTeam mDefenderTeam;

        public MinifigAPController mAttacker;
        public MinifigAPController ManualEnemyTarget { get; set; }
        public MinifigAPController Attacker { get => mAttacker; }

        protected ActionPhaseAbilityAnimator mActionPhaseAttackSequencer;
        protected AbilityReport mAbilityReport = new AbilityReport();
        public AbilityReport AbilityReport { get => mAbilityReport; }

        protected int mRound;
        protected int mAbilityPhaseCount = 0;

        public event EventHandler TurnBegin = null;
        public event EventHandler TurnComplete = null;

        /// <summary>
        /// These read the teams' live ActiveMinifigs lists and throw if the team fields were never
        /// set.
        /// </summary>
        public IReadOnlyList<MinifigAPController> AttackerControllers => mAttackerTeam.ActiveMinifigs;
        public IReadOnlyList<MinifigAPController> DefenderControllers => mDefenderTeam.ActiveMinifigs;

        /// <summary>
        /// Both ultimates are null in this class.
        /// </summary>
        protected AbilityComponent AttackerUltimate => null;
        protected AbilityComponent DefenderUltimate => null;

        protected override void OnRun()
        {
        }

        protected AIDifficulty GetAIDifficulty( MinifigAICapability difficulty )
        {
            // Combat sim overrides the actual difficulty to get more battles out faster
            if( CombatSimulationManager.Instance != null ) return AIDifficulty.High;

            // BasicOnly maps to Low and NoUltimate to Medium; any other capability maps to High.
            switch( difficulty )
            {
                case MinifigAICapability.BasicOnly: return AIDifficulty.Low;
                case MinifigAICapability.NoUltimate: return AIDifficulty.Medium;
                default: return AIDifficulty.High;
            }
        }

        protected virtual void BeginTurn()
        {
            TurnBegin?.Invoke( this, EventArgs.Empty );
        }

        protected virtual void CompleteTurn()
        {
            TurnComplete?.Invoke( this, EventArgs.Empty );
        }
    }
}
