/*
 * Names restriction kinds; Item is 0, so an unset value reads as Item.
 */
namespace Game.Components.UI.Data
{
    public enum RestrictionType
    {
        Item,
        Tag,
        Rank,
        Theme
    }
}
