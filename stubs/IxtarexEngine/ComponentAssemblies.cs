// Stand-in for the engine's Ixtarex.Engine.ComponentAssemblies: the game's assemblies, i.e. the engine's and every assembly
// beside it or loaded that references it, where components and systems are looked up.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Ixtarex.Engine
{
	public class ComponentAssemblies : ISystem
	{
		public class AssemblyInfo
		{
			public Assembly Assembly { get; set; }
			public string DllName { get; set; }
		}

		static List<Assembly> assemblies;

		static readonly string engineName = typeof(ComponentAssemblies).Assembly.GetName().Name;

		static bool IsGameAssembly(Assembly a)
			=> a == typeof(ComponentAssemblies).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == engineName);

		/// <summary>The engine's assembly, then each loaded or neighbouring assembly that references it.</summary>
		public static IEnumerable<Assembly> GameAssemblies
		{
			get
			{
				if (assemblies == null)
				{
					var found = new List<Assembly> { typeof(ComponentAssemblies).Assembly };
					var dir = AppContext.BaseDirectory;
					if (Directory.Exists(dir))
					{
						foreach (var file in Directory.GetFiles(dir, "*.dll"))
						{
							try
							{
								var name = AssemblyName.GetAssemblyName(file);
								if (found.Any(a => a.GetName().Name == name.Name)) continue;
								var asm = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name.Name) ?? Assembly.Load(name);
								if (IsGameAssembly(asm)) found.Add(asm);
							}
							catch (BadImageFormatException) { }
							catch (FileLoadException) { }
							catch (FileNotFoundException) { }
						}
					}
					foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
						if (!asm.IsDynamic && !found.Contains(asm) && IsGameAssembly(asm))
							found.Add(asm);
					assemblies = found;
				}
				return assemblies;
			}
		}

		public static IEnumerable<Assembly> Assemblies => GameAssemblies;

		public static IEnumerable<AssemblyInfo> GameAssembliesInfo
			=> GameAssemblies.Select(a => new AssemblyInfo { Assembly = a, DllName = Path.GetFileName(a.Location) });

		public static IEnumerable<Type> ComponentTypes
			=> GameAssemblies.SelectMany(SafeTypes).Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);

		static IEnumerable<Type> SafeTypes(Assembly a)
		{
			try { return a.GetTypes(); }
			catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
		}

		/// <summary>A type of a game assembly other than the engine's.</summary>
		public static bool IsGameSpecific(Type type) => type.Assembly != typeof(ComponentAssemblies).Assembly && GameAssemblies.Contains(type.Assembly);

		/// <summary>The type of that name (full or short) among the game assemblies.</summary>
		public static Type FindType(string name)
			=> GameAssemblies.SelectMany(SafeTypes).FirstOrDefault(t => t.FullName == name) ?? GameAssemblies.SelectMany(SafeTypes).FirstOrDefault(t => t.Name == name);

		public static object CreateInstance(string typeName)
		{
			var type = FindType(typeName);
			return type == null ? null : Activator.CreateInstance(type, true);
		}

		/// <summary>Told of the next component made, once, before it is added to its object (a template sets its values).</summary>
		[ThreadStatic] internal static Action<Component> Made;

		/// <summary>
		/// Makes a component owned by the game object (its constructor reads the owner). Headless, a type marked
		/// KeepInHeadlessMode(false) is not made: null.
		/// </summary>
		internal static Component CreateInstance(GameObject owner, Type type, bool headless, object[] args)
		{
			var made = Made;
			Made = null;
			if (headless && (type.GetCustomAttributes(typeof(KeepInHeadlessModeAttribute), true).FirstOrDefault() as KeepInHeadlessModeAttribute)?.Keep == false)
				return null;
			Component.ConstructorOwnerStack.Value.Push(owner);
			try
			{
				var component = (Component)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
				made?.Invoke(component);
				return component;
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			finally
			{
				Component.ConstructorOwnerStack.Value.Pop();
			}
		}

		void ISystem.OnCreate() { }
		void ISystem.OnUpdate(double dt) { }
		void ISystem.OnDestroy() { }
	}
}
