/*
 * Extends ListView so that the item select and touch-end handlers are attached only while the list
 * is on the stage. Init hooks the stage events. The added handler subscribes both item events and
 * the removed handler unsubscribes them. ClearAllItems empties the base holder directly.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Events;

namespace UserInterface
{
	public class CSList : ListView
	{		
		public string SfxItemSelect { get; set; }
		public string SfxItemTouchEnd { get; set; }
		
		public CSList() : this(typeof(Sprite)) {}
		public CSList(Type itemType) : base(itemType) { }

		protected override void Init()
		{
			base.Init ();

			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemovedFromStageHandler;
		}

		void AddedToStageHandler(object sender, EventArgs e)
		{
			ItemSelect += ItemSelectHandler;
			ItemTouchEnd += ItemTouchEndHandler;
		}

		void RemovedFromStageHandler(object sender, EventArgs e)
		{
			ItemSelect -= ItemSelectHandler;
			ItemTouchEnd -= ItemTouchEndHandler;
		}

		void ItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			
		}

		void ItemTouchEndHandler(object sender, ListViewItemEventArgs e)
		{
			
		}

		public void ClearAllItems()
		{
			this.holder.RemoveAllChildren();
		}
	}
}
