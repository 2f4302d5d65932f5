using System;
using System.Collections.Generic;
using Common;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// Field names match the JSON keys exactly, since ToObject binds by member name.
	/// </summary>
	public class OsirisProfileData
	{
		//[DynamoDB ID]
		public string credential;
		//[user name]
		public string name;
		//[PersonalizationType/AvatarName]
		public string avatar;
		//[Boolean isOnline]
		public bool online;
		//[Status Line]
		public string status_line;
		//[Functional Entity ID]
		public string fed_id;
		//[List of Osiris Player IDs of which this player is a member]
		public List<string> groups;

		/// <summary>
		/// Both overloads return null and log an error on null input. The JToken overload also
		/// takes non-object tokens, which ToObject may reject.
		/// </summary>
		public static OsirisProfileData Deserialize(JObject rawProfileData)
		{
			if (rawProfileData != null)
			{
				return rawProfileData.ToObject<OsirisProfileData>();
			}
			else
			{
				LogUtils.Error("Null data was passed to OsirisProfileData::Deserialize(JObject rawProfileData)");
				return null;
			}
		}

		public static OsirisProfileData Deserialize(JToken rawProfileData)
		{
			if (rawProfileData != null)
			{
				return rawProfileData.ToObject<OsirisProfileData>();
			}
			else {
				LogUtils.Error("Null data was passed to OsirisProfileData::Deserialize(JObject rawProfileData)");
				return null;
			}
		}
	}
}
