namespace Game
{
	using System.Collections.Generic;

    /// <summary>
    /// Keeps track of the allowances for each minifig in a attacker turn
    /// </summary>
    public class SubTurnMinifigAllowance
    {
        /// <summary>
        /// Limit on the counter sub turn against one minifig per attacker turm
        /// </summary>
        private const int kMaxCounterPerMinifig = 1;
        
        /// <summary>
        /// Limit on the bonus sub turn against one minifig per attacker turm
        /// </summary>
        private const int kMaxBonusPerMinifig = 1;
        
        /// <summary>
        /// Controller
        /// </summary>
        public MinifigAPController Controller;
        
        /// <summary>
        /// Dictionary of each sub turn that reacts to the minifig
        /// allow one counter agains each minifig
        /// </summary>
        public Dictionary<MinifigAPController, int> CounterAllowance = new Dictionary<MinifigAPController, int>();
        
        /// <summary>
        /// Dictionary of each sub turn that reacts to the minifig
        /// allow one bonus agains each minifig
        /// </summary>
        public Dictionary<MinifigAPController, int> BonusAllowance = new Dictionary<MinifigAPController, int>();

        /// <summary>
        /// One assist per attacker turn, shared across all targets.
        /// </summary>
        public int AssistAllowance = 1;
        
        public Dictionary<MinifigAPController, ActionPhaseSubTurn> CounterTurns = new Dictionary<MinifigAPController, ActionPhaseSubTurn>();
        public Dictionary<MinifigAPController, ActionPhaseSubTurn> BonusTurns = new Dictionary<MinifigAPController, ActionPhaseSubTurn>();
        
        public ActionPhaseSubTurn AssistTurn = null;
        
        public SubTurnMinifigAllowance(MinifigAPController controller, List<MinifigAPController> enemies)
        {
            Controller = controller;
            
            foreach (var enemy in enemies)
            {
                // Only enemies known at construction get an allowance. Counter lookups for any
                // other target return false.
                CounterAllowance.Add(enemy, kMaxCounterPerMinifig);
                BonusAllowance.Add(enemy, kMaxBonusPerMinifig); 
            }
        }
        
        /// <summary>
        /// Checks if the allowance for a counter attack for the given enemy is > 0
        /// </summary>
        /// <param name="subTurn"></param>
        /// <returns></returns>
        public bool CheckCounterValue(CounterSubTurn subTurn)
        {
            if (!CounterAllowance.ContainsKey(subTurn.Target)) return false;

            // Once the cap is spent the extra counter is dropped, but the stronger DamagePercent
            // is kept on the queued counter. For example, 0.5 queued and 0.8 offered leaves the
            // queued one at 0.8.
            if (CounterAllowance[subTurn.Target] == 0)
            {
                var value = (CounterTurns[subTurn.Target] as CounterSubTurn).DamagePercent;

                if(subTurn.DamagePercent > value) (CounterTurns[subTurn.Target] as CounterSubTurn).DamagePercent = subTurn.DamagePercent;
                
                return false;
            }
            else
            {
                // Add throws on a duplicate key. That cannot happen here, since the allowance
                // reaches 0 after the first add.
                CounterTurns.Add(subTurn.Target, subTurn);
                CounterAllowance[subTurn.Target] -= 1;
                return true;
            }
        }

        /// <summary>
        /// Checks if the allowance for a bonus attack for the given enemy is > 0
        /// </summary>
        /// <param name="subTurn"></param>
        /// <returns></returns>
        public bool CheckBonusValue(BonusAttackSubTurn subTurn)
        {
            // There is no ContainsKey guard here. A target missing from BonusAllowance throws
            // KeyNotFoundException.
            if (BonusAllowance[subTurn.Target] == 0)
            {
                var value = (BonusTurns[subTurn.Target] as BonusAttackSubTurn).DamagePercent;
                
                if(subTurn.DamagePercent > value) (BonusTurns[subTurn.Target] as BonusAttackSubTurn).DamagePercent = subTurn.DamagePercent;
                
                return false;
            }
            else
            {
                BonusTurns.Add(subTurn.Target, subTurn);
                BonusAllowance[subTurn.Target] -= 1;
                return true;
            }
        }
        
        public bool CheckAssistValue(AssistSubTurn subTurn)
        {
            // Same rule as counters: a surplus assist only raises the queued assist's
            // DamagePercent.
            if (AssistAllowance == 0)
            {
                var value = (AssistTurn as AssistSubTurn).DamagePercent;

                if(subTurn.DamagePercent > value) (AssistTurn as AssistSubTurn).DamagePercent = subTurn.DamagePercent;
                
                return false;
            }
            else
            {
                AssistTurn = subTurn;
                AssistAllowance--;
                return true;
            }
        }
    }
}
