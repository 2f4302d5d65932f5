/*
 * Names freemium bar looks; None is last at 2, so the default is Lobby.
 */
namespace Game.Components.UI
{
    public enum FreemiumBarVisualState
    {
        Lobby,
        Standard,
        None
    }
}
