/*
 * Exposes the application's crash-log switch as a debug setting; it reads false and ignores writes
 * when no application instance exists.
 */
using Ixtarex.Engine;
namespace Game
{
    [Component("Settings/DebugSettings", false)]
    [KeepInHeadlessMode(true)]
    public class DebugSettings : AbstractSettingsComponent
    {
        public bool EnableCrashLog
        {
            get => GameApplication.Instance?.EnableCrashesLog ?? false;
            set { if (GameApplication.Instance != null) { GameApplication.Instance.EnableCrashesLog = value; } }
        }
    }
}
