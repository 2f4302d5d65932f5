/*
 * Scene file paths for loading gameplay levels. HobbyLobby points at the main menu level file.
 */
namespace Common {
    public static class ScenePath {
        public const string Shelves = "Scenes/Gameplay/Shelves.level";
        public const string ActionPhase = "Scenes/Gameplay/ActionPhase.level";
        public const string HobbyLobby = "Scenes/Gameplay/MainMenu.level";
    }
}
