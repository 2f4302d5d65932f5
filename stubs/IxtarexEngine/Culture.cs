// Stand-in for the engine's Ixtarex.Engine.Culture: a language, by its name (e.g. "en-US").
namespace Ixtarex.Engine
{
	public struct Culture
	{
		public Culture(string name) { Name = name; }
		public string Name { get; }
		public override string ToString() => Name;
	}
}
