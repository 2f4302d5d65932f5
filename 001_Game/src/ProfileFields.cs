/*
 * Holds the profile's core fields for JSON: name parts, age, gender, XP, language and pending
 * rewards. Only members marked with JsonProperty are read or written. The level is not stored;
 * Deserialize derives it from XP and keeps it in mCachedLevel. SetRawValue changes Level or
 * Experience and reports any real change to the PlayerProfile instance, which drives level-up
 * handling. Pending rewards build up separately and are applied through AddRawValue when
 * GivePendingRewards runs.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Common;
using Ixtarex.Engine;

namespace Game
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ProfileFields
    {

        #region Properties

        /// <summary>
        /// Localises the prefix, root and suffix IDs and joins them with single spaces. A part that
        /// localises to an empty string still leaves its space.
        /// </summary>
        public string FormattedName {
            get
            {
                string prefix = GameApplication.Instance.World.GetLocalization().FormatString((LocId)mPlayerName.PrefixId);
                string root = GameApplication.Instance.World.GetLocalization().FormatString((LocId)mPlayerName.RootId);
                string sufix = GameApplication.Instance.World.GetLocalization().FormatString((LocId)mPlayerName.SuffixId);
				string returnString = prefix + " " + root + " " + sufix;
				return returnString;
            }
		}

        #endregion

        #region Profile Fields

        [JsonProperty("name")]
        public PlayerNameData mPlayerName = new PlayerNameData();

        [JsonProperty("age")]
        private int mPlayerAge = -1;

        [JsonProperty("gender")]
        public string mPlayerGender = "#";

        [JsonProperty("xp")]
        public long mExperience = 0L;

        [JsonProperty("language")]
        public string mLanguageCode = "en";

        #endregion

        #region Pending Rewards

        /// <summary>
        /// Pending values are summed per field type and saved with the profile until
        /// GivePendingRewards applies them.
        /// </summary>
        [JsonProperty("PendingRewards")]
        private Dictionary<ProfileFieldType, long> PendingRewards = new Dictionary<ProfileFieldType, long>();

        #endregion

        #region Get/Set

        /// <summary>
        /// Only Level and Experience can be set; None is ignored and other types are logged. The
        /// change notification compares the values read before and after, so setting the same value
        /// raises nothing.
        /// </summary>
        public void SetRawValue(ProfileFieldType type, long value)
        {
            var previousValue = GetRawValue(type);
            switch (type)
            {
                case ProfileFieldType.None: break;

                case ProfileFieldType.Level:
                    mCachedLevel = (int)value;
                    break;

                case ProfileFieldType.Experience:
                    mExperience = value;
                    break;

                default:
                    LogUtils.Error("Unhandled type: " + type);
                    break;
            }

            var currentValue = GetRawValue(type);

            if (previousValue != currentValue)
            {
                PlayerProfile.Instance?.OnProfileFieldChanged(type, previousValue, currentValue);
            }
        }

        public void AddRawValue(ProfileFieldType type, long amount)
        {
            SetRawValue(type, GetRawValue(type) + amount);
        }

        /// <summary>
        /// Adds to any amount already pending for the type, so two calls of 50 XP leave 100
        /// pending.
        /// </summary>
        public void AddPendingValue(ProfileFieldType type, long amount)
        {
            if (PendingRewards.ContainsKey(type))
                PendingRewards[type] += amount;
            else
                PendingRewards.Add(type, amount);
        }

        /// <summary>
        /// Each pending amount goes through AddRawValue, so each applied field raises its own
        /// change notification. The dictionary is then replaced, so the rewards are not applied
        /// twice.
        /// </summary>
        public void GivePendingRewards()
        {
            PendingRewards.ForEach(pair => AddRawValue(pair.Key, pair.Value));

            PendingRewards = new Dictionary<ProfileFieldType, long>();
        }


        public long GetRawValue(ProfileFieldType type)
        {
            
            switch (type)
            {
                case ProfileFieldType.None:         return 0;
                case ProfileFieldType.Level:        return mCachedLevel;
                case ProfileFieldType.Experience:   return mExperience;

                default:
                    LogUtils.Error("Unhandled type: " + type); return 0;
            }
        }

        /// <summary>
        /// Getter for the player age.
        /// </summary>
        /// <returns>The age of the player.</returns>
        public int GetPlayerAge()
        {
            return mPlayerAge;
        }

        /// <summary>
        /// Checks whether the player age is restricted due to COPPA.
        /// </summary>
        /// <returns>Whether the player age is restricted.</returns>
        public bool IsPlayerAgeRestricted()
        {
            return (mPlayerAge < 16);
        }

        /// <summary>
        /// Setter for the player age.
        /// </summary>
        /// <param name="value">The age input by the player.</param>
        public void SetPlayerAge(int value)
        {
            // Ages 0 to 15 are stored as 0, so 12 becomes 0 and 20 stays 20. -1 marks the age as
            // unset; any other negative value is logged and leaves the age unchanged.
            if (value >= 0)
            {
                mPlayerAge = (value < 16 ? 0 : value);
            }
            else if (value == -1)
            {
                mPlayerAge = -1;
            }
            else
            {
                Common.LogUtils.Error(string.Format("Attempting to set a negative player age: {0}", value));
            }
        }
        #endregion

        #region Additional Queries

        public long GetValue(ProfileFieldType type)
        {
            return GetRawValue(type);
        }
        #endregion

        #region Deserialization

        /// <summary>
        /// Not marked for JSON; it is recomputed from mExperience each time the fields are
        /// deserialized.
        /// </summary>
        private int mCachedLevel = 0;

        /// <summary>
        /// A null object produces a default instance with 0 XP and a cached level of 0.
        /// </summary>
        public static ProfileFields Deserialize(JObject data, GameDatabase db)
        {
            if (data == null)
            {
                // Create a default one.
                return new ProfileFields();
            }

            var profileFields = data.ToObject<ProfileFields>();
            profileFields.mCachedLevel = LevelInfo.CalculateLevel(db, profileFields.mExperience);

            return profileFields;
        }
        #endregion

        #region Serialization
        /// <summary>
        /// With opt-in serialization, the private age and PendingRewards fields are included
        /// because they are marked, while mCachedLevel is left out.
        /// </summary>
        public JObject Serialize()
        {
            return JObject.FromObject(this);
        }
        #endregion
    }
}
