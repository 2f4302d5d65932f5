/*
 * Drives one RecipeGearItemSmall clip for a recipe node. The constructor adds the clip to the
 * stage and hooks taps; SetData swaps in the item's collectible art; Update refreshes the amount
 * and badges from inventory and the database. Selected fades the highlight. ToggleTailVisible
 * shows an arrow or a continuation marker for nodes that have ingredients. Clear removes the clip
 * and drops its references, after which other members no longer have a clip to work on.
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
using GearPanel = SwfInterface.GearPanel;
using UserInterface;
using static UserInterface.TagUtils;
using Common;
using static UserInterface.Easing;

namespace Game.Components.UI
{
	class SmallViewController: IViewController
	{
		bool bIsSelected;

		GearPanel.RecipeGearItemSmall mTarget;

		public event Action<IViewController> OnItemClicked;

		public GearRecipe Recipe { get; private set; }

		public DisplayObject Target { get => mTarget; }

		public bool Selected
		{
			get
			{
				return bIsSelected;
			}
			set
			{
				// Repeated values return early, so the fade is not restarted.
				if (bIsSelected == value)
					return;

				bIsSelected = value;
				mTween?.Kill();
				mTween = TweenLite.To(mTarget.Selected, 250, new TweenLiteArgs()
				{
					Alpha = bIsSelected ? 1 : 0
				});
			}
		}

		TweenLite mTween;
		TweenLite mArrowTween;
		DisplayObjectContainer mStage;
		/// <summary>
		/// Captured at construction so each slide-in tween returns the arrow to its authored spot.
		/// </summary>
		Vector2 mArrowPosition = new Vector2();

		public SmallViewController(DisplayObjectContainer stage)
		{
			mTarget = new GearPanel.RecipeGearItemSmall();
			mStage = stage;
			mStage.AddChild(mTarget);

			bIsSelected = false;
			// The highlight starts hidden to match bIsSelected being false.
			mTarget.Selected.Alpha = 0;

			mTarget.TouchTap += OnTouchTap;
			mArrowPosition = new Vector2(mTarget.Arrow.X, mTarget.Arrow.Y);
		}

		public void SetData(GearRecipe recipe)
		{
			LogUtils.Assert(mTarget != null, "Target hasn't been set yet.");
			if (mTarget == null)
				return;

			Recipe = recipe;

			CollectibleClipUtils.SwapCollectibleClip(mTarget.Placeholder, recipe.StoreId);
			ToggleTailVisible(false);
			Update();
		}

		public void Update()
		{
			Recipe.UpdateAmount();

			var gearItem = GameDatabase.Instance.TryGetGearItem(Recipe.StoreId);

			bool canCraft = false;
			bool isQuestItem = false;
			var questableXOfs = 4f;
			var questableYOfs = -2f;

			var collectibleClip = mTarget.Placeholder.GetChildByName<CollectibleClip>("Collectible");
			collectibleClip.AddAmount(Recipe.Required, Recipe.Current >= Recipe.Required);

			// Only when short of the required amount: the craftable badge needs ingredients and
			// CanCraft(1, true), the questable badge marks a leaf, and the amount text takes one
			// of two colours. With enough items owned, both badges stay hidden.
			if (Recipe.Current < Recipe.Required)
			{
				canCraft = Recipe.Ingredients.Count > 0 && gearItem.CanCraft(1, true);
				isQuestItem = Recipe.Ingredients.Count == 0;
				collectibleClip.AmountTF.TextColor = canCraft ? 0xBBF500u : 0xFF4E00u;
			}

			// Both badges share one spot, 4 units right of and 2 units above the amount backer, in
			// mTarget's coordinates.
			mTarget.Craftable.X = mTarget.Questable.X = mTarget.Placeholder.X + collectibleClip.X + collectibleClip.AmountBacker.X + questableXOfs;
			mTarget.Craftable.Y = mTarget.Questable.Y = mTarget.Placeholder.Y + collectibleClip.Y + collectibleClip.AmountBacker.Y + questableYOfs;

			mTarget.Craftable.Visible = canCraft;
			mTarget.Questable.Visible = isQuestItem;
		}

		public void ToggleTailVisible(bool visible)
		{
			// Depth > 1 means the node has ingredients; such a node shows the arrow when visible
			// is true and the continuation marker when it is false, while a leaf shows neither.
			mTarget.Arrow.Visible = (Recipe.Depth) > 1 && visible;
			mTarget.Continues.Visible = Recipe.Depth > 1 && !visible;

			mArrowTween?.Kill();

			if (visible)
			{
				// The arrow slides 10 units left into place while fading in over 100 tween units.
				mTarget.Arrow.Alpha = 0;
				mTarget.Arrow.X = mArrowPosition.X + 10;
				mArrowTween = TweenLite.To(mTarget.Arrow, 100,new TweenLiteArgs()
				{
					X = mArrowPosition.X,
					Alpha = 1
				});
			}
		}

		public void Clear()
		{
			mArrowTween?.Kill();
			mTween?.Kill();

			mStage?.RemoveChild(mTarget);
			mTarget = null;
			mStage = null;
		}

		void OnTouchTap(object sender, TouchEventArgs touchEvent)
		{
			OnItemClicked?.Invoke(this);
		}
	}
}
