/*
 * Controls one node of a displayed recipe tree, pairing a GearRecipe with an IViewController
 * placed on a shared stage. The expected order is: construct, call SetViewController to attach the
 * view, stage and bounds, then call GenerateChildren. GenerateChildren binds the recipe and
 * recursively creates a child controller with a SmallViewController for each ingredient, stacked
 * vertically to the left of this node's view. A nine-slice backer sits behind each group of
 * children and is faded and slid by SetChildrenVisible. A click on a view raises OnRecipeSelected
 * with its controller, and Clear tears down the whole subtree.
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
using System.Collections.Generic;
using static UserInterface.Easing;
using System.Linq;

namespace Game.Components.UI
{
	class RecipeController
	{
		public event Action<RecipeController> OnRecipeSelected;

		public GearRecipe Recipe { get; private set; }

		public RecipeController Parent { get; private set; }

		public DisplayObject View { get => mViewController?.Target; }

		public List<RecipeController> SubRecipes { get; private set; } = new List<RecipeController>();

		/// <summary>
		/// SetSubRecipes sets each child to this value plus one; the root keeps whatever its
		/// creator assigns.
		/// </summary>
		public int Depth { get; set; }

		public bool Selected
		{
			get => mViewController?.Selected ?? false;
			set
			{
				if(mViewController != null)
				{
					mViewController.Selected = value;
				}
			}
		}

		IViewController mViewController;
		Rectangle mBounds;
		DisplayObjectContainer mStage;
		/// <summary>
		/// Each controller owns one backer, and it is added to the stage only when the node has
		/// children.
		/// </summary>
		GearPanel.GearRecipeBGNineSlice mRecipeBacker = new GearPanel.GearRecipeBGNineSlice();
		/// <summary>
		/// Resting position of the backer; the animations in SetChildrenVisible offset from it.
		/// </summary>
		Vector2 mBackerPosition = new Vector2(0, 0);
		TweenLite mBackerTween;
		/// <summary>
		/// Starts true, so a first call with true takes the early branch and a first call with
		/// false animates.
		/// </summary>
		bool mIsChildrenVisible = true;

		public RecipeController() { }

		public RecipeController(RecipeController parent)
		{
			Parent = parent;
		}

		public void SetViewController(IViewController view, DisplayObjectContainer stage, Rectangle bounds)
		{
			mViewController = view;
			mStage = stage;
			mBounds = bounds;

			mViewController.OnItemClicked += OnItemClicked;

			// Aligns the view's right edge with the right of the bounds and places its top 10
			// units below the bounds' vertical centre.
			PositionView(mBounds.Right - mViewController.Target.Width, (mBounds.Center.Y) + 10);
		}

		public void Update()
		{
			mViewController.Update();
		}

		/// <summary>
		/// Needs GenerateChildren to have set Recipe first. Returns false for an item with no
		/// recipe entries. Otherwise every ingredient count must reach its required value and
		/// SoftCurrency must cover CraftingCurrencyCost; for example, a recipe {A: 2} with one A
		/// owned returns false.
		/// </summary>
		public bool IsCraftable()
		{
			var profile = PlayerProfile.Instance;
			GearStats stats = Recipe.Stats;

			if(stats.Recipe.Count == 0)
			{
				return false;
			}

			foreach (var kvp in stats.Recipe)
			{
				if (profile.InventoryData.ItemCount(kvp.Key) < kvp.Value)
				{
					return false;
				}
			}

			if(profile.InventoryData.ItemCount("SoftCurrency") < stats.CraftingCurrencyCost)
			{
				return false;
			}

			return true;
		}

		public void SetVisible(bool visible, bool animate = true)
		{
			mViewController.Target.Visible = visible;

			if(!visible)
			{
				SetChildrenVisible(false, animate);
			}
		}
		public void SetChildrenVisible(bool visible, bool animate = true)
		{
			// When the state is unchanged, children, tail and backer alpha are reapplied without
			// animation.
			if (visible == mIsChildrenVisible)
			{
				SubRecipes.ForEach((sub) => sub.SetVisible(visible, false));

				mViewController.ToggleTailVisible(visible);

				mRecipeBacker.Alpha = visible ? 1 : 0;
				return;
			}

			mIsChildrenVisible = visible;

			SubRecipes.ForEach((sub) => sub.SetVisible(visible, animate));

			mViewController.ToggleTailVisible(visible);

			mBackerTween?.Kill();

			if (animate)
			{
				// Showing starts the backer 10 units right of rest and slides it back while fading
				// in; hiding slides it from rest to 20 units right while fading out.
				mRecipeBacker.X = visible ? mBackerPosition.X + 10: mBackerPosition.X;
				
				mBackerTween = TweenLite.To(mRecipeBacker, 200, new TweenLiteArgs()
				{
					Ease = Cubic.EaseOut,
					X = visible ? mBackerPosition.X : mBackerPosition.X + 20,
					Alpha = visible ? 1 : 0 
				});
			}
			else
			{
				mRecipeBacker.Alpha = visible? 1 : 0;
				mRecipeBacker.X = mBackerPosition.X;
			}
		}

		public void PositionView(float x, float y)
		{
			mViewController.Target.X = x;
			mViewController.Target.Y = y;
		}

		public void GenerateChildren(GearRecipe recipe)
		{
			// Does nothing before SetViewController or after Clear.
			if (!IsReady())
				return;

			Recipe = recipe;
			
			mViewController.SetData(Recipe);
			mViewController.Selected = false;
			// Re-aligns to the bounds' right edge after SetData, as the view's width may change
			// with the new data.
			mViewController.Target.X = mBounds.Right - mViewController.Target.Width;

			SetSubRecipes(Recipe);
		}

		public List<RecipeController> GetAllChildren()
		{
			var ret = new List<RecipeController>();
			ret.AddRange(SubRecipes);
			SubRecipes.ForEach(r => ret.AddRange(r.GetAllChildren()));
			return ret;
		}

		public void Clear()
		{
			mBackerTween?.Kill();
			SubRecipes.ForEach((recipe) => recipe.Clear());
			mRecipeBacker?.Parent?.RemoveChild(mRecipeBacker);
			SubRecipes.Clear();
			mViewController?.Clear();
			mViewController = null;
			mStage = null;
		}

		bool IsReady()
		{
			LogUtils.Assert(mViewController != null, "No IGearItemController is set as parent.");
			LogUtils.Assert(mStage != null, "No stage is set.");
			return mViewController != null && mStage != null;
		}

		/// <summary>
		/// Stacks ingredient views downward from startingY, each one view height apart. Example
		/// with item height 40, view Y 200 and bounds top 0: three ingredients step startingY to
		/// 160, 120, 80 and 40, stopping when 40 - 60 &lt; 0; two ingredients move it up once, to
		/// 160.
		/// </summary>
		void SetSubRecipes(GearRecipe recipe)
		{
			// Item height is measured from a fresh RecipeGearItemSmall instance.
			float ItemHeight = (new GearPanel.RecipeGearItemSmall()).Height;
			float startingY = mViewController.Target.Y;

			if (recipe.Ingredients.Count == 3)
			{
				while (startingY - (ItemHeight * 1.5f) > mBounds.Top)
				{
					startingY = GameMath.Max(mBounds.Top, startingY - ItemHeight);
				}
			}
			else if (recipe.Ingredients.Count == 2)
			{
				if (startingY - (ItemHeight * 1.5f) > mBounds.Top)
				{
					startingY -= ItemHeight;
				}
			}

			for (int i = 0; i < recipe.Ingredients.Count; i++)
			{
				var subRecipe = recipe.Ingredients[i];
				var subView = new SmallViewController(mStage);
				// Child bounds are narrowed by this view's width, so the child's right-aligned
				// view ends where this view starts when this view sits at the bounds' right edge.
				var SubBounds = new Rectangle(mBounds.X, mBounds.Y, mBounds.Width - mViewController.Target.Width, mBounds.Height);

				var subController = new RecipeController(this);

				subController.SetViewController(subView, mStage, SubBounds);

				subController.Depth = Depth + 1;
				// The x of 0 is temporary; GenerateChildren sets X again from the child bounds.
				subController.PositionView(0, startingY + (i * subView.Target.Height));
				subController.GenerateChildren(subRecipe);

				SubRecipes.Add(subController);
			}

			var dos = SubRecipes.Select((s) => s.View).ToList();
			// Removing first keeps repeated calls from stacking copies of the backer.
			mRecipeBacker?.Parent?.RemoveChild(mRecipeBacker);
			if (dos.Count > 0)
			{
				// Index 1 keeps the backer beneath the child views, which were added to the stage
				// earlier at higher indices.
				mStage.AddChildAt(mRecipeBacker, 1);

				Rectangle r = GetItemBounds(dos);
				// The backer is offset 42 units right of the children's combined bounds and given
				// a fixed width of 130.
				mBackerPosition = new Vector2(r.X + 42, r.Y);
				mRecipeBacker.ResizeHeight(r.Height);
				mRecipeBacker.ResizeWidth(130);
				mRecipeBacker.X = mBackerPosition.X;
				mRecipeBacker.Y = mBackerPosition.Y;
			}
			
		}

		/// <summary>
		/// Returns the union of the objects' rectangles; for a container, the origin is shifted by
		/// its smallest child x and y offsets. An empty list returns a default Rectangle.
		/// </summary>
		Ixtarex.Engine.UI.Flash.Geom.Rectangle GetItemBounds(List<DisplayObject> displayObjects)
		{
			if (displayObjects.Count() <= 0)
				return new Rectangle();

			var firstChild = displayObjects.ElementAt(0);
			var firstDisplayObject = firstChild;

			var totalRect = new Rectangle(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);
			foreach (DisplayObject displayObject in displayObjects)
			{
				Rectangle rect;
				if (displayObject is DisplayObjectContainer)
				{
					DisplayObjectContainer firstContainer = displayObject as DisplayObjectContainer;
					var firstChildXOfs = firstContainer.Children.Min((c) => c.X);
					var firstChildYOfs = firstContainer.Children.Min((c) => c.Y);
					rect = new Rectangle(displayObject.X + firstChildXOfs, displayObject.Y + firstChildYOfs, displayObject.Width, displayObject.Height);
				}
				else
				{
					rect = new Rectangle(displayObject.X, displayObject.Y, displayObject.Width, displayObject.Height);
				}

				totalRect.Left = Math.Min(totalRect.Left, rect.Left);
				totalRect.Top = Math.Min(totalRect.Top, rect.Top);
				totalRect.Right = Math.Max(totalRect.Right, rect.Right);
				totalRect.Bottom = Math.Max(totalRect.Bottom, rect.Bottom);
			}

			return totalRect;
		}

		void OnItemClicked(IViewController obj)
		{
			OnRecipeSelected?.Invoke(this);
		}
	}
}
