/*
 * Movie clip, tied by attribute to the APMinifigSelection SWF, that exposes nine child elements as
 * typed fields and adds no behaviour.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    [SwfAsset("Flash/APMinifigSelection.swf")]
    public class MinifigListItem : SwfMovieClip
    {
        public ItemLock Lock;
        public SetListItemTextField SetNameTF;
        public MinifigListItemPowerCountTextField PowerCountTF;
        public LevelBacker LevelBG;
        public MinifigListItemLevelTextField LevelTF;
        /// <summary>
        /// The field shares its name with its type, StarBar, which C# allows.
        /// </summary>
        public StarBar StarBar;
        public AvatarHolder Avatar;
        public AvatarDivider AvatarDivider;
        public GuestPlayerTextField GuestTF;
    }
}
