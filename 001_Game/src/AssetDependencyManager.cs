/*
 * Loads a JSON dependency table once, in the private constructor reached through the lazily
 * created Default instance, and expands an asset into the names of the leaf assets it depends on.
 * Each entry is stored at the array slot named by its own index, and dependency lists point at
 * other entries by that slot. Queries return empty lists unless loading finished.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Game
{
	class AssetDependencies
	{
		public string Name { get; set; }
		public int Index { get; set; } = -1;
		public List<int> Dependencies { get; set; } = new List<int>();
	}

	public class AssetDependencyManager
	{
		private AssetDependencies[] dependencies;
		private int dependenciesCount;

		private static AssetDependencyManager defaultInstance;

		public static AssetDependencyManager Default
		{
			get
			{
				if (defaultInstance == null)
					defaultInstance = new AssetDependencyManager();
				return defaultInstance;
			}
		}

		private readonly string path = "Config/dependencies.json";

		private bool initialized = false;

		private AssetDependencyManager()
		{
			dependenciesCount = 0;
			// A missing or unreadable file leaves initialized false, so every query returns an
			// empty list.
			if (!GlfStream.Exists(path)) return;
			AssetStream s = AssetStream.OpenRead(path, false);
			if (!s.IsOpen || !s.CanRead) return;
			JsonReader reader = new JsonTextReader(new StreamReader(s));
			JObject obj = JObject.Load(reader);
			foreach (var prop in obj.Properties())
			{
				if (prop.Name == "entries")
				{
					List<AssetDependencies> prelist = new List<AssetDependencies>();
					foreach (var value in prop.Values())
					{
						if (value is JObject)
						{
							AssetDependencies ad = ReadObject(value as JObject);
							prelist.Add(ad);
						}
					}
					dependenciesCount = prelist.Count;
					// The array is sized by the count of object entries only, so each entry's
					// index has to fall below that count.
					dependencies = new AssetDependencies[dependenciesCount];
					foreach (var d in prelist)
					{
						// An index at or beyond the entry count stops loading here with
						// initialized still false.
						if (d.Index < dependenciesCount)
						{
							dependencies[d.Index] = d;
						}
						else
						{
							return;
						}
					}
				}
			}
			initialized = true;
		}

		private AssetDependencies ReadObject(JObject obj)
		{
			AssetDependencies ad = new AssetDependencies();
			foreach (var prop in obj.Properties())
			{
				if (prop.Name == "index")
				{
					ad.Index = prop.Value.Value<int>();
				}
				else if (prop.Name == "name")
				{
					ad.Name = prop.Value.Value<string>();
				}
				else if (prop.Name == "dependencies")
				{
					ad.Dependencies = new List<int>(prop.Value.Values<int>());
				}
			}
			return ad;
		}

		public List<string> GetDependencies(string name)
		{
			if (!initialized) return new List<string>();
			for (int i = 0; i < dependenciesCount; ++i)
			{
				if (dependencies[i].Name == name)
				{
					return GetDependencies(i);
				}
			}
			return new List<string>();
		}

		/// <summary>
		/// Recursive: an entry without dependencies yields its own name, otherwise only the leaves
		/// reached through its list, with repeats kept. Example: 0 lists [1, 2], 1 (named B) lists
		/// none, 2 lists [1]; index 0 yields [B, B].
		/// </summary>
		public List<string> GetDependencies(int index)
		{
			if (!initialized || index >= dependenciesCount) return new List<string>();
			List<string> deps = new List<string>();
			if (dependencies[index].Dependencies.Count > 0)
			{
				foreach (var i in dependencies[index].Dependencies)
				{
					deps.AddRange(GetDependencies(i));
				}
			}
			else
			{
				deps.Add(dependencies[index].Name);
			}
			return deps;
		}
	}
}
