/*
 * Turns minifig progression data from the game database into numbers and SWF UI state: maximum
 * rank, star strips, gear-tier colors, shard bars and summed team power. Each helper reads the
 * current GameDatabase instance or writes straight into the clips and text fields it is given.
 */
using Common;
using Common.Text;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Geom;
using Game.Localization;
using System.Collections.Generic;
using System.Linq;
using SwfInterface;
using UserInterface;
using Ixtarex.Engine.UI.Flash.Display;

namespace Game
{
	public static class MinifigUIUtils
	{
		/// <summary>
		/// Gets the highest rank a minifig can reach
		/// </summary>
		public static int GetMinifigMaxRank()
		{
			GameDatabase gameDatabase = GameDatabase.Instance;
			int maxRank = 0;

			LogUtils.Assert(gameDatabase != null, "Game Database is null.");
			// The highest key in the rank-up cost table is the maximum rank; a missing database or
			// an empty table gives 0.
			if (gameDatabase != null && gameDatabase.MinifigRankUpCostTable.Count > 0)
				maxRank = (int)gameDatabase.MinifigRankUpCostTable.Keys.Max();

			return maxRank;
		}

		/// <summary>
		/// Updates the swf star icons
		/// </summary>
		public static void SetRankOnStarStrip(SwfMovieClip starStrip, int rank)
		{
			if (starStrip != null)
			{
				for (int i = 0; i < starStrip.NumChildren; i++)
				{
					SwfMovieClip star = starStrip.GetChildByName<SwfMovieClip>($"Star{i + 1}");
					SwfMovieClip fillStar = star?.GetChildByName<SwfMovieClip>("Fill") ?? star;
					if (fillStar != null)
					{
						// Star i shows frame i unless the rank reaches the clip's frame count,
						// then its last frame; it is visible only when rank > i, so rank 3 on five
						// stars shows the first three.
						fillStar.GotoAndStop(rank >= fillStar.TotalFrames ? fillStar.TotalFrames - 1 : i);
						fillStar.Visible = rank > i;
					}
				}

			}
		}

		public static uint GetGearRankColor(int gearLevel)
		{
			// Three gear levels per color tier: levels 1-3 give tier 0 and 4-6 tier 1; integer
			// division truncates toward zero, so level 0 also gives 0, and tiers past the table
			// use its last color.
			int rankColorTier = (gearLevel - 1) / 3;
			rankColorTier = GameMath.Clamp(rankColorTier, 0, Colors.kGearTierColors.Length - 1);
			return Colors.kGearTierColors[rankColorTier];
		}

		/// <summary>
		/// Updates the shard bars
		/// </summary>
		public static void SetShardProgress(float currentShards, float requiredShards, SwfDelayedProgressBar bar, SwfTextfield tf, SwfMovieClip readyBar, SwfMovieClip fillBar)
		{
			float ratio = GameMath.Clamp(currentShards / requiredShards, 0, 1f);
			bar.SetProgress(ratio);

			readyBar.Visible = ratio >= 1;
			fillBar.Visible = ratio > 0;

			// Once the required count is reached, the text is half transparent and switches to the
			// darker color.
			tf.Alpha = currentShards >= requiredShards ? 0.5f : 1f;
			tf.TextColor = (uint)(currentShards >= requiredShards ? 0x14002D : 0xB996CD);

			tf.SetText($"{currentShards} / {requiredShards}");
		}

		/// <summary>
		/// Gets team power of provided minifigs
		/// </summary>
		public static int GetMinifigTeamPower(List<MinifigData> minifigs)
		{
			int teamPower = 0;

			foreach (MinifigData minifigData in minifigs)
			{
				IMinifigAttributesCalculator attributesCalculator = GameDatabase.Instance.GetMinifigAttributesCalculator(minifigData.StoreId);
				teamPower += attributesCalculator.GetPowerLevel(minifigData.Growth);
			}

			return teamPower;
		}

  }
}
