/*
 * Names the ambiance audio states; Menu is 0, so it is an unset field's default.
 */
namespace Game.Components.Audio
{
    public enum AmbianceAudioState
    {
        Menu,
        Blacktron,
        Forest,
    }
}
