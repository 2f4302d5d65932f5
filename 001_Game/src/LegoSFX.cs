/*
 * Holds a sound-action GUID chosen from the sound system's label-to-GUID map and exposes its label
 * through the reverse map.
 */
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.VSS;
using System.Collections.Generic;

namespace Game
{
    public class LegoSFX
    {
        private string mSFX_GUID = "";

        [Choice("SFX_Actions")]
        public string SFX_GUID
        {
            get { return mSFX_GUID; }
            set { mSFX_GUID = value; }
        }

        public string SFX_Label
        {
            get
            {
                string SFXLabel = "";
                // The out argument overwrites the empty initial value, so the result is whatever
                // the lookup assigns, whether or not the GUID is found.
                VoxSoundSystemFramework.actionGUIDtoLabel.TryGetValue(mSFX_GUID, out SFXLabel);
                return SFXLabel;
            }
        }

        [TemplateIgnore(true)]
        private Dictionary<string, string> SFX_Actions
        {
            get
            {
                return VoxSoundSystemFramework.actionLabeltoGUID;
            }
        }
    }
}
