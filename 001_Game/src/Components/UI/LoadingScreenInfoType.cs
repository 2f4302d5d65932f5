/*
 * Loading screen steps stored as uint, numbered from 0 in declaration order.
 */
namespace Game.Components.UI
{
    public enum LoadingScreenInfoType : uint
    {
        General,
        TorNetInit,
        Oisys,
        OisysBanCheck,
        DLC,
        DLCManagerInit,
        InitLevelInfo,
        LoadLevel,
        GSActionPhaseInit,
        PlayerProfileInit,
        OizysInit,
        OizysSocialInit,
        GaiaInit,
        TrackingManager,
        AgeGate,
        IntroVideo,
        TutorialManagerInit,
        /// <summary>
        /// Count is 17, the number of members above it, so new steps belong above it.
        /// </summary>
        Count
    }
}
