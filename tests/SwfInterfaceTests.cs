// Tests of 007_SwfInterface: the Flash views and the UserInterface library over the Flash stand-in.
using System;
using System.IO;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Layout;
using SwfInterface.APInfoPopupView;
using SwfInterface.Credits;
using UserInterface;
using Xunit;

namespace Tests
{
	// GameApplication.Instance and the spam timer are process-wide, so these run alone.
	[CollectionDefinition("SwfInterface", DisableParallelization = true)]
	public class SwfInterfaceCollection { }

	/// <summary>Names its root class as the game's SWF component does.</summary>
	public class LayeredSWFComponent : Common.LegoSWFComponentBase
	{
		/// <summary>
		/// Because of this root class name the component builds a LayerManager as its root, which
		/// the SWFComponent test checks.
		/// </summary>
		public LayeredSWFComponent() { RootClassName = "UserInterface.LayerManager"; }
	}

	/// <summary>
	/// Puts the class in the non-parallel collection defined above.
	/// </summary>
	[Collection("SwfInterface")]
	public class SwfInterfaceTests
	{
		static string TempFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "swfi-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>Serves a new folder as a zip path, holding one file: a PNG header naming a 50x50 image.</summary>
		static void AddImageFolder(string fileName)
		{
			string data = TempFolder();
			var png = new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 50, 0, 0, 0, 50 };
			File.WriteAllBytes(Path.Combine(data, fileName), png);
			// The folder is pushed onto GlfStream's search paths; every caller pops it in a
			// finally block.
			GlfStream.AddZipPath(data);
		}

		static Stage NewStage(float width = 1334, float height = 750)
		{
			var stage = new Stage();
			// The stage's size defaults to 1334 by 750 unless a test passes another.
			stage.Resize(width, height);
			return stage;
		}

