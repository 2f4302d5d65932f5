/*
 * Shows a side panel with a minifig item's name, tags and description text. The constructor
 * creates the managed view. Init adds the view to the menu layer, anchors it middle-right and
 * hides it. SetData looks the item up by store id, fills the text fields, lays out tag clips under
 * the title and moves the description below them. Show and Hide switch alpha and IsVisible after
 * killing any running fade, so only one tween acts on the view at a time; mouse input is turned
 * off by both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SwfInterface.DescriptionPanel;
using UserInterface;
using Common;
using Game.Utils;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using static UserInterface.TagUtils;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Game.Components.UI
{
	public class DescriptionPanelController<T> : SidePanelControllerBase<T> where T : struct, IConvertible
	{
		/// <summary>
		/// Goes through object because C# has no direct cast from a concrete enum value to the
		/// generic type parameter T.
		/// </summary>
		public override T Type => (T)(object)MinifigDetailsMenuController.PanelType.Description;

		string mStoreId;
		SwfDescriptionPanelMenuView mView;
		/// <summary>
		/// Tag given to the fade tween so that KillAllByTag in Show and Hide stops it together with
		/// any other tween carrying this tag.
		/// </summary>
		const int kAnimationTag = 359353593;
		/// <summary>
		/// Tag clips currently added to mView, kept so PopulateTags can remove the previous set
		/// before laying out a new one.
		/// </summary>
		List<TagClip> mTags = new List<TagClip>();
		TweenLite mAnimationTween;

		public DescriptionPanelController()
		{
			mView = UIRootNode.Instance.GameSwfManager.CreateManagedSwfObject<SwfDescriptionPanelMenuView>();
		}

		public override void Init()
		{
			UIRootNode.Instance.AddToLayer(UserInterface.UILayer.Menu, mView, -1);
			SetupLayout();
			Hide(false);
		}

		public void SetupLayout()
		{
			mView.LegoAnchor(VerticalAnchor.Middle);
			mView.LegoAnchor(HorizontalAnchor.Right);
		}

		public override void SetData(string storeId)
		{
			mStoreId = storeId;

			GameDatabase database = GameDatabase.Instance;
			var loc = GameApplication.Instance.World.GetLocalization();

			var data = database.TryGetMinifigItem(mStoreId);
			LogUtils.Assert(data != null, "Unable to get minifig item data from id " + mStoreId + ".");

			PopulateTags(data.Tags);

			mView.TitleTF.SetText(data.MinifigNameLoc);
		
			// The colour argument is the constant formatted as lowercase hex with a leading '#'.
			mView.FlavourTF.SetText(data.MinifigDescLoc, string.Format("#{0:x}", 0xF0C350));

			mView.LockIcon.Visible = false;
		}

		public override void Hide(bool animate, Action callback = null)
		{
			// Stops a pending Show fade, which could otherwise raise alpha again after the panel
			// is hidden; the callback then runs synchronously.
			mAnimationTween?.Kill();
			TweenMax.KillAllByTag(kAnimationTag);

			mView.Alpha = 0;
			mView.MouseEnabled = false;
			mView.MouseChildren = false;
			IsVisible = false;

			callback?.Invoke();
		}

		public override void Show(bool animate, Action callback = null)
		{
			mAnimationTween?.Kill();
			TweenMax.KillAllByTag(kAnimationTag);

			var viewport = UIRootNode.Instance.LocalViewport;
			
			mView.MouseEnabled = false;
			mView.MouseChildren = false;

			IsVisible = true;

			if (animate)
			{
				mView.Alpha = 0;

				// Fades alpha from 0 to 1 over 200 tween units, and the callback runs only when
				// the tween completes.
				mAnimationTween = TweenLite.To(mView, 200, new TweenLiteArgs()
				{
					Alpha = 1,
					OnComplete = (ITween tween, object param) =>
					{
						 callback?.Invoke();
					}
				}, kAnimationTag);
			}
			else
			{
				mView.Alpha = 1;
				callback?.Invoke();
			}

			// Moves the view to child index 0 so it draws beneath its siblings; this needs the
			// parent set by Init.
			mView.Parent.SetChildIndex(mView, 0);
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			mAnimationTween?.Kill();

			UIRootNode.Instance.RemoveFromLayer(UserInterface.UILayer.Menu, mView);
		}
		void ClearGraphicalTags()
		{
			mTags.ForEach((tag) => mView.RemoveChild(tag));
			mTags.Clear();
		}
		/// <summary>
		/// Places tags in rows under the title, walking every TagTypes value in enum order with
		/// 7-unit gaps. Example: TagsTF width 100 and clips 40 wide give x offsets 0 and 47; the
		/// third clip would start at 94, and 94+40 &gt; 100, so it wraps to x 0 one clip height
		/// lower.
		/// </summary>
		void PopulateTags(string[] tags)
		{
			ClearGraphicalTags();

			// The first row starts 7 units below the bottom of the title text.
			float yOfsStart = mView.TitleTF.Y + mView.TitleTF.RawTextField.TextHeight + 7;
			float tagsLimit = mView.TagsTF.Width;
			float xOfs = 0;

			var tagTypes = Enum.GetValues(typeof(TagUtils.TagData.TagTypes)).Cast<TagUtils.TagData.TagTypes>();
			foreach (TagUtils.TagData.TagTypes type in tagTypes)
			{
				var tagsOfType = TagUtils.GetTagWithType(tags, type);
				foreach (TagUtils.TagData tag in tagsOfType)
				{
					if (tag == null)
						continue;

					TagClip clip = TagUtils.CreateTag(tag);

					if(xOfs + clip.Width > tagsLimit)
					{
						xOfs = 0;
						yOfsStart += clip.Height;
					}

					clip.X = mView.TagsTF.X + xOfs;
					clip.Y = yOfsStart;

					mView.AddChild(clip);
					mTags.Add(clip);

					xOfs += clip.Width + 7;
				}
			}

			// Puts the description 7 units below the last tag row, using the first clip's height
			// as the row height; with no tags it sits 7 units below the first-row position.
			mView.FlavourTF.Y = yOfsStart + (mTags.FirstOrDefault()?.Height ?? 0) + 7;
		}
	}
}
