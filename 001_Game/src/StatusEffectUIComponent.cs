/*
 * Holds a status effect's display settings: a .png icon file, plus NameLoc and DescriptionLoc
 * strings.
 */
using Common;
using Ixtarex.Util;

namespace Game
{
	public class StatusEffectUIComponent : GameComponent
	{
		[FileName("IconPath", "*.png")]
		public string IconName { get; set; }
		public string NameLoc { get; set; }
		public string DescriptionLoc { get; set; }
	}
}
