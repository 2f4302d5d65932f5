/*
 * Keeps rooms built from templates under the controller's object, keyed by template name, and
 * shows only one at a time. Each room is an exterior container object with optional contents built
 * inside it; GetOrAddRoom enables the requested room, disables every other and creates the room on
 * first use. Locked names are kept apart so ResetRoom and DestroyRoom leave those rooms alone. The
 * room dictionary exists only after OnStart, so callers need the component started.
 */
namespace Game
{
	using Common;
	using Ixtarex.Engine;
	using Ixtarex.Templates;
	using Ixtarex.Util;
	using System.Collections.Generic;
	using System.Linq;

	[Component("Town Square/MultiPurposeRoomController")]
	public class MultiPurposeRoomController : Component
	{
		private Dictionary<string, MultiPurposeRoom> mRooms;

		/// <summary>
		/// Found through the running application's world; null when no application exists.
		/// </summary>
		public static MultiPurposeRoomController Instance
		{
			get
			{
				GameApplication application = GameApplication.Instance;

				if (application == null)
				{
					return null;
				}

				return application.World.GetActiveComponent<MultiPurposeRoomController>();
			}
		}

		[FileName("Template", "*.tx")]
		public string GenericRoomTemplate { get; set; }

		[FileName("Template", "*.tx")]
		public string MinifigRoomTemplate { get; set; }

		[FileName("Template", "*.tx")]
		public string TeamSelectionRoomTemplate { get; set; }

		public MultiPurposeRoomController()
		{
		}

		public override void OnStart()
		{
			base.OnStart();
			mRooms = new Dictionary<string, MultiPurposeRoom>();
		}

		public bool Exists(string template)
		{
			return mRooms.ContainsKey(template);
		}

		/// <summary>
		/// With a template, the key is the contents template and the contents object is returned;
		/// without one, the key is the exterior template and the container is returned. Both kinds
		/// of key share mRooms.
		/// </summary>
		public GameObject GetOrAddRoom(string template = null, string exteriorRoomTemplate = null)
		{
			if (exteriorRoomTemplate == null)
			{
				exteriorRoomTemplate = GenericRoomTemplate;
			}

			if (template != null)
			{
				// Runs before the lookup, so every existing room whose key differs from this
				// template ends up disabled.
				mRooms.ForEach(r => r.Value.Container.Enabled = r.Key == template);

				if (mRooms.ContainsKey(template))
				{
					return mRooms[template].Contents;
				}

				MultiPurposeRoom room = new MultiPurposeRoom();
				// The container is parented under this object and the contents under the container
				// at its local origin; the room is stored only when the container was created.
				room.Container = TemplateUtils.CreateObject(GameObject, exteriorRoomTemplate);

				if (room.Container != null)
				{
					mRooms.Add(template, room);
					room.Contents = TemplateUtils.CreateObject(room.Container, template);
					room.Contents.LocalPosition = Vector3.Zero;
					return room.Contents;
				}

				// Reached when the exterior template gave no container; the method then returns
				// null.
				LogUtils.Error("Failed to create multi purpose room for " + template);
			}
			else
			{
				mRooms.ForEach(r => r.Value.Container.Enabled = r.Key == exteriorRoomTemplate);

				if (mRooms.ContainsKey(exteriorRoomTemplate))
				{
					return mRooms[exteriorRoomTemplate].Container;
				}

				MultiPurposeRoom room = new MultiPurposeRoom();
				room.Container = TemplateUtils.CreateObject(GameObject, exteriorRoomTemplate);
				if (room.Container != null)
				{
					mRooms.Add(exteriorRoomTemplate, room);
				}
				return room.Container;
			}

			return null;
		}

		public GameObject ResetRoom(string template, string exteriorRoomTemplate = null)
		{
			if (string.IsNullOrEmpty(template))
			{
				return null;
			}

			if (!Exists(template))
			{
				return GetOrAddRoom(template, exteriorRoomTemplate);
			}

			MultiPurposeRoom room = mRooms[template];

			// A locked room keeps its current contents; otherwise the contents are destroyed and
			// rebuilt from the template inside the same container.
			if (mLockedRooms.Contains(template))
			{
				LogUtils.Info("Room [" + template + "] is locked. Disallowing ResetRoom.");
				return room.Contents;
			}

			room.Contents.Destroy();
			room.Contents = TemplateUtils.CreateObject(room.Container, template);
			return room.Contents;
		}

		public GameObject GetRoom(string template)
		{
			if (template != null && mRooms.ContainsKey(template))
			{
				return mRooms[template].Contents;
			}

			return null;
		}

		/// <summary>
		/// Creates or shows the room before locking it and records its name once; if creation fails
		/// the name is not locked.
		/// </summary>
		public GameObject Lock(string template)
		{
			GameObject room = GetOrAddRoom(template, null);

			if (room != null && !mLockedRooms.Contains(template))
			{
				mLockedRooms.Add(template);
			}

			return room;
		}

		public void Unlock(string template)
		{
			if (mLockedRooms.Contains(template))
			{
				mLockedRooms.Remove(template);
			}
		}

		public void DestroyRoom(string template)
		{
			if (template == null || !mRooms.ContainsKey(template))
			{
				return;
			}

			if (mLockedRooms.Contains(template))
			{
				LogUtils.Info("Room [" + template + "] is locked. Disallowing DestroyRoom.");
			}
			else
			{
				mRooms[template].Destroy();
				mRooms.Remove(template);
			}
		}

		public void DestroyRoom(GameObject gameObject)
		{
			if (gameObject == null)
			{
				return;
			}

			// Prefers the template's source name as the key; otherwise searches for the room whose
			// contents are this object, and a miss gives a null key that DestroyRoom ignores.
			if (gameObject.Template != null && ((TNode)gameObject.Template).SourceName != null)
			{
				DestroyRoom(((TNode)gameObject.Template).SourceName);
			}
			else
			{
				string key = mRooms.FirstOrDefault(room => room.Value.Contents == gameObject).Key;
				DestroyRoom(key);
			}
		}

		private List<string> mLockedRooms = new List<string>();
	}

	internal class MultiPurposeRoom
	{
		public GameObject Container;
		public GameObject Contents;

		/// <summary>
		/// Destroys the container object; Contents is not destroyed separately here.
		/// </summary>
		public void Destroy()
		{
			Container.Destroy();
		}
	}
}
