/*
 * Builds a tree of crafting requirements for a gear item. Each node holds the item's stats, the
 * amount its parent needs, and the amount the player owns. The constructor recursively creates one
 * child per entry in the stats' Recipe map, so the whole tree exists as soon as the root is built.
 * DeriveRecipe skips an ingredient already on the ancestor chain, which stops endless recursion on
 * a circular recipe.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using Game.Utils;
using SwfInterface;
using UserInterface;
using static UserInterface.TagUtils;
using Common;
using System.Collections.Generic;
using System.Linq;
using static UserInterface.Easing;

namespace Game.Components.UI
{
	class GearRecipe
	{
		/// <summary>
		/// Empty string when Stats is null.
		/// </summary>
		public string StoreId { get => Stats?.StoreId ?? string.Empty; }
		public GearStats Stats { get; private set; }
		public int Required { get; private set; }
		public int Current { get; private set; }
		public List<GearRecipe> Ingredients { get; private set; }
		public int Rarity { get; private set; }
		public GearRecipe Parent { get; private set; }
		/// <summary>
		/// Levels in this subtree counting this node, recomputed by walking the whole subtree on
		/// each read. Example: a leaf gives 1; a node with a leaf child and a child that itself has
		/// leaves gives max(1, 2) + 1 = 3.
		/// </summary>
		public int Depth
		{
			get
			{
				int depth = 1;
				if (Ingredients != null && Ingredients.Count > 0)
				{
					depth = Ingredients.Max(gear => gear.Depth) + 1;
				}

				return depth;
			}
		}

		public GearRecipe(GearStats target, GearRecipe parent, int required)
		{
			Stats = target;
			Parent = parent;
			var gearItem = GameDatabase.Instance.TryGetAllGearItems()?.FirstOrDefault((item) => item.StoreId == Stats.StoreId);

			// Stored one higher than the stats' rarity value.
			Rarity = target.Rarity + 1;

			Required = required;
			
			// Parent must already be assigned here, because DeriveRecipe reads the ancestor chain.
			Ingredients = DeriveRecipe();
			UpdateAmount();
		}

		public void UpdateAmount()
		{
			Current = (int)PlayerProfile.Instance?.InventoryData.ItemCount(Stats.StoreId);
		}

		/// <summary>
		/// Returns ancestors nearest first, excluding this node; a root returns an empty list.
		/// </summary>
		public List<GearRecipe> GetParentChain()
		{
			var chain = new List<GearRecipe>();

			GearRecipe parent = Parent;
			while (parent != null)
			{
				chain.Add(parent);
				parent = parent.Parent;
			}

			return chain;
		}

		List<GearRecipe> DeriveRecipe()
		{
			var recipe = new List<GearRecipe>();
			var recipeChain = GetParentChain().Select((r) => r.StoreId);

			Stats.Recipe.ForEach((kvp) =>
			{
				// The return leaves only this lambda, so the remaining ingredients are still
				// processed.
				if(recipeChain.Contains(kvp.Key))
				{
					LogUtils.Error("Circular loop detected. Please check if recipe is valid!!!");
					return;
				}

				GearStats gearStats;
				GameDatabase.Instance.MinifigGearStats.TryGetValue(kvp.Key, out gearStats);
				LogUtils.Assert(gearStats != null, "Unable to find GearStats for " + kvp.Key + ".");

				if (gearStats != null)
				{
					// kvp.Value is the quantity of this ingredient the parent requires.
					recipe.Add(new GearRecipe(gearStats, this, kvp.Value));
				}
			});

			return recipe;
		}
	}
}
