/*
 * Picks attack targets for the action phase: FindAttackableTargets narrows candidates by taunt and
 * stealth, FindTarget picks one of them at random through the shared action-phase random source,
 * and AbilityEffectTargetSelector snapshots both teams to answer which minifigs an ability effect
 * hits. The last filtering pass stores its taunting and stealthed lists in Context, where they
 * stay until the next pass.
 */
using Ixtarex.Engine;
using Ixtarex.Templates;
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Ixtarex.Util;

namespace Game
{
	[Component("Action Phase/TargetingManager", false)]
	public class TargetingManager : GameComponent
	{
		public enum TargetingType
		{
			AvailableTarget,
			LowestHealth
		}

		private ActionPhaseManager ApManager;
		/// <summary>
		/// Holds the taunting and stealthed lists from the most recent filtering pass.
		/// </summary>
		public TargetingManagerContext Context;

		public TargetingManager(ActionPhaseManager apm)
        {
			ApManager = apm;
			Context = new TargetingManagerContext();
        }

		public List<MinifigAPController> FindEligibleTargets(List<MinifigAPController> possibleTargets, TargetingType type)
		{
			switch (type)
			{
                case TargetingType.AvailableTarget:
					return FindAttackableTargets(possibleTargets);
                // Any type other than AvailableTarget returns the candidate list unfiltered.
                case TargetingType.LowestHealth:
                default:
                    return possibleTargets;
            }
                
               
			
		}

		public MinifigAPController FindTarget(List<MinifigAPController> possibleTargets, TargetingType type)
		{
			switch (type)
			{
				case TargetingType.AvailableTarget:
					return FindAttackableTarget(possibleTargets);
				// Any type other than AvailableTarget takes the first candidate, so the list must
				// not be empty.
				case TargetingType.LowestHealth:
				default:
					return possibleTargets[0];
			}

		}
		/// <summary>
		/// Taunting minifigs win outright; otherwise stealthed ones are dropped, and only if that
		/// leaves none are the stealthed ones returned. Example: A taunting, B stealthed, C normal
		/// gives [A]; B stealthed, C normal gives [C]; only B stealthed gives [B].
		/// </summary>
		private List<MinifigAPController> FindAttackableTargets(List<MinifigAPController> possibleTargets)
		{
			// Nothing to do here.
			if (possibleTargets.Count == 0)
			{
				return possibleTargets;
			}

			// A minifig with both taunt and stealth lands in both lists and is returned through
			// the taunt rule.
			Context.Taunting = possibleTargets.FindAll(m => m.EffectsManager.HasActiveEffect(AbilityEffectModifier.Taunt));
			Context.Stealthed = possibleTargets.FindAll(m => m.EffectsManager.HasActiveEffect(AbilityEffectModifier.Stealth));


			if (Context.Taunting.Count > 0)
			{
				return Context.Taunting;
			}


			// Look through and prune all stealthed minifigs first
			possibleTargets.RemoveAll(m => Context.Stealthed.Contains(m));

			// If all else fails, only return stealthed minifigs
			if (possibleTargets.Count == 0)
			{
				return Context.Stealthed;
			}

			return SortTargetPriority(possibleTargets);
		}
		private MinifigAPController FindAttackableTarget(List<MinifigAPController> possibleTargets)
		{
			return FindRandomTargetInList(FindAttackableTargets(possibleTargets));
		}

		public MinifigAPController FindRandomTargetInList(List<MinifigAPController> targets)
		{
			// Uses the shared action-phase random source, so picks follow its seeded sequence; the
			// upper bound of Next is the list count.
			FastRandom rand = ActionPhaseDataManager.Instance.Random;
			return targets[rand.Next(0, targets.Count)];
		}
		public AbilityEffectTargetSelector MakeAbilityEffectTargetSelector(MinifigAPController attacker, MinifigAPController target, IEnumerable<MinifigAPController> activeAttackers, IEnumerable<MinifigAPController> activeDefenders, IEnumerable<MinifigAPController> deadAttackers, IEnumerable<MinifigAPController> deadDefenders)
		{
			return new AbilityEffectTargetSelector(this, attacker, target, activeAttackers, activeDefenders, deadAttackers, deadDefenders);
		}

        private List<MinifigAPController> SortTargetPriority(List<MinifigAPController> minifigs)
        {

            return minifigs;
        }		
	}

	/// <summary>
	/// Both lists are replaced on each filtering pass rather than cleared.
	/// </summary>
	public class TargetingManagerContext
    {
		public List<MinifigAPController> Taunting = new List<MinifigAPController>();
		public List<MinifigAPController> Stealthed = new List<MinifigAPController>();
    }

    /// <summary>
    /// The snapshot of both teams taken at construction is what every lookup answers from.
    /// </summary>
    public class AbilityEffectTargetSelector
	{
		private TargetingManager mTargetingManager;

		private MinifigAPController[] mActiveAttackers;
		private MinifigAPController[] mActiveDefenders;
		private MinifigAPController[] mDeadAttackers;
		private MinifigAPController[] mDeadDefenders;

		private MinifigAPController mAttacker;
		private MinifigAPController mTarget;

		public MinifigAPController Attacker => mAttacker;
        public MinifigAPController Target => mTarget;

        public AbilityEffectTargetSelector(TargetingManager targetingManager, MinifigAPController attacker, MinifigAPController target, IEnumerable<MinifigAPController> activeAttackers, IEnumerable<MinifigAPController> activeDefenders, IEnumerable<MinifigAPController> deadAttackers, IEnumerable<MinifigAPController> deadDefenders)
		{
			mTargetingManager = targetingManager;

			// Copying to arrays freezes team membership at construction, so later changes to the
			// source collections are not seen.
			mActiveAttackers = activeAttackers.ToArray();
			mActiveDefenders = activeDefenders.ToArray();
			mDeadAttackers = deadAttackers.ToArray();
			mDeadDefenders = deadDefenders.ToArray();

			mAttacker = attacker;
			mTarget = target;
		}

		public MinifigAPController[] FindTargetsByTargetType(AbilityTargetType targetType)
		{
			switch (targetType)
			{
				case AbilityTargetType.Enemy:			// this is the preferred target attached by the PC based on targeting manager context settings
					return new[] { mTarget };
				// Team lookups return the stored arrays themselves, not copies.
				case AbilityTargetType.EnemyTeam:
					return mActiveDefenders;
				case AbilityTargetType.Self:
					return new[] { mAttacker };
				case AbilityTargetType.Team:
					return mActiveAttackers;
				// Ally returns an empty array.
				case AbilityTargetType.Ally:
					return new MinifigAPController[] {};
				case AbilityTargetType.RandomDeadAlly:
					// One dead ally is picked at random through the targeting manager; with none
					// dead the result is empty.
					return mDeadAttackers.Length != 0 ? new[] { mTargetingManager.FindRandomTargetInList(mDeadAttackers.ToList()) } : new MinifigAPController[] { };
				default:
					// Unknown target types return null rather than an empty array.
					return null;
			}
		}
	}
}
