/*
 * Controls a gear crafting sub-panel that slides out beside the main gear panel and shows a gear's
 * recipe as a tree of RecipeController nodes, one column per depth. SetData builds the tree from
 * the gear's stats and leaves the panel hidden. Expand and Collapse tween the backer one column at
 * a time and change DisplayedDepth only when each tween ends. AnimateTo chains these steps through
 * their callbacks until the shown depth fits a target node, then selects it, and a selection
 * raises OnTargetGearChanged. BigViewController wraps the large root item and fades its selection
 * highlight.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using SwfInterface;
using SwfInterface.GearPanel;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface;
using static UserInterface.UIUtils;

namespace Game.Components.UI {
    public class CraftingSubPanelController {
        public event Action OnExpanded;
        public event Action OnCollapsed;
        /// <summary>
        /// Raised by SelectRecipe with the gear matching the selected recipe's store id, which is
        /// null when none matches, and the recipe's Required count.
        /// </summary>
        public event Action<GearItem, int> OnTargetGearChanged;

        /// <summary>
        /// Open columns; the value skips 1, going 0 to 2 on the first expand and 2 to 0 on the last
        /// collapse, since the root sits at depth 1 and its children start at 2.
        /// </summary>
        public int DisplayedDepth { get; private set; }

        private SwfGearPanelMenuView mMainPanel;
        private GearCraftingPanel mSubPanel;
        private TweenLite mAnimationTween;
        private GearRecipe mRecipe;
        /// <summary>
        /// Target is the node AnimateTo is heading for; Current is the node DisplayTo last laid
        /// out. Hide resets both.
        /// </summary>
        private RecipeController Target { get; set; }
        private RecipeController Current { get; set; }

        /// <summary>
        /// Root of the tree, reused across SetData calls; mAllRecipeControllers holds it plus every
        /// descendant as a flat list for bulk updates and selection.
        /// </summary>
        private RecipeController mMasterRecipeController = new RecipeController();
        private List<RecipeController> mAllRecipeControllers = new List<RecipeController>();
        private BigViewController mBigViewController;

        /// <summary>
        /// Added to the backer width and used as the tree's top offset; kPadding is the tree's left
        /// offset.
        /// </summary>
        public const float kBackerShadowPadding = 50;
        public const float kPadding = 20;

        public CraftingSubPanelController(SwfGearPanelMenuView main, GearCraftingPanel panel) {
            mMainPanel = main;
            mSubPanel = panel;

            Init();
        }

        /// <summary>
        /// Clears the old tree before anything else; the panel ends hidden on every path, since
        /// even the null-target return comes after Clear, which calls Hide.
        /// </summary>
        public void SetData(GearItem target) {
            Clear();
            Common.LogUtils.Assert((target != null), "Invalid GearItem passed in.");
            if(target == null)
                return;

            /// Get Gear Stats.
            GearStats stats;
            GameDatabase.Instance.MinifigGearStats.TryGetValue(target.StoreId, out stats);
            Common.LogUtils.Assert((stats != null), $"Unable to find GearStats for {target.StoreId}.");

            if (stats != null) {
                mRecipe = new GearRecipe(stats, null, 1);
                float panelWidth = GetEstimatedPanelWidth();
                SetBackerWidth(panelWidth + kBackerShadowPadding);

                // Places the panel left of the main panel by its estimated width, shifted back by
                // 100; the tree bounds trim 140 from both width and height.
                mSubPanel.X = mMainPanel.X - panelWidth + 100;
                Rectangle bounds = new Rectangle(kPadding, kBackerShadowPadding, panelWidth - 140, mSubPanel.Height - 140);

                GenerateRecipeTree(mRecipe, bounds);
            }

            Hide();
        }

        public void Update() {
            mAllRecipeControllers.ForEach(c => c.Update());
        }

        /// <summary>
        /// Marks only the given node selected. For a non-null node it opens that node's children,
        /// closes their own lists, closes same-depth siblings and reports the chosen gear; null
        /// just clears every selection.
        /// </summary>
        private void SelectRecipe(RecipeController controller) {
            mAllRecipeControllers.ForEach(c => {
                c.Selected = (c == controller);

                if(controller != null) {
                    // Expand Selected Recipe
                    if(c == controller) {
                        c.SetChildrenVisible(true);
                        c.SubRecipes.ForEach(c2 => c2.SetChildrenVisible(false));
                        
                        string id = c.Recipe.Stats.StoreId;
                        // Linear search through every gear item for the store id.
                        GearItem gear = GameDatabase.Instance.TryGetAllGearItems().ToList().FirstOrDefault(x => x.StoreId == id);
                        OnTargetGearChanged?.Invoke(gear, controller.Recipe.Required);
                    } else if (c.Depth == controller.Depth) {
                        // Collapse sibling recipes
                        c.SetChildrenVisible(false);
                    }
                }
            });
        }

        /// <summary>
        /// Each call moves one column toward the depth needed to show the target's children, or its
        /// own depth if it has none, then recurses from the tween callback until the depths match.
        /// E.g. a depth-3 target with sub-recipes needs 4, so from 2 it expands twice and then
        /// selects; a null target needs 0 and collapses fully.
        /// </summary>
        private void AnimateTo(RecipeController controller, bool selectTarget = false, Action callback = null) {
            int targetDepth = 0;

            Target = controller;
            if (Target != null) {
                targetDepth = (Target.SubRecipes.Count > 0) ? Target.Depth + 1 : Target.Depth;
            }

            if (targetDepth == DisplayedDepth) {
                SelectRecipe(selectTarget ? Target : Target?.Parent);
                callback?.Invoke();
                return;
            } else if (targetDepth > DisplayedDepth) {
                Expand(() => {
                    AnimateTo(Target, selectTarget, callback);
                });
            } else {
                Collapse(() => {
                    AnimateTo(Target, selectTarget, callback);
                });
            }
        }

        /// <summary>
        /// Hides the children of every node at or below the given depth, then walks up from the
        /// parent, showing each ancestor and its children; a null node hides the whole tree and a
        /// root node only shows itself.
        /// </summary>
        private void DisplayTo(RecipeController controller) {
            // Setting Children
            Current = controller;

            if(controller == null) {
                mMasterRecipeController.SetVisible(false);
                return;
            }

            mAllRecipeControllers.Where(c => c.Depth >= Current.Depth).ForEach(c2 => {
                c2.SetChildrenVisible(false);
            });

            if (controller.Parent == null) {
                controller.SetVisible(true);
                return;
            }

            RecipeController parent = controller.Parent;
            while (parent != null) {
                parent.SetVisible(true);
                parent.SetChildrenVisible(true);
                parent = parent.Parent;
            }
        }

        /// <summary>
        /// Hides first so no tween keeps running on nodes that are about to be cleared.
        /// </summary>
        public void Clear() {
            Hide();
            
            this.mMasterRecipeController.Clear();
            this.mAllRecipeControllers.Clear();
        }

        /// <summary>
        /// Resets to the closed state: stops the tween, hides the panel, parks the backer at the
        /// estimated panel width and zeroes the depth and both tracked nodes.
        /// </summary>
        public void Hide() {
            mAnimationTween?.Kill();
            mSubPanel.Visible = false;
            mSubPanel.Y = mMainPanel.Y;
            mSubPanel.Backer.X = 0 + GetEstimatedPanelWidth();

            DisplayedDepth = 0;

            Current = null;
            Target = null;
        }

        /// <summary>
        /// Milliseconds; the first expand from depth 0 waits 250 on top of the 50 base delay, 300
        /// in total.
        /// </summary>
        private const int kExpandInitialDelayMS = 250;
        private const int kExpandDelayMS = 50;
        private const int kExpandSpeedMS = 300;

        private const int kCollapseSpeedMS = 100;
        private const int kCollapseDelayMS = 25;

        /// <summary>
        /// Does nothing, callback included, once DisplayedDepth reaches the recipe depth. Otherwise
        /// it tweens the backer to the next column, and OnExpandComplete receives callback as its
        /// completion parameter.
        /// </summary>
        public void Expand(Action callback = null) {
            if(CanExpand()) {
                mAnimationTween?.Kill();
                mSubPanel.Visible = true;
                mSubPanel.Y = mMainPanel.Y;

                float xPos = GetNextPosition();
                TweenLiteArgs args = new TweenLiteArgs() {
                    X = xPos,
                    OnComplete = OnExpandComplete,
                    OnCompleteParam = callback,
                    Delay = kExpandDelayMS + (DisplayedDepth == 0 ? kExpandInitialDelayMS : 0),
                    Ease = UserInterface.Easing.Back.EaseOut
                };

                mAnimationTween = TweenLite.To(mSubPanel.Backer, kExpandSpeedMS, args);
            }
        }

        /// <summary>
        /// The parent one column up is laid out before the backer tween starts, so the closing
        /// column is already hidden while the backer slides back; at depth 0 nothing happens.
        /// </summary>
        public void Collapse(Action callback = null) {
            if(CanCollapse()) {
                mAnimationTween?.Kill();

                mSubPanel.Y = mMainPanel.Y;

                float xPos = GetPreviousPosition();

                TweenLiteArgs args = new TweenLiteArgs() {
                    X = xPos,
                    OnComplete = OnCollapseComplete,
                    OnCompleteParam = callback,
                    Delay = kCollapseSpeedMS,
                    Ease = UserInterface.Easing.Quadratic.EaseOut
                };

                DisplayTo(GetParentAtDepth(Current, Ixtarex.Engine.GameMath.Max(0, DisplayedDepth - 1)));
                mAnimationTween = TweenLite.To(mSubPanel.Backer, kCollapseSpeedMS, args);
            }
        }

        /// <summary>
        /// Follows the tree down from the root to the first sub-recipe the player has too few of
        /// and cannot craft, then opens the tree to it.
        /// </summary>
        public void ExpandToRequiredComponent() {
            RecipeController target = GetUnfinishedComponentFor(mMasterRecipeController);
            AnimateTo(target, true);
        }

        public void ExpandAll() {
            // Picks a deepest node; on a tie the later node in the list wins.
            RecipeController target = mAllRecipeControllers.Aggregate((i1, i2) => (i1.Depth > i2.Depth) ? i1 : i2);
            AnimateTo(target, true);
        }

        public void CollapseAll() {
            AnimateTo(null);
        }

        /// <summary>
        /// Creates the single large item view used by the root node and hooks OnSubPanelExpanded so
        /// every finished expand reveals the next column.
        /// </summary>
        private void Init() {
            RecipeGearItem item = new RecipeGearItem();
            mBigViewController = new BigViewController(item);

            mSubPanel.Backer.TitleTF.SetText(Localization.ENTRY.TITLE_GEAR_CRAFTING);
            mSubPanel.AddChild(item);
            OnExpanded += OnSubPanelExpanded;
        }

        private void GenerateRecipeTree(GearRecipe recipe, Rectangle bounds) {
            // The root drives the big view inside bounds; its children are generated from the
            // recipe and the whole tree starts hidden.
            mMasterRecipeController.SetViewController(mBigViewController, mSubPanel, bounds);
            mMasterRecipeController.Depth = 1; // Sub-recipes start at depth 2
            mMasterRecipeController.GenerateChildren(recipe);
            mMasterRecipeController.SetVisible(false, false);

            mAllRecipeControllers.Clear();
            mAllRecipeControllers.Add(mMasterRecipeController);
            mAllRecipeControllers.AddRange(mMasterRecipeController.GetAllChildren());
            // Every node, root included, reports taps to OnRecipeSelected.
            mAllRecipeControllers.ForEach(c => c.OnRecipeSelected += OnRecipeSelected);
        }

        /// <summary>
        /// Ignores taps on the node that is already selected; otherwise clears the selection and
        /// opens the tree to the tapped node, selecting it at the end.
        /// </summary>
        private void OnRecipeSelected(RecipeController obj) {
            if (obj.Selected)
                return;

            SelectRecipe(null);
            AnimateTo(obj, true);
        }

        /// <summary>
        /// After each expand, lays out the target's ancestor at the newly displayed depth,
        /// revealing one more column.
        /// </summary>
        private void OnSubPanelExpanded() {
            DisplayTo(GetParentAtDepth(Target, DisplayedDepth));
        }

        /// <summary>
        /// Measures by creating a throwaway small item view on each call.
        /// </summary>
        private float GetRecipeWidth() {
            RecipeGearItemSmall item = new RecipeGearItemSmall();
            float width = item.Width;
            item = null;

            return width;
        }

        private void OnExpandComplete(ITween tween = null, object args = null) {
            DisplayedDepth++;

            if(DisplayedDepth == 1)
                DisplayedDepth = 2;

            // Depth is updated before the event and callback so a chained AnimateTo sees the new
            // value.
            OnExpanded?.Invoke();

            (args as Action)?.Invoke();
        }

        private void OnCollapseComplete(ITween tween = null, object args = null) {
            DisplayedDepth--;

            if(DisplayedDepth == 1)
                DisplayedDepth = 0;

            OnCollapsed?.Invoke();

            (args as Action)?.Invoke();

            // Hides the panel once depth is back to 0, after the callback has already run.
            if(!CanCollapse()) {
                this.Hide();
            }
        }

        private float GetNextPosition() {
            // Next column, capped at the recipe depth and raised from 1 to 2.
            int targetDepth = Ixtarex.Engine.GameMath.Min(mRecipe.Depth, DisplayedDepth + 1);
            if(targetDepth == 1) {
                targetDepth = 2;
            }

            return GetXPosAtDepth(targetDepth);
        }

        private float GetPreviousPosition() {
            // Previous column, with 1 lowered to 0.
            int targetDepth = Ixtarex.Engine.GameMath.Max(0, DisplayedDepth - 1);
            if(targetDepth == 1) {
                targetDepth = 0;
            }

            return GetXPosAtDepth(targetDepth);
        }

        /// <summary>
        /// Width shown at a depth is 140, plus the big item above depth 0, plus one small item for
        /// each column past 1; X is the panel width minus 150 and that, floored at 0. E.g. with a
        /// 200 big item, a 100 small item and recipe depth 3 the panel is 540, so depth 0 gives X =
        /// 250 and depth 3 gives 0.
        /// </summary>
        private float GetXPosAtDepth(int depth) {
            float width = 140 + (depth > 0 ? mBigViewController.Target.Width : 0);
            if(depth > 1) {
                width += (depth - 1) * GetRecipeWidth();
            }

            return Ixtarex.Engine.GameMath.Max(0, GetEstimatedPanelWidth() - kBackerShadowPadding - 100 - width);
        }

        /// <summary>
        /// Returns the node itself when it is at or above the depth, the root for depth 0 or below,
        /// or else the first ancestor at exactly that depth, with the root as the fallback.
        /// </summary>
        private RecipeController GetParentAtDepth(RecipeController controller, int depth) {
            if (controller == null)
                return controller;

            if (controller.Depth <= depth)
                return controller;
            if (Ixtarex.Engine.GameMath.Max(0, depth) == 0)
                return mMasterRecipeController;
            for(RecipeController parent = controller; parent.Parent != null; parent = parent.Parent) {
                if (parent.Parent.Depth == depth)
                    return parent.Parent;
            }

            // We should never get here
            return mMasterRecipeController;
        }

        /// <summary>
        /// Depth-first: descends into the first child that is short of its required count and
        /// cannot be crafted and returns the last node reached; when no child qualifies, the node
        /// itself is returned.
        /// </summary>
        private RecipeController GetUnfinishedComponentFor(RecipeController target) {
            foreach(RecipeController child in target.SubRecipes) {
                GearItem gear = GameDatabase.Instance.TryGetGearItem(child.Recipe.StoreId);
                if(gear.Count < child.Recipe.Required) {
                    if(!gear.CanCraft(child.Recipe.Required, true)) {
                        return GetUnfinishedComponentFor(child);
                    }
                }
            }

            return target;
        }

        private bool CanExpand() => DisplayedDepth < mRecipe.Depth;
        private bool CanCollapse() => DisplayedDepth > 0;

        /// <summary>
        /// Same sum as GetXPosAtDepth at the recipe's full depth; a null recipe counts as depth 1,
        /// which leaves 140 plus the big item.
        /// </summary>
        private float GetEstimatedPanelWidth() {
            return 140 + mBigViewController.Target.Width + (GetRecipeWidth() * ((mRecipe?.Depth ?? 1) - 1));
        }

        /// <summary>
        /// Only nine-slice children of the backer are resized; other children keep their width.
        /// </summary>
        private void SetBackerWidth(float width) {
            DisplayObjectContainer container = mSubPanel.Backer;
            foreach(DisplayObject child in container.Children) {
                (child as SwfNineSlice)?.ResizeWidth(width);
            }
        }
    }

    /// <summary>
    /// Wraps the big recipe item: forwards its taps as OnItemClicked and fades its Selected clip
    /// over 250 ms when the selection changes.
    /// </summary>
    internal class BigViewController : IViewController {
        public DisplayObject Target => mTarget;
        public GearRecipe Recipe { get; private set; }

        public event Action<IViewController> OnItemClicked;

        public bool Selected {
            get { return this.bIsSelected; }
            set {
                // Repeating the same value is ignored, so the fade restarts only on a real change.
                if(this.bIsSelected == value)
                    return;

                this.bIsSelected = value;

                mTween?.Kill();
                mTween = TweenLite.To(mTarget.Selected, 250, new TweenLiteArgs() {
                    Alpha = this.bIsSelected ? 1 : 0,
                });
            }
        }
        private bool bIsSelected = false;

        private RecipeGearItem mTarget;
        private TweenLite mTween;

        public BigViewController(RecipeGearItem target) {
            mTarget = target;
            // The highlight starts invisible to match bIsSelected being false.
            mTarget.Selected.Alpha = 0;

            mTarget.TouchTap += OnTouchTap;
        }

        public void SetData(GearRecipe recipe) {
            Recipe = recipe;
            // Replaces the item's placeholder with the collectible clip for the recipe's store id.
            CollectibleClipUtils.SwapCollectibleClip(mTarget.Placeholder, recipe.StoreId);
        }

        public void Update() {

        }

        public void ToggleTailVisible(bool visible) {

        }

        public void Clear() {
            mTween?.Kill();
        }

        private void OnTouchTap(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent) {
            OnItemClicked?.Invoke(this);
        }
    }
}
