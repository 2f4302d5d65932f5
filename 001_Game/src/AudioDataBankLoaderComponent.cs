/*
 * Ties a data bank template to this component's lifetime: creation registers DataBankPath with the
 * manager, and destruction releases that registration, so the bank stays loaded while any loader
 * for the path exists.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    public class AudioDataBankLoaderComponent : GameComponent
    {
        [FileName("Template", "*.tx")]
        public string DataBankPath { get; set; }

        protected override void OnCreate()
        {
            AudioDataBankManager.Instance?.RegisterDataBank(DataBankPath, this);
        }

        protected override void OnDestroy()
        {
            AudioDataBankManager.Instance?.RemoveDatabank(DataBankPath);
        }

        /// <summary>
        /// The manager calls this only when no bank for DataBankPath is loaded yet; the new object
        /// is created as a child of the manager's GameObject.
        /// </summary>
        public GameObject CreateDatabank()
        {
            return TemplateUtils.CreateObject(AudioDataBankManager.Instance.GameObject, DataBankPath, CreateOptions.None);
        }
    }
}
