/*
 * Shortcut accessors on World for its global components, such as the cheat manager, database,
 * input manager, SWF component and player profile, plus screen sizes taken from the SWF stage.
 */
using System.Linq;
using Game.Cheats;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

namespace Game
{
    public static class WorldExtensions
    {
        /// <summary>
        /// Returns the first active component of type T, or null when none is active.
        /// </summary>
        public static T GetActiveComponent<T>(this World world) where T : Component => world.EnumerateActiveComponents<T>().FirstOrDefault();

        public static CheatManager GetCheatManager(this World world) => world.GetGlobalComponent<CheatManager>();

        public static GameDatabase GetGameDatabase(this World world) => world.GetGlobalComponent<GameDatabase>();

        public static InputManagerComponent GetInputManager(this World world) => world.GetGlobalComponent<InputManagerComponent>();

        public static SWFComponent GetSWFComponent(this World world) => world.GetGlobalComponent<SWFComponent>();

        public static Vector2 GetScreenSize(this World world) => world.GetSWFComponent().Stage.LocalViewportSize;

        public static PlayerProfile GetPlayerProfile(this World world) => world.GetGlobalComponent<PlayerProfile>();

        public static Vector2 GetUIScreenSize(this World world)
        {
            // The root comes from the application's world, not from the world argument, which only
            // supplies the stage size; a stage of 1920 by 1080 with a root scale of 2 gives 960 by
            // 540.
            DisplayObjectContainer root = GameApplication.Instance.World?.GetGlobalComponent<LegoSWFComponent>().Root;
            return GetScreenSize(world) / new Vector2(root.Scale.X, root.Scale.Y);
        }
    }
}
