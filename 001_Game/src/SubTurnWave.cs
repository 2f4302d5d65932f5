namespace Game
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Groups sub turns of one type, aimed at one target with distinct attackers, so they can run
	/// together.
	/// </summary>
	public class SubTurnWave
	{
		/// <summary>
		/// list of actors that updated the wave intent
		/// </summary>
		private List<MinifigAPController> Actors = new List<MinifigAPController>();


		/// <summary>
		/// target of the wave
		/// </summary>
		private MinifigAPController Target = null;


		private AbilityEffectModifier SubTurnType;
		public bool Active = false;

		public int SubTurnCount = 0;
		private List<ActionPhaseSubTurn> SubTurns = new List<ActionPhaseSubTurn>();

		public SubTurnWave(ActionPhaseSubTurn subTurn)
		{
			Target = subTurn.Target;
			Actors.Add(subTurn.mAttacker);
			SubTurnType = subTurn.SubTurnType;
			SubTurns.Add(subTurn);
		}

		/// <summary>
		/// Checks if the given subTurn can be added into the current wave
		/// </summary>
		/// <param name="subTurn"></param>
		/// <returns></returns>
		public bool TryAddSubTurn(ActionPhaseSubTurn subTurn)
		{
			//target does not match
			if (subTurn.Target != Target) return false;

			//same do cannot add more than once
			if (Actors.Contains(subTurn.mAttacker)) return false;

			// this type of sub turn cannot update the wave
			if (subTurn.SubTurnType != SubTurnType) return false;

			// Actors and SubTurns grow together, one entry for each accepted attacker.
			Actors.Add(subTurn.mAttacker);
			SubTurns.Add(subTurn);
			return true;
		}

		/// <summary>
		/// Execute the given subturn wave
		/// </summary>
		public void Run(Action onComplete)
		{
			// Records how many sub turns ran in this wave.
			SubTurnCount = SubTurns.Count;

			var tasks = new List<GameTask>();

			foreach (var st in SubTurns)
			{
				tasks.Add(st);
			}

			// onComplete fires only once every sub turn in the wave has finished.
			GameTaskUtils.RunInParallel(tasks, onComplete);
		}
	}
}
