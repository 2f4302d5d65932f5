using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using Common;

using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// Local view of a guild; defaults apply until PopulateFromGuildServerData fills the fields
	/// from server data.
	/// </summary>
	public class GuildData
	{
		public string StoreId { get; set; } = String.Empty;
		
		public string GuildName { get; set; } = String.Empty;
		
		public string IconId { get; set; } = String.Empty;
		
		public string CountryCode { get; set; } = String.Empty;
		
		public uint IconBackerColor { get; set; } = 0x1E5AA8;
		
		public uint IconBorderColor { get; set; } = 0xF5F5F5;
		
		public int Power { get; set; } = 0;
		
		public int NumMembers { get; set; } = 1;

		public int MaxMembers { get; set; }   = 1;
		
		public int RaidPoints { get; set; }   = 0;
		
		public int AvgLevel { get; set; }   = 5;

		public int LastActivityTimeStamp { get; set; }   = 0;
		
		public GuildPrivacy Privacy { get; set; }   = GuildPrivacy.Public;

		public GuildRank RaidRank { get; set; } = GuildRank.Officer;

		public Languages GuildLanguage { get; set; } = Languages.English;
		
		public GuildFrequency RaidFrequency { get; set; } = GuildFrequency.Occasionally;
		
		public GuildSeriousness Seriousness { get; set; } = GuildSeriousness.Casual;
		
		public string GroupId { get; set; } = String.Empty;
		
		public List<GuildMemberData> Members { get; private set; } = new List<GuildMemberData>();
		
		public Dictionary<string, Dictionary<string, MinifigData>> SharedMinifigs { get; private set; } = new Dictionary<string, Dictionary<string, MinifigData>>();

		/// <summary>
		/// Compares with equality only, so a count above the limit does not count as full.
		/// </summary>
		public bool IsGuildFull { get { return NumMembers == MaxMembers; } }

		public GuildData(string storeId)
		{
			StoreId = storeId;
		}

		public GuildData()
		{			
		}

		public string IconPath {
			get => "Menus/images/guilds/icons/" + IconId + ".png";
		}

		/// <summary>
		/// A null argument leaves every field unchanged.
		/// </summary>
		public void PopulateFromGuildServerData(GuildServerData gsd)
		{
			if (gsd == null)
			{
				return;
			}

			// populate with the data we have
			GuildName = gsd.Name;
			NumMembers = gsd.MemberCount;
			GroupId = gsd.Id;
			MaxMembers = gsd.MemberLimit;

			// we have to repopulate the guild members because we might be getting updated JSON data
			Members.Clear();
			if (gsd.FullMemberDetails != null)
			{
				// if we have more details for any of the members, grab them!
				foreach (KeyValuePair<string, GuildFieldData> kvp in gsd.FullMemberDetails)
				{
					GuildMemberData guildMemberData = new GuildMemberData();

					string credential = kvp.Key;

					// A null entry still adds a member, with default values apart from the rank.
					if (kvp.Value != null)
					{
						guildMemberData.Credential = credential;
						guildMemberData.PlayerName = kvp.Value.Name;
						guildMemberData.Level = kvp.Value.Level;
						guildMemberData.Power = kvp.Value.Power;
						guildMemberData.LastActivityTimeStamp = (int)kvp.Value.LastActivity;
						guildMemberData.DailyRaidTickets = kvp.Value.RaidTickets;
					}

					// populate rank.
					// If the credential is our group owner, assume leader.
					// Otherwise look through the _ranks to determine ranking
					// we're defaulting to "Member"
					if (gsd.Owner.credential == credential)
					{
						guildMemberData.Rank = GuildRank.Leader;
					}
					else
					{
						if (gsd._ranks != null)
						{
							foreach (KeyValuePair<string, List<string>> authority in gsd._ranks) //for each element in our ranks (coleader / officer)
							{
								// the "_ranks" is a dictionary with the key being People with that rank (coleader, officer)
								// and the value being a list of credentials with that rank 
								if (authority.Value != null && authority.Value.Contains(credential))
								{
									// if there is an entry for that credential
									// then translate the key to a rank enum
									if (Enum.TryParse(authority.Key, out GuildRank rank))
									{
										guildMemberData.Rank = rank;
									}
								}
							}
						}
					}

					Members.Add(guildMemberData);
				}
			}

			// determine privacy
			switch (gsd.Membership)
			{
				case "private":
					Privacy = GuildPrivacy.Private;
					break;

				case "owner_approved":
					Privacy = GuildPrivacy.InviteOnly;
					break;
				// Both approval modes map to InviteOnly; an unrecognized value falls back to
				// Public.
				case "member_approved":
					Privacy = GuildPrivacy.InviteOnly;
					break;
				case "open":
				default:
					Privacy = GuildPrivacy.Public;
					break;
			}

			// populate the custom fields
			if (gsd._custom_fields != null && gsd._custom_fields.HasValues)
			{
				// Colors are stored as ints on the server and cast back to uint, for example the
				// default 0x1E5AA8.
				IconBackerColor = (uint)gsd._custom_fields.SafeGetInt("IconBackerColor");
				IconBorderColor = (uint)gsd._custom_fields.SafeGetInt("IconBorderColor");

				// Integer values are cast to the enums without checks, so an unknown value yields
				// a member that GetLoc reports as an error.
				RaidFrequency = (GuildFrequency)gsd._custom_fields.SafeGetInt("RaidFrequency");
				Seriousness = (GuildSeriousness)gsd._custom_fields.SafeGetInt("GuildSeriousness");

				IconId           = gsd._custom_fields.SafeGetString("IconId");
				CountryCode      = gsd._custom_fields.SafeGetString("CountryCode");
			}

			// Never left null, so callers can enumerate SharedMinifigs without a check.
			SharedMinifigs = gsd._sharedMinifigPool ?? new Dictionary<string, Dictionary<string, MinifigData>>();
		}
	}
}