		/// <summary>What the touch manager does: the begin, end and tap of one touch, sent to what is under the point.</summary>
		static void Touch(Stage stage, Vector2 point)
		{
			// When nothing is under the point, the touch goes to the stage itself, so a miss still
			// dispatches but reaches no button.
			var target = (InteractiveObject)stage.GetObjectUnderPoint(point) ?? stage;
			target.DispatchBeginTouch(new TouchEventArgs(TouchEventArgs.TouchType.BEGIN, stagePos: point));
			target.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.END, stagePos: point));
			target.DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TouchType.TAP, stagePos: point));
		}

		[Fact]
		public void GameSwfManager_CreatesViewWithFieldChildren_ReleasesAndCleansUp()
		{
			string data = TempFolder();
			Directory.CreateDirectory(Path.Combine(data, "Flash"));
			// An empty file is enough here: the test only checks that the manager opens and closes
			// this path for the view.
			File.WriteAllBytes(Path.Combine(data, "Flash", "CreditsMenu.swf"), new byte[0]);
			GlfStream.AddZipPath(data);
			try
			{
				var manager = new UIGameSwfManager();
				var view = manager.CreateManagedSwfObject<SwfCreditsMenuView>();

				Assert.NotNull(view.CreditsList);
				Assert.Same(view.CreditsList, view.GetChildByName("CreditsList"));
				Assert.Same(view.Backer, view.GetChildByName("Backer"));
				Assert.True(FlashEngine.Instance.IsFileOpen("Flash/CreditsMenu.swf"));

				// Releasing only marks the view; it is disposed and its file closed on the next
				// CleanUp.
				manager.ReleaseSwfObject(view);
				Assert.False(view.IsDisposed);
				manager.CleanUp();
				Assert.True(view.IsDisposed);
				Assert.False(FlashEngine.Instance.IsFileOpen("Flash/CreditsMenu.swf"));
			}
			finally
			{
				GlfStream.PopZip();
			}
		}

		[Fact]
		public void GameSwfManager_KeepsFileWhileAnotherViewOfTheTypeLives()
		{
			string data = TempFolder();
			Directory.CreateDirectory(Path.Combine(data, "Flash"));
			File.WriteAllBytes(Path.Combine(data, "Flash", "CreditsMenu.swf"), new byte[0]);
			GlfStream.AddZipPath(data);
			try
			{
				var manager = new UIGameSwfManager();
				var first = manager.CreateManagedSwfObject<SwfCreditsMenuView>();
				var second = manager.CreateManagedSwfObject<SwfCreditsMenuView>();

				manager.ReleaseSwfObject(first);
				// The file stays open while second is still alive, and it closes only after the
				// last view of the type is released and cleaned up.
				manager.CleanUp();
				Assert.True(first.IsDisposed);
				Assert.True(FlashEngine.Instance.IsFileOpen("Flash/CreditsMenu.swf"));

				manager.ReleaseSwfObject(second);
				manager.CleanUp();
				Assert.False(FlashEngine.Instance.IsFileOpen("Flash/CreditsMenu.swf"));
			}
			finally
			{
				GlfStream.PopZip();
			}
		}

		[Fact]
		public void GameSwfManager_DropsExternalDependencyWithItsLastObject()
		{
			string data = TempFolder();
			File.WriteAllBytes(Path.Combine(data, "Shared.swf"), new byte[0]);
			GlfStream.AddZipPath(data);
			try
			{
				var manager = new UIGameSwfManager();
				var first = new MovieClip();
				// Naming a dependency opens that file and ties it to this object's lifetime.
				manager.ManageSwfObject(first, "Shared.swf");
				Assert.True(FlashEngine.Instance.IsFileOpen("Shared.swf"));

				manager.ReleaseSwfObject(first);
				manager.CleanUp();
				Assert.False(FlashEngine.Instance.IsFileOpen("Shared.swf"));

				// A dependency on a file that does not exist is not recorded, but the object is still managed.
				var second = new MovieClip();
				manager.ManageSwfObject(second, "Missing.swf");
				Assert.False(FlashEngine.Instance.IsFileOpen("Missing.swf"));
				manager.ReleaseSwfObject(second);
				manager.CleanUp();
				Assert.True(second.IsDisposed);
			}
			finally
			{
				GlfStream.PopZip();
			}
		}

		[Fact]
		public void LayerManager_PushesMenuAndPopupOnTheirLayersAndPopsThem()
		{
			// Views are built before the application exists, as their constructors look up the UI root.
			var menu = new SwfCreditsMenuView();
			var popup = new SwfAPInfoPopupView();
			// Disposing the application at the end of the using block ends its process-wide
			// instance before the next test.
			using (new GameApplication(TempFolder()))
			{
				var stage = NewStage();
				var layers = new LayerManager();
				// Adding the layer manager to the stage puts every view pushed on its layers on
				// the stage too, as asserted below.
				stage.AddChild(layers);

				layers.AddToLayer(menu.Layer, menu);
				layers.AddToLayer(popup.Layer, popup);
				Assert.Same(layers.GetLayer(UILayer.Menu), menu.Parent);
				Assert.Same(layers.GetLayer(UILayer.Popup), popup.Parent);
				Assert.Same(stage, popup.Stage);
				// The popup layer is drawn above the menu layer.
				Assert.True(layers.GetChildIndex(popup.Parent) > layers.GetChildIndex(menu.Parent));

				// Removing a view from its layer takes it off the stage and releases it, but it is
				// disposed only when CleanUp runs below.
				layers.RemoveFromLayer(UILayer.Popup, popup);
				layers.RemoveFromLayer(UILayer.Menu, menu);
				Assert.Null(popup.Stage);
				Assert.Equal(0, layers.GetNumItemsOnLayer(UILayer.Popup));
				Assert.Equal(0, layers.GetNumItemsOnLayer(UILayer.Menu));
				// Popped views are released to the layer manager's swf manager, which disposes them.
				Assert.False(popup.IsDisposed);
				layers.GameSwfManager.CleanUp();
				Assert.True(popup.IsDisposed);
				Assert.True(menu.IsDisposed);
			}
		}

		[Fact]
		public void SWFComponent_PutsItsLayerManagerRootOnTheStageForViewsAndDropsIt()
		{
			using (var app = new GameApplication(TempFolder()))
			{
				// The component's Root is created as a LayerManager from the class name set in
				// LayeredSWFComponent and parented to the component's stage.
				var swf = app.World.AddGlobalComponent<LayeredSWFComponent>();
				var layers = Assert.IsType<LayerManager>(swf.Root);
				Assert.Same(swf.Stage, layers.Parent);

				var view = new SwfCreditsMenuView();
				// A view made while the component exists finds this layer manager, and setting its
				// Layer moves it onto that layer.
				Assert.Same(layers, view.LayerMgr);
				view.Layer = UILayer.Popup;
				Assert.Same(layers.GetLayer(UILayer.Popup), view.Parent);
				Assert.Same(swf.Stage, view.Stage);

				bool destroyed = false;
				// The handler records whether Root was already null when RootDestroyed fired.
				swf.RootDestroyed += (sender, e) => destroyed = swf.Root == null;
				// Removing the component destroys its root, which disposes the layer manager.
				app.World.WorldComponents.RemoveComponent(swf);
				Assert.True(destroyed);
				Assert.True(layers.IsDisposed);
			}
		}

		[Fact]
		public void SwfTextfield_OfAViewWrapsTheTextfieldOfItsArtAndShowsText()
		{
			using (new GameApplication(TempFolder()))
			{
				var item = new CreditsListItem();
				string changed = null;
				// The sender of TextChanged is the CSTextfield, so its text can be read back from
				// it.
				item.TitleTF.TextChanged += (sender, e) => changed = ((CSTextfield)sender).Text;

				item.TitleTF.SetText("Producer");
				Assert.Equal("Producer", item.TitleTF.Text);
				Assert.Equal("Producer", changed);
				// The art's blank field is swapped for the wrapper, the clip's only child.
				Assert.Same(item.TitleTF.RawTextField, Assert.Single(item.TitleTF.Children));
				item.SubTitles.SubTitleTF.SetText("Art");
				Assert.Equal("Art", item.SubTitles.SubTitleTF.Text);
			}
		}

		[Fact]
		public void CSButton_ReportsTapOfATouchOnIt()
		{
			var stage = NewStage();
			var look = new Sprite();
			look.Graphics.BeginFill(0xffffff);
			look.Graphics.DrawRect(0, 0, 100, 40);
			look.Graphics.EndFill();
			// At X 200, Y 100 the 100 by 40 rectangle covers 200 to 300 across and 100 to 140
			// down, so the point (250, 120) hits it and (20, 20) misses.
			var button = new CSButton(look) { X = 200, Y = 100 };
			stage.AddChild(button);
			int taps = 0;
			button.TouchTap += (sender, e) => taps++;

			Touch(stage, new Vector2(250, 120));
			Assert.Equal(1, taps);

			Touch(stage, new Vector2(20, 20));
			Assert.Equal(1, taps);
		}

		[Fact]
		public void TweenLite_MovesPropertiesToTargetOverFrames()
		{
			var clip = new MovieClip { X = 0, Alpha = 1 };
			bool completed = false;
			// Starting runs the first frame.
			var tween = TweenLite.To(clip, 4, new TweenLiteArgs { X = 100, Alpha = 0, UseFrame = true, OnComplete = (t, p) => completed = true });
			Assert.Equal(25f, clip.X, 3);
			tween.Update();
			Assert.Equal(50f, clip.X, 3);
			Assert.Equal(0.5f, clip.Alpha, 3);
			tween.Update();
			tween.Update();
			Assert.Equal(100f, clip.X, 3);
			Assert.Equal(0f, clip.Alpha, 3);
			Assert.True(tween.IsComplete);
			Assert.False(completed);
			// Completion is reported on the update after the one that reached the end.
			tween.Update();
			Assert.True(completed);
		}

		[Fact]
		public void TweenLite_YoyoRepeatRunsBackToStart()
		{
			var clip = new MovieClip { X = 0 };
			// Two frames to 10 give 5 then 10, and the one yoyo repeat runs back through 5 to 0;
			// Kill ends the tween so it does not keep running after the test.
			var tween = TweenLite.To(clip, 2, new TweenLiteArgs { X = 10, UseFrame = true, Repeat = 1, UseYoyo = true });
			Assert.Equal(5f, clip.X, 3);
			tween.Update();
			Assert.Equal(10f, clip.X, 3);
			tween.Update();
			Assert.Equal(5f, clip.X, 3);
			tween.Update();
			Assert.Equal(0f, clip.X, 3);
			tween.Kill();
		}

		[Fact]
		public void TweenMax_KillAllByTagStopsOnlyThatTag()
		{
			var a = new MovieClip();
			var b = new MovieClip();
			// The fourth argument tags this tween; both tweens are at 25 after their first frame.
			var tagged = TweenLite.To(a, 4, new TweenLiteArgs { X = 100, UseFrame = true }, 4711);
			var other = TweenLite.To(b, 4, new TweenLiteArgs { X = 100, UseFrame = true });

			// Only the tagged tween is killed, so UpdateAll moves b to 50 and leaves a at 25, and
			// the killed tween reports IsComplete.
			TweenMax.KillAllByTag(4711);
			TweenMax.UpdateAll();
			Assert.Equal(25f, a.X, 3);
			Assert.Equal(50f, b.X, 3);
			Assert.True(tagged.IsComplete);
			other.Kill();
		}

		[Fact]
		public void LoadImageFromURI_FitsImageInsidePlaceholder()
		{
			AddImageFolder("icon.png");
			try
			{
				var placeholder = new Sprite();
				// The 200 by 100 placeholder fits the 50 by 50 image at scale 2, making it 100 by
				// 100, which is centred across at (200 - 100) / 2 = 50 and sits at Y 0.
				placeholder.Graphics.DrawRect(0, 0, 200, 100);

				Assert.True(UIUtils.LoadImageFromURI("icon.png", placeholder));
				var image = placeholder.GetChildByName<CSBitmap>(UIUtils.kLoadedImageName);
				Assert.Equal(2f, image.ScaleX, 3);
				Assert.Equal(50f, image.X, 3);
				Assert.Equal(0f, image.Y, 3);

				// A failed load removes the earlier image.
				Assert.False(UIUtils.LoadImageFromURI("missing.png", placeholder));
				Assert.Null(placeholder.GetChildByName(UIUtils.kLoadedImageName));
			}
			finally
			{
				GlfStream.PopZip();
			}
		}

		[Fact]
		public void CSBitmap_ShowsPathSetAfterEmptyAndAfterStageRevisit()
		{
			AddImageFolder("splash.png");
			try
			{
				// As IntroView does: made with no path, put on stage, then given one.
				var stage = NewStage();
				// The bitmap has no path yet when it goes on stage; the path set afterwards must
				// still load.
				var image = new CSBitmap();
				stage.AddChild(image);
				image.Path = "splash.png";
				Assert.False(image.Bitmap.IsDisposed);
				Assert.NotNull(image.Bitmap.BitmapData);

				// Taking the image off the stage and putting it back must keep its bitmap and
				// data.
				stage.RemoveChild(image);
				stage.AddChild(image);
				Assert.False(image.Bitmap.IsDisposed);
				Assert.NotNull(image.Bitmap.BitmapData);
			}
			finally
			{
				GlfStream.PopZip();
			}
		}

		[Fact]
		public void SwfRadio_ClearButtonsRemovesEveryCheckBox()
		{
			using (new GameApplication(TempFolder()))
			{
				// As the diorama's theme bar adds its tabs, then clears them for the next themes.
				var radio = new SwfInterface.SetDiorama.ThemeRadio();
				radio.AddChild(new SwfInterface.SetDiorama.ThemeCheckBox { Name = "Castle" });
				radio.AddChild(new SwfInterface.SetDiorama.ThemeCheckBox { Name = "Space" });
				// UpdateButtons registers the checkboxes, so ClearButtons has to empty both the
				// children and the Buttons list.
				radio.UpdateButtons();

				radio.ClearButtons();
				Assert.Empty(radio.Children.OfType<SwfCheckBox>());
				Assert.Empty(radio.Buttons);
			}
		}

		[Fact]
		public void SwfDelayedProgressBar_PutsItsTrailDirectlyBeneathTheFill()
		{
			// The health bar as the combat HUD makes it, of a background clip and the fill above it.
			var clip = new Sprite();
			var background = new Sprite();
			var fill = new Sprite();
			clip.AddChild(background);
			clip.AddChild(fill);

			// The constructor puts the trail between background and fill, so the fill's index
			// moves from 1 to 2 while the background stays at 0.
			new SwfDelayedProgressBar(background, fill);
			Assert.Equal(0, clip.GetChildIndex(background));
			Assert.Equal(2, clip.GetChildIndex(fill));
		}

		[Fact]
		public void SwfDelayedProgressRadial_SnappedToAValueDrawsTheFillThere()
		{
			using (new GameApplication(TempFolder()))
			{
				// The turn dial as the combat HUD makes it: the main arc fills, the empty one trails, the full one leads.
				var action = new SwfInterface.APCharacterStats.TurnRadials();
				var dial = new SwfDelayedProgressRadial(action.Main, action.Empty, action.Full);
				// Setting progress to 0 first gives the dial a starting value before it moves to
				// 0.5.
				dial.SetProgress(0f, 0);

				dial.SetProgress(0.5f, 0);
				Assert.Equal(action.Full.Mask.Width, action.Main.Mask.Width, 3);
				Assert.Equal(0f, action.Full.Alpha);
			}
		}

		[Fact]
		public void CSScrollableList_ScrollsThroughItems()
		{
			// The view is 100 high and every item is drawn 40 high, which sets the scroll limits
			// checked below.
			var list = new CSScrollableList(typeof(Sprite), new VerticalLayout(), new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0, 0, 100, 100));
			list.ItemData += (sender, e) =>
			{
				var item = (Sprite)e.DisplayItem;
				item.Graphics.DrawRect(0, 0, 100, 40);
				item.Name = "item" + e.ItemIndex;
			};
			int changes = 0;
			list.ValueChange += (sender, e) => changes++;

			list.ItemCount = 10;
			Assert.Equal(10, list.GetDisplayedItems().Length);
			Assert.Equal(0, list.Value);
			Assert.Equal(0f, list.PositionRatio);

			// One Next scrolls by one item height, so Position goes to -40.
			list.Next();
			Assert.Equal(1, list.Value);
			Assert.Equal(-40f, list.Position);

			// The furthest scroll is 10 × 40 - 100 = 300, so Position stops at -300 and the first
			// visible index is 300 / 40 = 7.5, shown as Value 7.
			list.DisplayList(9);
			// The last item cannot scroll past the end: 10 items of 40 in a view of 100.
			Assert.Equal(-300f, list.Position);
			Assert.Equal(1f, list.PositionRatio);
			Assert.Equal(7, list.Value);

			list.Previous();
			Assert.Equal(6, list.Value);
			// Next, DisplayList and Previous each changed the value, so at least three changes
			// were reported.
			Assert.True(changes >= 3);
		}
	}
}
