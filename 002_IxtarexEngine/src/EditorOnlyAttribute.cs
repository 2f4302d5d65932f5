/*
 * Data-free marker; SnapComponent carries it next to its Component attribute.
 */
using System;

namespace Ixtarex.Engine
{
	public class EditorOnlyAttribute : Attribute
	{
		public EditorOnlyAttribute()
		{
		}
	}
}
