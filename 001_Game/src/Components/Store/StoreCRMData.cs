/*
 * Holds per-slot store item data for one StoreType, parsed from a raw JSON object keyed by slot
 * number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;

namespace Game.Components.Store
{
    public class StoreCRMData
    {
        public Dictionary<int, List<StoreItemCRMData>> Items { get; set; } = new Dictionary<int, List<StoreItemCRMData>>();

        public StoreType Type { get; private set; }

        private readonly JObject mRaw;

        public StoreCRMData(StoreType type, JObject raw)
        {
            Type = type;
            mRaw = raw;

            // Keys are shifted down by one and clamped at 0, so key 1 maps to 0; keys 0 and 1
            // would both map to 0, and Add throws. A null raw object leaves Items empty.
            mRaw?.ToObject<Dictionary<int, List<StoreItemCRMData>>>()
                ?.ForEach(kvp => Items.Add(GameMath.Max(kvp.Key - 1, 0), kvp.Value));   // Server sends the slot starting from 1 instead of 0
        }

        /// <summary>
        /// Re-parses the same raw object, so the clone gets its own Items dictionary.
        /// </summary>
        public StoreCRMData Clone()
        {
            return new StoreCRMData(Type, mRaw);
        }
    }
}
