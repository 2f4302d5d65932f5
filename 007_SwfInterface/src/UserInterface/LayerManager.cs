/*
 * Roots the user interface. Once this movie clip is on the stage, it creates one child sprite per
 * UILayer value and scales itself uniformly so the 1334x750 master area fits the viewport.
 * AddToLayer marshals to the executing thread, registers objects with the swf manager and places
 * them; RemoveFromLayer releases them. OnInitialized fires only after the layers exist. Leaving
 * the stage unhooks the handlers, kills all tweens and destroys the VFX manager.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using static Ixtarex.Engine.MainLoop;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.VFX;

namespace UserInterface
{
	public class LayerManager : MovieClip, IDefaultAttachmentLayer
	{
		public event EventHandler OnInitialized;

		public static readonly Rectangle MasterBounds = new Rectangle (0, 0, 1334, 750);

		public Rectangle ScaledBounds
		{
			get
			{
				Rectangle actualBounds = Stage.GlobalViewport.IsValid ? Stage.GlobalViewport : MasterBounds;
				// This is the viewport expressed in local units. For example, a 2668x1500 viewport
				// at scale 2 gives 1334x750. The master bounds stand in until the viewport is
				// valid.
				return new Rectangle (0, 0, actualBounds.Width / ScaleX, actualBounds.Height / ScaleY);
			}
		}

		public UIGameSwfManager GameSwfManager { get; } = new UIGameSwfManager ();

		public LayerManager ()
		{
			AddedToStage += OnAddedToStage;
			RemovedFromStage += OnRemovedFromStage;

			MouseEnabled = false;
		}

		public Orientation Orientation { get; protected set; } = Orientation.Portrait;

		protected Dictionary<UILayer, Sprite> Layers { get; } = new Dictionary<UILayer, Sprite>();

		private VFXManager VFXManager { get; set; }

		/// <summary>
		/// Objects with no explicit layer go onto the Background layer.
		/// </summary>
		DisplayObjectContainer IDefaultAttachmentLayer.DefaultAttachmentLayer => Layers[UILayer.Background];

		public void AddToLayer (UILayer layer, DisplayObject obj, int index = -1)
		{
			if (!GameApplication.Instance.Context.IsOnExecutingThread)
			{
				// Calls from other threads re-invoke this method through the context and return.
				GameApplication.Instance.Context.Send (x => { AddToLayer (layer, obj, index); }, null);
				return;
			}

			GameSwfManager.ManageSwfObject (obj, null);

			// A negative index puts the object on top; otherwise it is inserted at that position.
			if (index < 0)
				Layers[layer].AddChild (obj);
			else Layers[layer].AddChildAt (obj, index);
		}

		public void RemoveFromLayer (UILayer layer, DisplayObject obj)
		{
			GameSwfManager.ReleaseSwfObject (obj);
			Layers[layer].RemoveChild (obj);
		}

		public Sprite GetLayer (UILayer layer)
		{
			// Unlike the indexers in the other methods, this returns null instead of throwing when
			// the layers are not generated yet.
			Layers.TryGetValue (layer, out Sprite spr);
			return spr;
		}

		public int GetNumItemsOnLayer (UILayer layer)
		{
			return Layers[layer].NumChildren;
		}

		private void OnAddedToStage (object sender, EventArgs e)
		{
			// Unsubscribing first makes Init run only once, even if the clip is re-added.
			AddedToStage -= OnAddedToStage;

			Init ();
		}

		private void Init ()
		{
			VFXManager = new VFXManager (Stage.World);

			GenerateLayers ();
			RefreshLayout ();

			Stage.StageResized += OnStageResized;
			OnInitialized?.Invoke (this, null);
		}

		private void InitializeFonts ()
		{
			Stage.Component.FontScale = SWFComponent.GlobalFontScale;
			Stage.Component.FontMaxScale = 1;
		}

		private void GenerateLayers ()
		{
			foreach (UILayer layerEnum in Enum.GetValues (typeof (UILayer)))
			{
				Sprite layer = new Sprite ();
				layer.Name = layerEnum.ToString ();
                layer.MouseEnabled = false;
				// Children are added in enum order, so later layers draw above earlier ones.
				AddChild (layer);
				Layers.Add (layerEnum, layer);
			}
		}

		private void OnStageResized (object sender, EventArgs e)
		{
			RefreshLayout ();
		}

		private void RefreshLayout ()
		{

			float sx = Stage.GlobalViewport.Width / MasterBounds.Width;
			float sy = Stage.GlobalViewport.Height / MasterBounds.Height;
			// Taking the smaller ratio keeps the aspect ratio. For example, a 2000x750 viewport
			// gives sx of about 1.5 and sy of 1, so the scale is 1 with spare width on the sides.
			float scale = GameMath.Min (sx, sy);

			ScaleX = ScaleY = scale;
		}

		private void OnRemovedFromStage (object sender, EventArgs e)
		{
			// The subclass hook runs before handlers and effects are torn down.
			OnDestroy ();
			AddedToStage -= OnAddedToStage;
			RemovedFromStage -= OnRemovedFromStage;
			Stage.StageResized -= OnStageResized;

			TweenMax.KillAll ();
			VFXManager.Destroy ();
		}

		protected virtual void OnDestroy ()
		{
		}
	}
}
