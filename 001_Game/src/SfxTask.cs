/*
 * Optionally sets an audio state, starts a named action on the global audio actor, and finishes at
 * once without waiting for the sound.
 */
using Guid = System.Guid;
using Ixtarex.Engine;
using Ixtarex.VSS;
using Ixtarex.Engine.Math;

namespace Game
{
    public class SfxTask : GameTask
    {
        private string mSfxName;
        private string mVariableLabel;
        private string mValue;

        public SfxTask(string SfxName, string variableLabel = null, string value = null)
        {
            mSfxName = SfxName;
            mVariableLabel = variableLabel;
            mValue = value;
        }

        protected override void OnRun()
        {
            AudioGlobalActorComponent globalAudio= GameSoundManager.Instance.GlobalAudioActor;
            // The state is set only when both the label and the value are given, and before the
            // action starts.
            if (mVariableLabel != null && mValue != null)
            {
                globalAudio?.SetState(mVariableLabel, mValue);
            }
            // Without a global actor nothing plays, but the task still finishes.
            globalAudio?.StartAction(mSfxName);
            Finish();
        }
    }
}
