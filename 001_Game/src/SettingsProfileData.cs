/*
 * Holds the player's audio, download, battle-speed and notification settings as short JSON keys.
 * Any key missing on load keeps its initializer default, such as 80 for both volumes.
 */
using Common;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
	public class SettingsProfileData
	{
		[JsonProperty("gm")]
		public bool GlobalMute { get; set; }

		[JsonProperty("dd")]
		public bool DownloadOverData { get; set; }

		[JsonProperty("sv")]
		public float SFXVolume { get; set; } = 80f;

		[JsonProperty("mv")]
		public float MusicVolume { get; set; } = 80f;

		[JsonProperty("bs")]
		public float BattleSpeed { get; set; } = 0f;

        /// <summary>
        /// Sets the notifications level; false to disallow notifications, true to allow
        /// </summary>
		[JsonProperty("ns")]
		public bool NotificationsSetting { get; set; } = true;
        
		public JObject Serialize()
		{
			return JObject.FromObject(this);
		}

		/// <summary>
		/// A null object yields the defaults.
		/// </summary>
		public static SettingsProfileData Deserialize(JObject data)
		{
			if (data == null)
				return new SettingsProfileData();

			return data.ToObject<SettingsProfileData>();
		}

		public void SendToServer()
		{
			// Starts the upload and returns without awaiting it, so the caller never sees its
			// result.
			MoreAsync.FireAndForgetTask(TorNetServerManager.Instance.SendClientSettingsToServer(this));
		}
	}
}
