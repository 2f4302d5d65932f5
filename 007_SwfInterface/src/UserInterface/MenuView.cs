/*
 * Menu counterpart of HudView, with the same once-only OnInit on first AddedToStage and the same
 * registration on layer change, defaulting to the Menu layer.
 */
using Common;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System;

namespace UserInterface
{ 
	public abstract class MenuView : Menu, IUIView
	{
		public UILayer Layer
		{
			get { return mLayer; }
			set
			{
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

		private UILayer mLayer = UILayer.Menu;

		public MenuView() : base()
		{
			AddedToStage += Init;
			Push += OnPush;
		}

		private void OnPush(object sender, MenuEventArgs e)
		{
			// Only MenuPushParams or a subclass such as PopupPushParams sets
			// IsKeepingBelowVisible; any other or null param leaves it as it was.
			if (e.Param is MenuPushParams pushParam)
			{
				IsKeepingBelowVisible = pushParam.KeepViewsBelowVisible;
			}
		}

		private void Init(object sender, EventArgs e)
		{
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
}
