/*
 * Keeps one data bank object per path and counts how many loader components use it. The first
 * RegisterDataBank for a path builds the object through the loader's CreateDatabank; later calls
 * only add a reference. RemoveDatabank drops one reference and destroys the object and its
 * dictionary entry when the count reaches zero. When the manager itself is destroyed, every loaded
 * object is destroyed regardless of its count.
 */
using System.Collections.Generic;

using Ixtarex.Engine;

using Common;

namespace Game {
    class Databank
    {
        GameObject mDatabankObject;

        /// <summary>
        /// The count starts at 1 only when a real object is supplied, because the constructor's
        /// caller holds the first reference.
        /// </summary>
        private uint refCount = 0;

        public Databank(GameObject databankObject)
        {
            if (databankObject != null)
            {
                refCount = 1;
                mDatabankObject = databankObject;
            }
            else
            {
                LogUtils.Error("Attempting to create a Databank object with a null Databank");
            }
        }
        public void AddRef() { ++refCount; }
        public void RemoveRef() { --refCount; }
        public bool HasRef() { return refCount > 0; }

        public void DestroyObject()
        {
            if (mDatabankObject != null)
            {
                mDatabankObject.Destroy();
                mDatabankObject = null;
            }
        }
    }

    public class AudioDataBankManager : GameComponent
    {
        private Dictionary<string, Databank> LoadedDataBanks = new Dictionary<string, Databank>();

        /// <summary>
        /// Looked up in the current world on each access, so callers must handle a null result when
        /// no active manager exists.
        /// </summary>
        public static AudioDataBankManager Instance
        {
            get
            {
                return WorldExtensions.GetActiveComponent<AudioDataBankManager>(GameApplication.Instance.World);
            }
        }

        public bool IsDataBankLoaded(string storeId)
        {
            return LoadedDataBanks.ContainsKey(storeId);
        }

        protected override void OnDestroy()
        {
            foreach (var pair in LoadedDataBanks)
            {
                pair.Value.DestroyObject();
            }
            LogUtils.Warning("Deleting all Loaded Audio databanks");
        }

        public void RegisterDataBank(string storeId, AudioDataBankLoaderComponent dataBankLoader)
        {
            if (!IsDataBankLoaded(storeId))
            {
                LoadedDataBanks.Add(storeId, new Databank(dataBankLoader.CreateDatabank()));
            }
            else
            {
                // A repeat registration for the same path reuses the existing object, e.g. two
                // loaders for one path give a count of 2 and one object.
                LoadedDataBanks[storeId].AddRef();
            }
        }
        public void RemoveDatabank(string storeId)
        {
            if (!IsDataBankLoaded(storeId))
            {
                LogUtils.Warning("Trying to remove a databank that has already been destroyed: " + storeId);
                return;
            }

            // With a count of 2, the first removal leaves 1 and keeps the object, and the second
            // reaches 0 and destroys it.
            Databank databank = LoadedDataBanks[storeId];
            databank.RemoveRef();
            if (!databank.HasRef())
            {
                LogUtils.Warning("Deleting AudioBank for " + storeId);
                databank.DestroyObject();
                LoadedDataBanks.Remove(storeId);
            }
        }
    }

}
