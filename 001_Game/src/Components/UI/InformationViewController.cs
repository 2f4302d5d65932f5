/*
 * Shows a panel on the over-HUD layer holding a battle's restriction description and a row of tag
 * clips built from its minifig and set filters. SetData needs Setup first, since tag layout reads
 * the view's template height. Show sizes the background and slides the panel in from the left
 * while fading it in. Show and Hide share one tween tag, so each kills the other's unfinished
 * animation.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Utils;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface;

namespace Game.Components.UI
{
	/// <summary>
	/// Controls the Restrictions Bar.
	/// </summary>
	class InformationViewController
	{
		private const float kTagPadding = 10f;
		private const float kPadding = 20f;
		private const int kAnimationTag = 239842353;

		public SwfInterface.TeamSelection.InfoPanelView View { get; private set; }
		
		private BattleRestrictions mData;
		private List<TagClip> mTags = new List<TagClip>();
		private List<string> mAllowedTags;
		private MovieClip mTagContainer = new MovieClip();


		public void Setup() {
			View = new SwfInterface.TeamSelection.InfoPanelView();
			UIRootNode.Instance.AddToLayer(UILayer.OverHud, View);
			Game.Utils.LayoutUtils.LegoAnchor(View, HorizontalAnchor.Left, 0f);
			Game.Utils.LayoutUtils.LegoAnchor(View, VerticalAnchor.Top, 18f);

			View.TF.Multiline = false;
			View.TF.AntiSpillType = AntiSpillType.ANTISPILL_TYPE_RESIZE;

			View.AddChild(mTagContainer);
			mTagContainer.Y = View.Template.Y;
		}

		public void SetData(BattleRestrictions data) {
			mData = data;
			if(mData != null) {
				mAllowedTags = GetAllowedTags(mData);
				GenerateTags(mAllowedTags);
			}
		}

		public void Show(int durationMS) {
			TweenMax.KillAllByTag(kAnimationTag);

			if(mData == null || View == null)
				return;

			// Nothing shows without a description and tag IDs; mAllowedTags counts IDs even when
			// no tag data was found for them.
			if(string.IsNullOrEmpty(mData.Description) && mAllowedTags.Count == 0)
				return;

			//Calculate Behind the Freemium Side Bar
			FreemiumBarController fbarCon = FreemiumBarController.Instance; 
			// Content starts 20 units in, or 20 past the side bar's title backer; for example,
			// backer width 150 at X 10 gives startX 180.
			float startX = kPadding;
			if(fbarCon != null && fbarCon.BackModule != null) {
				if(fbarCon.BackModule.TitleBacker != null) {
					startX = fbarCon.BackModule.TitleBacker.Width + fbarCon.BackModule.X + kPadding;
				}
			}

			mTagContainer.X = startX;
			View.TF.X = startX;

			View.TF.SetText(mData.Description);
			// The background runs from the left edge to the wider of text and tags, plus 20.
			View.BG.ResizeWidth(startX + GameMath.Max(View.TF.Width, mTagContainer.Width) + kPadding);

			View.Alpha = 0f;
			View.X = -View.Width;

			TweenLite.To(View, durationMS, new TweenLiteArgs { X = 0f, Alpha = 1 }, kAnimationTag);
		}

		public void Hide(int durationMS) {
			TweenMax.KillAllByTag(kAnimationTag);
			TweenLite.To(View, durationMS, new TweenLiteArgs { Alpha = 0f }, kAnimationTag);
		}

		public void Cleanup() {
			if(View != null) {
				UIRootNode.Instance?.RemoveFromLayer(UILayer.OverHud, View);
				View = null;
			}
		}

		private void GenerateTags(List<string> tags) {
			ClearTags();

			foreach(string tag in tags) {
				UserInterface.TagUtils.TagData tagData = UserInterface.TagUtils.TryGetTagDataById(tag);
				if(tagData != null) {
					TagClip tagMC = new TagClip(tagData);
					mTags.Add(tagMC);
				}
			}

			float startX = 0f;
			for(int i = 0; i < mTags.Count; i++) {
				mTagContainer.AddChild(mTags[i]);
				mTags[i].X = startX;
				// Centres each tag in the template row, clamped to 0 for taller tags; tags sit 10
				// units apart.
				mTags[i].Y = GameMath.Max(0f, (View.Template.Height - mTags[i].Height) / 2f);

				startX += mTags[i].Width + kTagPadding;
			}
		}

		private void ClearTags() {
			mTagContainer.RemoveAllChildren();
			mTags.Clear();
		}

		private List<string> GetAllowedTags(BattleRestrictions data) {
			// Drops empty tag IDs and keeps the first filter per ID, with minifig filters before
			// set filters.
			return (data.MinifigFilters.Concat(data.SetFilters))
				.Where(f => !string.IsNullOrEmpty(f.TagID))
				.DistinctBy(f => f.TagID)
				.Select(f => f.TagID)
				.ToList();
		}
	}
}
