/*
 * JSON model of a guild in the server's format. Opt-in serialization means only members marked
 * JsonProperty are mapped. CreateFromGuildData builds an outgoing instance from GuildData: it maps
 * privacy to a membership string and packs raid frequency, seriousness, icon settings and country
 * code into _custom_fields. Serialize then emits only name, membership and the custom fields.
 * Deserialize fills the mapped members from a server JObject through Json.NET, which writes
 * through the private setters.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
    [JsonObject(MemberSerialization.OptIn)]
    public class GuildServerData
    {
        [JsonProperty("name")]
        public string Name { get; private set; }

        [JsonProperty("membership")]
        public string Membership { get; private set; } = "open";

        [JsonProperty("member_limit")]
        public int MemberLimit { get; private set; }

        [JsonProperty("_custom_fields")]
        public JObject _custom_fields { get; set; } = new JObject();

        [JsonProperty("members")]
        public List<OsirisProfileData> Members { get; private set; } = new List<OsirisProfileData>();

        [JsonProperty("owner")]
        public OsirisProfileData Owner { get; private set; } = new OsirisProfileData();

        [JsonProperty("owners")]
        public List<OsirisProfileData> Owners { get; private set; } = new List<OsirisProfileData>();

        [JsonProperty("member_count")]
        public int MemberCount { get; private set; } = 0;

        [JsonProperty("id")]
        public string Id { get; private set; } = string.Empty;

        /// <summary>
        /// These two stay null when the server omits them, unlike the list members, which default
        /// to empty lists.
        /// </summary>
        [JsonProperty("_ranks")]
        public Dictionary<string, List<string>> _ranks { get; private set; } = null;

        [JsonProperty("_sharedMinifigPool")]
        public Dictionary<string, Dictionary<string, MinifigData>> _sharedMinifigPool { get; private set; } = null;
        
        [JsonProperty("FullMemberDetails")]
        public Dictionary<string, GuildFieldData> FullMemberDetails = null;
        
        public static GuildServerData CreateFromGuildData(GuildData gd)
        {
            GuildServerData data = new GuildServerData();
            data.Name = gd.GuildName;
            // Public and any unlisted privacy value both map to "open".
            switch (gd.Privacy)
            {
                case GuildPrivacy.Private:
                    data.Membership = "private";
                    break;
                case GuildPrivacy.InviteOnly:
                    data.Membership = "member_approved";
                    break;
                case GuildPrivacy.Public:
                default:
                    data.Membership = "open";
                    break;
            }

            data._custom_fields = new JObject();

            // The enum values are stored as their integer numbers.
            data._custom_fields.Add("RaidFrequency", (int) gd.RaidFrequency);
            data._custom_fields.Add("GuildSeriousness", (int) gd.Seriousness);
            data._custom_fields.Add("IconBackerColor", gd.IconBackerColor);
            data._custom_fields.Add("IconBorderColor", gd.IconBorderColor);
            data._custom_fields.Add("IconId", gd.IconId);
            data._custom_fields.Add("CountryCode", gd.CountryCode);

            return data;
        }

        public JObject Serialize()
        {
            JObject result = new JObject();

            // Only these three keys are written; members, owners, counts, limit and id are not
            // sent.
            result.Add("name", Name);
            result.Add("membership", Membership);
            result.Add("_custom_fields", _custom_fields);

            return result;
        }

        public static GuildServerData Deserialize(JObject guildDataJson)
        {
            // A null input returns null rather than an empty guild.
            if (guildDataJson == null)
            {
                return null;
            }

            GuildServerData result = guildDataJson.ToObject<GuildServerData>();
            return result;
        }
    }
}
