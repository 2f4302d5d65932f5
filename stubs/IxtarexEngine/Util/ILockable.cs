// Stand-in for the engine's Ixtarex.Util.ILockable: an object an editor can lock against edits.
using System;

namespace Ixtarex.Util
{
	public interface ILockable
	{
		bool Locked { get; }
		event EventHandler LockedChanged;
	}
}
