/*
 * Tracks managed display objects, their types and optional external SWF dependencies under one
 * lock. Released objects are queued, and CleanUp disposes them, drops dependencies that no
 * remaining object uses, and frees resources for types without a live managed object. Calls to the
 * file manager are made outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using SwfInterface;

using Common;

namespace UserInterface
{
	public class UIGameSwfManager
	{
		public void LoadResourcesForType(Type t)
		{
			lock (mLockObject)
			{
				if(!mSwfTypes.Contains(t))
				{
					mSwfTypes.Add(t);
				}
			}
			
			mGameSwfFileManager.LoadResourcesForType(t);
		}

		public T CreateManagedSwfObject<T>() where T : DisplayObject
		{
			return (T)CreateManagedSwfObject(typeof(T));
		}

		public DisplayObject CreateManagedSwfObject(Type t)
		{
			mGameSwfFileManager.LoadResourcesForType(t);
			// If the type is not a DisplayObject, the result is null; the type is still recorded
			// but no object is tracked.
			DisplayObject dispObj = SuperActivator.CreateInstance(t) as DisplayObject;
			lock (mLockObject)
			{
				if(!mSwfTypes.Contains(t))
				{
					mSwfTypes.Add(t);
				}
				if (dispObj != null)
					mDisplayObjects.Add(dispObj);
				return dispObj;
			}
		}

		public void ManageSwfObject(DisplayObject dispObj, string swfFileDependency = null)
		{

			bool success = false;
			// The dependency is added before taking the lock, and its result decides whether it is
			// mapped below.
			if(swfFileDependency != null)
			{
				success = mGameSwfFileManager.AddExternalDependency(swfFileDependency);
			}
			lock (mLockObject)
			{
				if(!mDisplayObjects.Contains(dispObj))
					mDisplayObjects.Add(dispObj);
				if(swfFileDependency != null)
				{
					// Each object may map to only one dependency; a second one trips the assert
					// and then overwrites the first on success.
					LogUtils.Assert(!mDependencies.ContainsKey(dispObj),"Attempting to add a dependency to '" + dispObj.Name + "' which already has a dependency");
					if(success)
					{
						mDependencies[dispObj] = swfFileDependency;
					}
					else
					{
						LogUtils.Error("Could not add a dependency swf '" + swfFileDependency + "' for an object '" + dispObj.Name + "'");
					}
				}
			}
		}

		public void ReleaseSwfObject(DisplayObject dispObj)
		{
			lock (mLockObject)
			{
				// Untracked objects are ignored; tracked ones move from the live list to the
				// disposal queue.
				if(mDisplayObjects.Contains(dispObj))
				{
					mDisplayObjects.Remove(dispObj);
					mDisplayObjectsToDispose.Add(dispObj);
				}
			}
		}

		public void CleanUp()
		{
			List<string> dependsToRemove = new List<string>();
			List<Type> typesToCleanUp = new List<Type>();

			lock (mLockObject)
			{
				// A snapshot lets the queue be pruned after disposal.
				List<DisplayObject> dispObjectsToDispose = mDisplayObjectsToDispose.ToList();
				foreach(DisplayObject disp in dispObjectsToDispose)
				{
					if(mDependencies.ContainsKey(disp))
					{
						string dependency = mDependencies[disp];
						mDependencies.Remove(disp);
						// A dependency shared by two objects is kept until neither of them maps to
						// it.
						if(!mDependencies.ContainsValue(dependency))
						{
							dependsToRemove.Add(dependency);
						}
					}
				}

				dispObjectsToDispose.ForEach((DisplayObject d) => d.Dispose());
				mDisplayObjectsToDispose.RemoveAll((DisplayObject d) => dispObjectsToDispose.Contains(d));

				IEnumerable<Type> stillUsedTypes = mDisplayObjects.Select((DisplayObject d) => d.GetType()).Distinct();

				// Types added through LoadResourcesForType with no live object also fall out here
				// on the next CleanUp.
				typesToCleanUp = mSwfTypes.Except(stillUsedTypes).ToList();

				mSwfTypes.RemoveAll((Type t)=>typesToCleanUp.Contains(t));
			}

			foreach(string depends in dependsToRemove)
			{
				bool success = mGameSwfFileManager.RemoveExternalDependency(depends);
				LogUtils.Assert(success, "Failed to remove an external swf dependency '" + depends + "'");
			}

			typesToCleanUp.ForEach((Type t)=>mGameSwfFileManager.CleanUpResourcesForType(t));
		}

		public void FreeAllSwfs()
		{
			// Only the file manager is cleared; the tracked lists stay as they are.
			mGameSwfFileManager.CleanUpAll();
		}

		private readonly UIGameSwfFileManager mGameSwfFileManager = new UIGameSwfFileManager();

		//used to track which types need their resources cleaned up.
		private readonly List<Type> mSwfTypes = new List<Type> ();
		
		private readonly List<DisplayObject> mDisplayObjects = new List<DisplayObject>();
		private readonly List<DisplayObject> mDisplayObjectsToDispose = new List<DisplayObject>();
		private readonly Dictionary<DisplayObject, string> mDependencies = new Dictionary<DisplayObject, string>();

		private readonly object mLockObject = new object();
	}
}
