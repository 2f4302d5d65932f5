/*
 * Base for HUD-style views, plus shared layer helpers. A view registers with the layer manager
 * whenever its Layer changes, and it runs OnInit once on its first AddedToStage event. IUIViewExt
 * finds the layer manager as the global SWF component's root. It can also walk a view's public
 * fields by reflection to collect nested display objects of a given type.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UserInterface
{
	public abstract class HudView : ContainerControl, IUIView
	{
		public UILayer Layer
		{
			get { return mLayer; }
			set
			{
				// Only a changed value calls AddToLayer, so a view left on the default Hud layer
				// is never registered here.
				if (mLayer != value)
				{
					mLayer = value;
					this.AddToLayer(mLayer);
				}
			}
		}
		
		public LayerManager LayerMgr
		{
			get => this.GetLayerManager();
		}

		private UILayer mLayer = UILayer.Hud;

		public HudView() : base()
		{
			AddedToStage += Init;
		}

		private void Init(object sender, EventArgs e)
		{
			// Unsubscribing first makes OnInit run only once, even if the view is added to the
			// stage again.
			AddedToStage -= Init;
			OnInit();
		}

		protected virtual void OnInit()
		{

		}

		protected T GetChildByName<T>(string str) where T : DisplayObject
		{
			return GetChildByName(str) as T;
		}
	}

	public static class IUIViewExt
	{
		public static LayerManager GetLayerManager(this IUIView view)
		{
			// Gives null when there is no application instance or when the component root is not a
			// LayerManager.
			LayerManager layerMgr = GameApplication.Instance?.World.GetGlobalComponent<LegoSWFComponentBase>().Root as LayerManager;
			return layerMgr;
		}

		public static void AddToLayer(this IUIView view, UILayer layer)
		{
			DisplayObject displayObject = view as DisplayObject;
			LayerManager layerMgr = view.GetLayerManager();
			// Silently does nothing for views that are not display objects, or when no layer
			// manager exists.
			if (displayObject != null && layerMgr != null)
			{
				layerMgr.AddToLayer(layer, displayObject, -1);
			}
		}

		public static IEnumerable<T> GetFieldsOfType<T>(this IUIView view) where T : DisplayObject
		{
			if (view is DisplayObject asDO)
			{
				foreach (T field in GetFieldsOfTypeInner<T>(asDO))
				{
					yield return field;
				}
			}
		}
		private static IEnumerable<T> GetFieldsOfTypeInner<T>(DisplayObject obj) where T : DisplayObject
		{
			// Reads only public instance fields declared on the object's runtime type, skipping
			// inherited, private and null ones. The walk is depth-first: a matching field is
			// yielded before anything found inside it.
			var fieldValues = obj.GetType()
				.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
				.Select(f => f.GetValue(obj) as DisplayObject)
				.Where(f => f != null);

			foreach (DisplayObject fieldValue in fieldValues)
			{
				if (typeof(T).IsInstanceOfType(fieldValue))
				{
					yield return (T)fieldValue;
				}
				foreach (T childField in GetFieldsOfTypeInner<T>(fieldValue))
				{
					yield return childField;
				}
			}
		}
	}
}
