/*
 * Declares ConsumableID with None = 0, HealthPack = 1 and MagicPotion = 2.
 */
using Game;
using Newtonsoft.Json.Linq;
namespace Game
{
    public enum ConsumableID { None, HealthPack, MagicPotion }
}
