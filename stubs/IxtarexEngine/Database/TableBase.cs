// Stand-in for the engine's Ixtarex.Engine.TableLoader.TableBase: the base of a typed collection
// that TableExtensions.LoadTable fills from a table's rows.
using System;

namespace Ixtarex.Engine.TableLoader
{
	public abstract class TableBase
	{
		// The project's collections pass false; nothing here reads it.
		protected TableBase(bool flag) { }

		public abstract void AddElement(object element);

		public abstract Type GetElementType(string typeName);

		public abstract int GetElementTypeColumnIndex(Database.Table table);

		public abstract void Clear();
	}
}
