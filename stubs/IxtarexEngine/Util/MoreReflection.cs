// Stand-in for the engine's Ixtarex.Util.MoreReflection: reflection helpers.
using System;
using System.Linq;
using System.Reflection;

namespace Ixtarex.Util
{
	public static class MoreReflection
	{
		/// <summary>An instance of the type made with the constructor that takes the arguments.</summary>
		public static object CreateInstance(Type type, object[] arguments) => SuperActivator.CreateInstance(type, arguments);

		public static string Intern(string s) => s == null ? null : string.Intern(s);

		public static bool IsAbstract(Type type) => type.IsAbstract || type.IsInterface;

		public static bool ImplementsInterface(this Type type, Type interfaceType)
			=> type != interfaceType && interfaceType.IsAssignableFrom(type);

		/// <summary>The field or property of that name, searching base types too; null if none.</summary>
		public static FieldOrProperty GetFieldOrProperty(Type type, string name, BindingFlags flags)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				var p = t.GetProperty(name, flags | BindingFlags.DeclaredOnly);
				if (p != null) return new FieldOrProperty(p);
				var f = t.GetField(name, flags | BindingFlags.DeclaredOnly);
				if (f != null) return new FieldOrProperty(f);
			}
			return null;
		}

		public class FieldOrProperty
		{
			readonly MemberInfo member;
			public FieldOrProperty(MemberInfo member) { this.member = member; }
			public MemberInfo Member => member;
			public string Name => member.Name;
			public Type ValueType => member is PropertyInfo p ? p.PropertyType : ((FieldInfo)member).FieldType;
			public object GetValue(object target) => member is PropertyInfo p ? p.GetValue(target) : ((FieldInfo)member).GetValue(target);
			public void SetValue(object target, object value)
			{
				if (member is PropertyInfo p) p.SetValue(target, value); else ((FieldInfo)member).SetValue(target, value);
			}
		}
	}
}

namespace Ixtarex.Util
{
	/// <summary>Stand-in for the engine's Ixtarex.Util.SuperActivator: makes an object with any constructor (public or not) fitting the arguments.</summary>
	public static class SuperActivator
	{
		public static object CreateInstance(Type type, params object[] arguments)
			=> Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, arguments ?? new object[0], null);
	}
}
