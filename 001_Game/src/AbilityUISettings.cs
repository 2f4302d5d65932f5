/*
 * Wraps one MinifigAbilityItem to expose its display data: name, icon, image path, type and
 * per-rank texts. Init must be called before any property is used, since each one reads Item.
 */
namespace Game
{

    public class AbilityUISettings
    {
        public const string MinifigAbilitiesPath = "Menus/images/abilities/";

        public MinifigAbilityItem Item { get; private set; }

        public void Init(MinifigAbilityItem item)
        {
            this.Item = item;
        }

        public string Title
        {
            get { return Item.NameLoc; }
        }

        public string IconName
        {
            get { return Item.StoreImage; }
        }

        public string FullImagePath
        {
            get
            {
                // Builds the ready-state icon path, so icon "abc" gives
                // Menus/images/abilities/abc_ready.png.
                return MinifigAbilitiesPath + IconName + "_ready.png";
            }
        }

        public AbilityType Type
        {
            get { return Item.Type; }
        }

        public string GetDescriptionLoc(int rank = 0)
        {
            if (Item.Ranks.Count == 0)
                return "";

            // rank is a 0-based row index clamped into range. With three rows, 5 reads row 2 and
            // -1 reads row 0, and no rows at all gives an empty string.
            rank = (int)MathUtils.Clamp(rank, 0, Item.Ranks.Count - 1);
            return Item.Ranks[rank].DescriptionLoc;
        }

        public string GetPreviousLoc(int rank = 1)
        {
            if (Item.Ranks.Count == 0)
                return "";

            // Same clamping as GetDescriptionLoc, but it defaults to row 1.
            rank = (int)MathUtils.Clamp(rank, 0, Item.Ranks.Count - 1);
            return Item.Ranks[rank].PreviousLoc;
        }
    }
}
