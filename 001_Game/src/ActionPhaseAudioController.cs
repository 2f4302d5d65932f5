/*
 * Drives the combat background music through the audio actor component on its own object. Other
 * code reaches it through Instance, a lookup of a root child named BackgroundMusic. OnStart must
 * run before EnableAudio, DisableAudio or PlaySound, because it caches the audio component and
 * builds the start and stop label pair they use.
 */
using Common;
using Game.Components.Audio;
using Ixtarex.Engine;

namespace Game
{
    [Component("Game/Audio")]
    public class ActionPhaseAudioController : Component
    {
        public static ActionPhaseAudioController Instance
        {
            get
            {
                // Each null-conditional step returns null if the application, world, root, child
                // or component is absent, so callers must check the result before use.
                return GameApplication.Instance?.World?.Root?.GetChildByName("BackgroundMusic", false)?.GetComponent<ActionPhaseAudioController>();
            }
        }

        Ixtarex.VSS.AudioActorComponent bgmAudioComponent            = null;          
        GameAudioLabel sound                               = null;

        public ActionPhaseAudioController() : base()
        {

        }

        public override void OnStart()
        {
            base.OnStart();

            bgmAudioComponent   = GetComponent<Ixtarex.VSS.AudioActorComponent>();
            LogUtils.Assert(bgmAudioComponent != null, "AudioActorComponent is NULL!");

            sound               = new GameAudioLabel();
            sound.StartLabel    = "m_bgm_combat_action_start";
            sound.EndLabel      = "m_bgm_combat_action_stop";

        }

        public void EnableAudio(string stateVariable, string stateValue)
        {
            bgmAudioComponent.Enabled = true;
            bgmAudioComponent.SetState(stateVariable, stateValue);
            bgmAudioComponent.StartAction(sound.StartLabel);           
        }

        public void DisableAudio() 
        {
            // Only disables the component; the stored stop label is never started here.
            bgmAudioComponent.Enabled = false;   
        }

        public void PlaySound(string label) 
        {
            bgmAudioComponent.StartAction(label);
        }
    }
}
