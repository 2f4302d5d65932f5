/*
 * Base for profile data sections that share a dirty flag. SetIsDirtyProperty swaps in a shared
 * flag and notifies subclasses through OnIsDirtyPropertySet.
 */
using System.ComponentModel;
using Common;
using Game.Components.Online;
using Game.Components.UI;
using Ixtarex.Templates;
using Newtonsoft.Json;

namespace Game
{
    public class ProfileData
    {
        public void SetIsDirtyProperty(SharedProperty<bool> isDirtyProperty)
        {
            // When the given property equals the current one, nothing changes and the hook is
            // skipped.
            if (IsDirty == isDirtyProperty)
                return;

            IsDirty            = isDirtyProperty;
            OnIsDirtyPropertySet();
        }

        protected virtual void OnIsDirtyPropertySet() { }

        [Browsable(false)]
        [TemplateIgnore(true)]
        [JsonIgnore]
        public SharedProperty<bool> IsDirty { get; private set; } = new SharedProperty<bool>();
    }
}
