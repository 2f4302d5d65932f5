/*
 * Editor-configured description of a minifig that ToData turns into MinifigData. With
 * UseProfileData set, the player's unlocked minifig is copied when the manager has one, and only
 * the profile type and spawn location are overridden. Otherwise the level, rank, gear rank and
 * ability ranks set here are used, with missing ability ranks derived from the gear rank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Game
{
    public class MinifigInformation
    {


        [Choice("Minifigs")]
        public string StoreId
        {
            set;
            get;
        }

        public MinifigData ToData()
        {
            
            MinifigData minifigData = null;

            if (UseProfileData)
            {
                // Null when there is no manager instance or the minifig is not unlocked, and then
                // the fallback below is used.
                var profileData = MinifigManagerComponent.Instance?.GetUnlockedMinifigByStoreId(StoreId);
                if (profileData != null)
                {
                    minifigData = new MinifigData(profileData);
                    minifigData.ProfileType = ProfileType;
                    minifigData.SpawnLocation = SpawnLocation;
                }
            }
            
            if (minifigData == null)
            {
                minifigData = new MinifigData(StoreId);
                minifigData.Growth.Level = Level;
                minifigData.Growth.Rank = Rank;
                minifigData.Growth.Gear.Level = GearRank;
                minifigData.ProfileType = ProfileType;
                minifigData.SpawnLocation = SpawnLocation;

                var mfData = GameDatabase.Instance.TryGetMinifigItem(StoreId);
                var abilityList = mfData.Abilities.Values.ToArray();
                
                // One rank per ability in the database item, whatever the length of AbilityRanks.
                minifigData.Growth.AbilityRanks = new int[abilityList.Length];
                for (int i = 0; i < abilityList.Length; ++i)
                {
                    // An explicit rank wins for its index; otherwise the rank is 1 when GearRank
                    // reaches the ability's required gear level and 0 if not. Example:
                    // AbilityRanks [3], two abilities, GearRank 2 and a second ability requiring 3
                    // give [3, 0].
                    minifigData.Growth.AbilityRanks[i] = (AbilityRanks != null && i < AbilityRanks.Count)
                        ? AbilityRanks[i] : (GearRank >= abilityList[i].RequiredGearLevel)
                        ? 1 : 0;
                }
            }

            return minifigData;
        }

        
        public bool UseProfileData
        {
            set;
            get;
        } = false;


        /// <summary>
        /// The VisibleIfNot fields are ignored by ToData whenever profile data is found.
        /// </summary>
        [VisibleIfNot("UseProfileData")]
        public int Level
        {
            set;
            get;
        } = 1;


        [VisibleIfNot("UseProfileData")]
        public int Rank
        {
            set;
            get;
        } = 1;


        [VisibleIfNot("UseProfileData")]
        public int GearRank
        {
            set;
            get;
        } = 1;


        [VisibleIfNot("UseProfileData")]
        public List<int> AbilityRanks
        {
            set;
            get;
        } = new List<int>();

        public MinifigProfileType ProfileType
        {
            set;
            get;
        } = MinifigProfileType.None;

        public NodeSpawnLocation SpawnLocation { get; set; } = NodeSpawnLocation.FirstAvailable;

    }//End of Class: MinifigInformation
}
