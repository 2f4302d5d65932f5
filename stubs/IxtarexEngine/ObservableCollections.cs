// Stand-in for the engine's observed child and component lists of a GameObject (Ixtarex.Engine): each change is told to the owner.
using System;
using System.Collections.ObjectModel;

namespace Ixtarex.Engine
{
	public class GameObjectListItemArgs : EventArgs
	{
		public GameObject GameObject { get; set; }
		public GameObject Parent { get; set; }
		public int Index { get; set; }
	}

	public class ComponentListItemArgs : EventArgs
	{
		public Component Component { get; set; }
		public GameObject GameObject { get; set; }
		public int Index { get; set; }
	}

	public delegate void ChildItemDelegate(GameObjectListItemArgs args);
	public delegate void ComponentItemDelegate(ComponentListItemArgs args);

	public interface IGameObjectCollectionObserver
	{
		void OnBeforeItemAdded(ObservableGameObjectCollection sender, GameObject item, int index);
		void OnItemAdded(ObservableGameObjectCollection sender, GameObject item, int index);
		void OnBeforeItemRemoved(ObservableGameObjectCollection sender, GameObject item, int index);
		void OnItemRemoved(ObservableGameObjectCollection sender, GameObject item, int index);
	}

	public interface IComponentCollectionObserver
	{
		void OnBeforeItemAdded(ObservableComponentCollection sender, Component item, int index);
		void OnItemAdded(ObservableComponentCollection sender, Component item, int index);
		void OnBeforeItemRemoved(ObservableComponentCollection sender, Component item, int index);
		void OnItemRemoved(ObservableComponentCollection sender, Component item, int index);
	}

	public class ObservableGameObjectCollection : Collection<GameObject>
	{
		readonly IGameObjectCollectionObserver observer;

		public ObservableGameObjectCollection(IGameObjectCollectionObserver observer) { this.observer = observer; }

		protected override void InsertItem(int index, GameObject item)
		{
			observer?.OnBeforeItemAdded(this, item, index);
			base.InsertItem(index, item);
			observer?.OnItemAdded(this, item, index);
		}

		protected override void RemoveItem(int index)
		{
			var item = this[index];
			observer?.OnBeforeItemRemoved(this, item, index);
			base.RemoveItem(index);
			observer?.OnItemRemoved(this, item, index);
		}

		protected override void ClearItems()
		{
			while (Count > 0) RemoveItem(Count - 1);
		}
	}

	public class IndexedGameObjectListItemArgs : EventArgs
	{
		public GameObject Item { get; set; }
		public int Index { get; set; }
	}

	public class ObservableGameObjectList : ObservableGameObjectCollection
	{
		public ObservableGameObjectList(IGameObjectCollectionObserver observer) : base(observer) { }

		public event Action<IndexedGameObjectListItemArgs> ItemAdded;

		protected override void InsertItem(int index, GameObject item)
		{
			base.InsertItem(index, item);
			ItemAdded?.Invoke(new IndexedGameObjectListItemArgs { Item = item, Index = index });
		}
	}

	public class ObservableComponentCollection : Collection<Component>
	{
		readonly IComponentCollectionObserver observer;

		public ObservableComponentCollection(IComponentCollectionObserver observer) { this.observer = observer; }

		protected override void InsertItem(int index, Component item)
		{
			observer?.OnBeforeItemAdded(this, item, index);
			base.InsertItem(index, item);
			observer?.OnItemAdded(this, item, index);
		}

		protected override void RemoveItem(int index)
		{
			var item = this[index];
			observer?.OnBeforeItemRemoved(this, item, index);
			base.RemoveItem(index);
			observer?.OnItemRemoved(this, item, index);
		}

		protected override void ClearItems()
		{
			while (Count > 0) RemoveItem(Count - 1);
		}
	}

	public class ObservableComponentList : ObservableComponentCollection
	{
		public ObservableComponentList(IComponentCollectionObserver observer) : base(observer) { }
	}
}
