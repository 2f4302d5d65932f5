/*
 * Two components play named audio cues from a list of GameAudioLabel entries, each with an
 * optional state name and value plus start and end action names. The controller uses an audio
 * actor it finds or adds on its own GameObject, while the ambiance controller uses the sound
 * manager's global actor. Both switch cues the same way: fire the current end action if it is
 * non-empty, make the new entry current, set its state, then fire its start action. On start, both
 * play the entry at DefaultIndex if it is in range. The ambiance controller also skips replaying a
 * matching entry and ends its cue on destroy.
 */
using Ixtarex.Engine;
using Ixtarex.VSS;
using System;
using System.Collections.Generic;

namespace Game.Components.Audio
{

    /// <summary>
    /// Class defining an audioLabel with its required states
    /// </summary>
    public class GameAudioLabel
    {
        /// <summary>
        /// SetState receives StateLabel and StateValue only when both are non-empty and StartLabel
        /// is also non-empty. The ambiance controller's OnStateChanged also picks entries by
        /// StateValue.
        /// </summary>
        public string StateLabel { get; set; } = string.Empty;
        public string StateValue { get; set; } = string.Empty;
        /// <summary>
        /// If StartLabel is empty, the entry becomes current but nothing starts. If EndLabel is
        /// empty, PlayAudio and StopAudio fire nothing when the entry is replaced.
        /// </summary>
        public string StartLabel { get; set; } = string.Empty;
        public string EndLabel { get; set; } = string.Empty;
    }

    /// <summary>
    /// Handle audio labels on the GameObject (play one or many in relation)
    /// </summary>
    [Component("Audio/AudioController")]
    public class GameAudioControllerComponent : GameComponent
    {
        public bool RandomizeAudioOnStart { get; set; } = false;

        /// <summary>
        /// OnStart plays this entry only when it is below AudioLabelList.Count, so an empty list
        /// plays nothing.
        /// </summary>
        public int DefaultIndex { get; set; } = 0;

        public List<GameAudioLabel> AudioLabelList { get; set; } = new List<GameAudioLabel>();

        /// <summary>
        /// This is assigned in OnStart, so PlayAudio and StopAudio need OnStart to have run first.
        /// </summary>
        AudioActorComponent AudioActor;

        /// <summary>
        /// Null means no cue is current. Otherwise its EndLabel is fired when it is replaced or
        /// stopped.
        /// </summary>
        GameAudioLabel currentAudio = null;

        /// <summary>
        /// Maps ambiance states to the strings compared against StateValue. A state with no entry
        /// here has no string.
        /// </summary>
        Dictionary<AmbianceAudioState, string> stateMap = new Dictionary<AmbianceAudioState, string>()
        {
            { AmbianceAudioState.Menu, "menu" },
            { AmbianceAudioState.Blacktron, "space" },
            { AmbianceAudioState.Forest, "forest" },
        };

        public override void OnStart()
        {
            GameObject.KeepOnLoad = true;
            UpdateOnLoad = true;
            base.OnStart();
            // Reuses an existing actor on the object rather than adding a second one.
            AudioActor = GameObject.GetOrAddComponent<AudioActorComponent>();
            if (DefaultIndex < AudioLabelList.Count)
            {
                PlayAudio(AudioLabelList[DefaultIndex]);
            }
        }

        /// <summary>
        /// Passing null ends the current cue and leaves nothing current, which works like
        /// StopAudio. Passing the entry that is already current ends it and starts it again.
        /// </summary>
        public void PlayAudio(GameAudioLabel gal)
        {

            if (currentAudio != null)
            {
                if (currentAudio.EndLabel != string.Empty)
                {
                    AudioActor.StartAction(currentAudio.EndLabel);
                }
            }

            currentAudio = gal;

            if (currentAudio != null)
            {
                if (currentAudio.StartLabel != string.Empty)
                {
                    // The state is set before the start action is fired. An entry without a start
                    // label never changes state.
                    if (!string.IsNullOrEmpty(currentAudio.StateLabel))
                    {
                        if (!string.IsNullOrEmpty(currentAudio.StateValue))
                        {
                            AudioActor.SetState(currentAudio.StateLabel, currentAudio.StateValue);
                        }
                    }

                    AudioActor.StartAction(currentAudio.StartLabel);
                }
            }
        }

        public GameAudioLabel GetRandomAudioLabel()
        {
            var rand = new Ixtarex.Engine.FastRandom();
            // An empty list has no element to return, so the indexer throws.
            return AudioLabelList[rand.Next(0, AudioLabelList.Count)];
        }

