/*
 * Attaches, removes and reconciles temporary props on named attach points when animation events
 * reach this component. Each event argument is a '|'-separated string holding the attach point
 * name, the object name and, for adding, a URL-encoded template that is loaded as a child of the
 * attach point. Props are tracked twice: in a flat list of animation-created props and in a
 * dictionary from attach point name to props. After a change, actor components on all children
 * refresh their bindings, and animator bindings are refreshed when the runtime binder asks for
 * child binding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	[Component("Minifig/Animation/AnimationPropsManagerComponent")]
	public class AnimationPropsManagerComponent : AnimationEventListenerComponent
	{
		[AnimationEventHandler]
		private void AddTempProps(List<string> args)
		{
			if (args != null)
			{
				foreach (var arg in args)
				{
					// Example: "Hand|Sword|A%20B" gives attach point "Hand", object "Sword" and
					// template "A B"; any other field count is logged as unparsable.
					var pargs = arg.Split('|');
					if (pargs.Length == 3)
					{
						var attachPointOrigName = pargs[0];
						var attachPointName = attachPointOrigName;
						var objOrigName = pargs[1];
						var objectName = objOrigName;
						// Decoding happens after the split, so a '|' encoded inside the template
						// does not break the three-field format.
						var template = WebUtility.UrlDecode(pargs[2]);
						// An object already present under that name counts as success: the else
						// branch refreshes bindings without attaching a second copy.
						if (!IsPropAttached(attachPointName, objectName) && !AttachProp(attachPointName, objectName, template))
						{
							CError("Cannot add prop '" + objOrigName + "'");
						}
						else
						{
							UpdateBindings();
						}
					}
					else
					{
						CError("Cannot parse animation event argument '" + arg + "'");
					}
				}
			}
		}

		[AnimationEventHandler]
		private void RemoveTempProps(List<string> args)
		{
			if (args != null)
			{
				foreach (var arg in args)
				{
					var strArray = arg.Split('|');
					if (strArray.Length == 2)
					{
						var attachPointName = strArray[0];
						var objectName = strArray[1];
						// Only animation-created props are candidates; a prop with no parent
						// matches on name alone.
						var gameObject = mPropsAttachedByAnimation.Find((p) => p.Name == objectName && (p.Parent == null || p.Parent.Name == attachPointName));
						if (gameObject != null)
						{
							RemoveProp(gameObject);
							UpdateBindings();
						}
						else
						{
							CWarn("Cannot remove prop '" + objectName + "'");
						}
					}
					else
					{
						CError("Cannot parse animation event argument '" + arg + "'");
					}
				}
			}
		}

		[AnimationEventHandler]
		private void RequireTempProps(List<string> args)
		{
			// Makes the animation props match the argument list exactly: unlisted props are
			// destroyed and missing ones are attached, while a null list clears them all.
			bool updateBindings = false;
			if (args != null)
			{
				// Arguments without exactly three fields are dropped silently here, unlike
				// AddTempProps, which logs them.
				var params_ = args
					.Select(arg => new
					{
						arg,
						pargs = arg.Split('|')
					})
					.Where(a => a.pargs.Length == 3)
					.Select(a => new {
						AttachPoint = a.pargs[0],
						ObjectName = a.pargs[1],
						Template = WebUtility.UrlDecode(a.pargs[2])
					})
					.ToArray();
				var nprops = new List<GameObject>();
				var propsToDestroy = new List<GameObject>();
				foreach (var prop in mPropsAttachedByAnimation)
				{
					// Despite its name, found is true when no argument matches the prop (or the
					// prop has no parent), and that sends the prop to the destroy list.
					var found = prop.Parent == null ||
						params_.FirstOrDefault(a => a.ObjectName == prop.Name && prop.Parent.Name == a.AttachPoint) == null;
					if (!found)
					{
						nprops.Add(prop);
					}
					else
					{
						propsToDestroy.Add(prop);
						updateBindings = true;
					}
				}
				// Destruction waits until after the loop because RemoveProp removes from
				// mPropsAttachedByAnimation, the list being enumerated above.
				propsToDestroy.ForEach((p) => {
					RemoveProp(p);
				});
				mPropsAttachedByAnimation = nprops;
				foreach (var parg in params_)
				{
					// Props kept from the previous set are not attached again; the others are
					// attached only if the name is not already taken under the attach point.
					var found = nprops.Find(prop => prop.Name == parg.ObjectName && prop.Parent.Name == parg.AttachPoint) != null;
					if (!found)
					{
						if (!IsPropAttached(parg.AttachPoint, parg.ObjectName))
						{
							if (AttachProp(parg.AttachPoint, parg.ObjectName, parg.Template))
							{
								updateBindings = true;
							}
							else
							{
								CError("Cannot add prop '" + parg.ObjectName + "'");
							}
						}
					}
				}
			}
			else
			{
				// Bindings are refreshed only when there were props to remove.
				updateBindings = mPropsAttachedByAnimation.Count > 0;
				DetachAllTempProps();
			}
			if (updateBindings)
			{
				UpdateBindings();
			}
		}

		/// <summary>
		/// Keeps both indexes in step before destroying; a prop without a parent is removed from
		/// every attach point list.
		/// </summary>
		private void RemoveProp(GameObject prop)
		{
			mPropsAttachedByAnimation.Remove(prop);
			if (prop.Parent != null)
			{
				mPropsAttached[prop.Parent.Name].Remove(prop);
			}
			else
			{
				foreach (var list in mPropsAttached.Values)
				{
					list.Remove(prop);
				}
			}
			prop.Destroy();
		}

		public void DetachAllTempProps()
		{
			mPropsAttachedByAnimation.ForEach(p => p.Destroy());
			mPropsAttachedByAnimation.Clear();
		}

		public void DisableAllTempProps()
		{
			mPropsAttachedByAnimation.ForEach(p => p.Enabled = false);
		}

		public void EnableAllTempProps()
		{
			mPropsAttachedByAnimation.ForEach(p => p.Enabled = true);
		}

		/// <summary>
		/// Fails when the attach point is not exactly one object or the name is already taken; the
		/// stream is loaded under a GUID-based name and only then renamed to objectName.
		/// </summary>
		private bool AttachProp(string attachPoint, string objectName, string template)
		{
			var attachPointGameObject = FindUniqueGameObjectByName(attachPoint);
			if (attachPointGameObject != null && !attachPointGameObject.IsNameTaken(objectName, null))
			{
				var testParenting = MakeMemoryStreamFromString(template);
				var uniqueGameObjectName = (nameof(AnimationPropsManagerComponent) + "-" + Guid.NewGuid().ToString());
				var newGo = attachPointGameObject.AddGameObjectFromStream(testParenting, uniqueGameObjectName);
				if (newGo != null)
				{
					newGo.Name = objectName;
					mPropsAttachedByAnimation.Add(newGo);
					List<Ixtarex.Engine.GameObject> ggo;
					if (mPropsAttached.TryGetValue(attachPoint, out ggo))
					{
						mPropsAttached[attachPoint].Add(newGo);
					}
					else
					{
						ggo = new List<GameObject>();
						ggo.Add(newGo);
						mPropsAttached.Add(attachPoint, ggo);
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Iterates over a copy so that entries can be removed from the live list; matching is by
		/// substring, so "Sword" also drops "Sword2".
		/// </summary>
		private void ReconcileExistingProps(string attachPoint, string objectName)
		{
			if (mPropsAttached.ContainsKey(attachPoint))
			{
				var tmp = new List<GameObject>(mPropsAttached[attachPoint]);
				foreach (var go in tmp)
				{
					if (go.Name.Contains(objectName))
					{
						mPropsAttached[attachPoint].Remove(go);
					}
				}
			}
		}

		private bool IsPropAttached(string attachPoint, string objectName)
		{
			var attachPointGameObject = FindUniqueGameObjectByName(attachPoint);
			return attachPointGameObject != null && attachPointGameObject.IsNameTaken(objectName, null);
		}

		/// <summary>
		/// Searches the whole subtree; zero matches, like several, log the error and return null,
		/// and that makes every caller fail.
		/// </summary>
		private GameObject FindUniqueGameObjectByName(string name)
		{
			var newChildGameObjects = GameObject.GetChildrenByName(name, recursive:true).ToArray();
			if (newChildGameObjects.Length != 1)
			{
				CError("Multiple game objects have the same name '" + name + "'!");
				return null;
			}
			return newChildGameObjects[0];
		}

		private MemoryStream MakeMemoryStreamFromString(string s)
		{
			// A null template yields an empty stream.
			return new MemoryStream(Encoding.UTF8.GetBytes(s ?? ""));
		}

		/// <summary>
		/// Keyed by the attach point name passed to AttachProp; RemoveProp finds the list again
		/// through the prop's parent name.
		/// </summary>
		private Dictionary<string, List<Ixtarex.Engine.GameObject>> mPropsAttached = new Dictionary<string, List<GameObject>>();
		/// <summary>
		/// Returns the first non-null prop whose path does not contain "unrooted", or null when the
		/// attach point is unknown or has no such prop.
		/// </summary>
		public GameObject GetProp(string parent)
		{
			if (mPropsAttached.ContainsKey(parent))
			{
				var gos = mPropsAttached[parent];
				foreach (var gg in gos)
				{
					if (gg != null && gg.Path.Contains("unrooted") == false)
						return gg;
				}
			}
			return null;
		}

		public List<GameObject> GetProps(string parent)
		{
			if (mPropsAttached.ContainsKey(parent))
			{
				// Returns the live list, so changes made by the caller alter this component's
				// index.
				return mPropsAttached[parent];

			}
			return null;
		}

		private void UpdateAnimationBindings()
		{
			var readerComponents = GameObject.GetComponent<Ixtarex.Engine.RuntimeAnimationBinderComponent>();
			// A missing binder component counts as false, so animator bindings are left alone.
			if (readerComponents?.BindAnimationToChildBDAEs ?? false)
			{
				Ixtarex.Engine.BaseAnimatorComponent.UpdateAnimatorBindings(GameObject);
			}
		}

		private void UpdateActorBindings()
		{
			GameObject.AllChildren
				.Select(g => g.GetComponent<Ixtarex.Engine.ActorComponent>())
				.Where(c => c != null)
				.ForEach(a => a.UpdateBindings());
		}

		private void UpdateBindings()
		{
			UpdateActorBindings();
			UpdateAnimationBindings();
		}


		/// <summary>
		/// Only props created by AttachProp, in the order they were created; DetachAllTempProps and
		/// the Enable/Disable methods act on this list alone.
		/// </summary>
		private List<GameObject> mPropsAttachedByAnimation = new List<GameObject>();
		public AnimationPropsManagerComponent()
		{
			AnimationReceiver = "PropsManager";
		}

	}
}
