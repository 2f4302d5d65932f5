/*
 * Keeps a world-global table mapping IconId enum values to image paths, and answers path lookups
 * through the active world's instance, giving null when any link is missing. Assigning the list
 * normalizes it: nulls dropped, duplicates merged, one entry ensured for every enum value, and the
 * result sorted by ID.
 */
using Ixtarex.Engine;
using System.Runtime.CompilerServices;
using Game.Localization;
using System.Collections.Generic;
using Ixtarex.Util;
using Common;
using System.ComponentModel;
using System.Linq;
using System;

namespace Game
{
	[Component("World/Scene/IconDatabase", false)]
	public class IconDatabase : GameComponent
	{
		private List<IconIdPath> mItems;

		/// <summary>
		///     Singleton instance containing most active World.
		/// </summary>
		public static IconDatabase Instance => GameApplication.Instance.World?.GetGlobalComponent<IconDatabase>();

		/// <summary>
		///     Gets icon path.
		/// </summary>
		/// <param name="icon">Icon ID.</param>
		/// <returns>Icon path.</returns>
		public static string GetPathForIcon(IconId icon) => Instance?.mItems?.Where(i => i.IconId == icon)?.FirstOrDefault()?.Path;

		[Ixtarex.Util.Editor(editor: CustomEditor.ComponentList, catName: "Database")]
		[DataBridgeTransient, FileName("Images", " *.png;*.tga")]
		public List<IconIdPath> Items
		{
			get
			{
				return mItems;
			}
			set
			{
				if (value != null)
				{
					// Sorting puts equal IDs next to each other, so duplicates can be found by
					// comparing neighbours.
					List<IconIdPath> sortedValue = value.Where(p => p != null).OrderBy(p => p.IconId).ToList();

					// Check array sanity
					int i = 1;
					while (i < sortedValue.Count)
					{
						IconIdPath prevPath = sortedValue[i - 1];
						IconIdPath currPath = sortedValue[i];
						if (prevPath.IconId == currPath.IconId)
						{
							// After a removal the loop continues without advancing, so the same
							// index then compares the survivor with the next element. Example: (A,
							// empty), (A, x.png), (B, y.png) collapses to (A, x.png), (B, y.png).
							if (string.IsNullOrEmpty(prevPath.Path) || prevPath.Path == currPath.Path)
							{
								// remove the useless entry
								sortedValue.Remove(prevPath);
								continue;
							}
							else if (string.IsNullOrEmpty(currPath.Path))
							{
								// remove the useless entry
								sortedValue.Remove(currPath);
								continue;
							}
							else
							{
								// Two different non-empty paths for one ID are both kept; only the
								// error is logged.
								LogUtils.Error(string.Format("Invalid {0} array - tho enums have different paths! This should never happen! Omitting error handling - should be resolved by hand", Items));
							}
						}
						++i;
					}

					// Add missing IconIdPths
					foreach (IconId iconId in Enum.GetValues(typeof(IconId)))
					{
						// Missing IDs get an entry with an empty path, and the list is sorted
						// again because these are appended at the end.
						if (sortedValue.Where(p => p.IconId == iconId).FirstOrDefault() == null)
						{
							sortedValue.Add(new IconIdPath(iconId));
						}
					}

					mItems = sortedValue.OrderBy(p => p.IconId).ToList();
				}
				else
				{
					mItems = null;
				}
			}
		}

		public class IconIdPath
		{
			[Browsable(true)]
			[DataBridgeTransient]
			public IconId IconId { get; private set; }

			[FileName("Images", " *.png;*.tga")]
			[DataBridgeTransient]
			public string Path { get; set; } = string.Empty;

			public IconIdPath()
			{

			}

			public IconIdPath(IconId iconId, string path = "")
			{
				IconId = iconId;
				Path = path;
			}
		}
	}
}
