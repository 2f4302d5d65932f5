/*
 * Abstract base for collection UI entries, exposing StoreId, LocNameId, ImageId and a settable
 * Rank, and requiring subclasses to implement RefreshData.
 */
using Ixtarex.Engine;
using SwfInterface;
using UserInterface;

namespace Game.Components.UI.Data
{
    public abstract class CollectionUIData
    {
        public abstract string StoreId { get; protected set; }
        public abstract string LocNameId { get; protected set; }
        public abstract string ImageId { get; protected set; }
        public abstract int Rank { get; set; }

        public abstract void RefreshData();
    }
}
