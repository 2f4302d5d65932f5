/*
 * Starts a character dialogue by passing a sequence, the shared minifig dialogue data and a
 * completion callback to a new GSCharacterDialogueMode game state. It then relays that state's
 * completion, with the sequence id, to subscribers of OnSequenceComplete.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using Game.Utils;
using Ixtarex.Engine.UI.Controls;
using SwfInterface;
using System.Collections.Generic;
using System.Linq;
using UserInterface;

namespace Game.Components.UI
{
    public class CharacterDialogueController
    {
        public event Action<string> OnSequenceComplete;

        private List<CharacterDialogueMinifigData> MinifigBehaviourData { get => DialogueDatabase.Instance?.MinifigBehaviourData; }
        private GameDatabase GameDB { get => GameDatabase.Instance; }

        public void OnInit()
        {
        }

        public void OnDestroy()
        {
        }

        /// <summary>
        /// Does nothing when the dialogue database has no minifig data or the sequence has no
        /// states. In those cases, and when GoToState throws GSCharacterDialogueException,
        /// OnSequenceComplete is never raised for this sequence.
        /// </summary>
        public void PlaySequence(DialogueSequence sequence)
        {
            if (MinifigBehaviourData == null || !MinifigBehaviourData.Any()) return;

            var states = sequence.States;
            if (states == null || !states.Any())
            {
                return;
            }

            var param = new CharacterDialogueParams()
            {
                Sequence = sequence,
                MinifigData = MinifigBehaviourData,
                CompleteListener = OnDialogueComplete
            };

            try
            {
                var sm = GameStateManager.Instance;
                sm.GoToState<GSCharacterDialogueMode>(new GSCharacterDialogueMode(param));
            }
            catch (GSCharacterDialogueException)
            {
                return;
            }
        }

        private void OnDialogueComplete(string sequenceId)
        {
            OnSequenceComplete?.Invoke(sequenceId);
        }
    }
}
