/*
 * Holds the inputs for a character dialogue: a sequence, the minifigs taking part, looked up by
 * store id in GameDatabase, and a completion callback.
 */
using System;
using System.Collections.Generic;

namespace Game.Components.UI
{
    public class CharacterDialogueMinifigData
    {
        public string MinifigStoreId { get; set; }
        public string MinifigTemplate => MinifigItem?.Template;
        /// <summary>
        /// A null id is looked up as an empty string, and the item is fetched again on every read.
        /// </summary>
        public MinifigItem MinifigItem => GameDatabase.Instance.TryGetMinifigItem(MinifigStoreId ?? string.Empty);

    }

    public class CharacterDialogueParams
    {
        public DialogueSequence Sequence { get; set; }
        public List<CharacterDialogueMinifigData> MinifigData { get; set; }
        public Action<string> CompleteListener { get; set; }

        public bool Valid()
        {
            // MinifigData must be non-null, because its Count is read without a check.
            return Sequence != null && Sequence.States.Count > 0 && MinifigData.Count > 0 && CompleteListener != null;
        }
    }
}