        public void PlayRandomAudioLabel()
        {
            PlayAudio(GetRandomAudioLabel());
        }

        public void StopAudio()
        {
            // Does nothing if no cue is current.
            if (currentAudio != null)
            {
                if (currentAudio.EndLabel != string.Empty)
                {
                    AudioActor.StartAction(currentAudio.EndLabel);
                }
                // Clearing this means a later PlayAudio does not fire this end action a second
                // time.
                currentAudio = null;
            }
        }

        public string GetAudioStateFromMission(AmbianceAudioState state)
        {
            var val = "";
            // TryGetValue resets val to null on a miss. For example, Forest gives "forest", but an
            // unmapped state returns null rather than "".
            stateMap.TryGetValue(state, out val);
            return val;
        }
    }


    /// <summary>
    /// Handle ambiance audio labels through the global audio actor (play one at a time)
    /// </summary>
    [Component("Audio/AmbianceController")]
    public class GameAmbianceControllerComponent : GameComponent
    {
        public bool RandomizeAudioOnStart { get; set; } = false;

        public int DefaultIndex { get; set; } = 0;

        public List<GameAudioLabel> AudioLabelList { get; set; } = new List<GameAudioLabel>();

        /// <summary>
        /// Only PlayAudio and OnDestroy change this.
        /// </summary>
        public GameAudioLabel currentAudio { get; private set; } = null;

        Dictionary<AmbianceAudioState, string> stateMap = new Dictionary<AmbianceAudioState, string>()
        {
            { AmbianceAudioState.Menu, "menu" },
            { AmbianceAudioState.Blacktron, "space" },
            { AmbianceAudioState.Forest, "forest" },
        };

        public override void OnStart()
        {
            GameObject.KeepOnLoad = true;
            UpdateOnLoad = true;
            base.OnStart();
            // The currentAudio check keeps a cue that PlayAudio or OnStateChanged set before
            // OnStart, instead of overriding it with the default.
            if (DefaultIndex < AudioLabelList.Count && currentAudio == null)
            {
                PlayAudio(AudioLabelList[DefaultIndex]);
            }
        }

        /// <summary>
        /// The actor is looked up on the sound manager singleton on every access and is not cached.
        /// </summary>
        private AudioGlobalActorComponent AudioActor => GameSoundManager.Instance.GlobalAudioActor;

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (currentAudio != null)
            {
                // Ends whatever cue is current when the component goes away, then clears it.
                AudioActor.StartAction(currentAudio.EndLabel);
                currentAudio = null;
            }
        }

        public void OnStateChanged(AmbianceAudioState state)
        {
            var stateValue = "";
            stateMap.TryGetValue(state, out stateValue);
            // For example, Blacktron maps to "space", and Find returns the first entry with that
            // StateValue. If nothing matches, Find returns null and PlayAudio ignores it, so the
            // current cue keeps playing.
            var audioLabel = AudioLabelList.Find(gal => gal.StateValue == stateValue);
            PlayAudio(audioLabel);
        }

        /// <summary>
        /// A null entry is ignored, so this method never stops the current cue.
        /// </summary>
        public void PlayAudio(GameAudioLabel gal)
        {
            if (gal != null)
            {
                if (currentAudio != null)
                {
                    // Entries count as the same cue when StateValue and StartLabel match, even if
                    // they are different objects.
                    if (gal.StateValue == currentAudio.StateValue && gal.StartLabel == currentAudio.StartLabel)
                    {    //dont play the same audio again
                        return;
                    }

                    if (currentAudio.EndLabel != string.Empty)
                    {
                        AudioActor.StartAction(currentAudio.EndLabel);
                    }
                }

                currentAudio = gal;

                if (currentAudio.StartLabel != string.Empty)
                {
                    if (!string.IsNullOrEmpty(currentAudio.StateLabel))
                    {
                        if (!string.IsNullOrEmpty(currentAudio.StateValue))
                        {
                            AudioActor.SetState(currentAudio.StateLabel, currentAudio.StateValue);
                        }
                    }

                    AudioActor.StartAction(currentAudio.StartLabel);
                }
            }
        }

        public GameAudioLabel GetRandomAudioLabel()
        {
            var rand = new Ixtarex.Engine.FastRandom();
            // An empty list has no element to return, so the indexer throws.
            return AudioLabelList[rand.Next(0, AudioLabelList.Count)];
        }

        public void PlayRandomAudioLabel()
        {
            PlayAudio(GetRandomAudioLabel());
        }
    }
}
