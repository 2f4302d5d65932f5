/*
 * Holds one inbox message read from JSON. Top-level keys map straight onto the properties, but the
 * "body" key is a JSON string of its own, and Deserialize unpacks its "message" text and "gifts"
 * array into Message and MessageContents. Serialize writes every JsonProperty member at the top
 * level, including "message" and "gifts", so on reload those two are taken from the body string
 * again.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.Templates;

using System.Collections.Generic;
using System.ComponentModel;

namespace Game
{
	[JsonObject(MemberSerialization.OptIn)]
	public sealed class HermesMessageData
	{
        [JsonProperty("created")]
		[TemplateIgnore(true)]
		[Browsable(false)]
		public int CreatedAt { get; set; } = 0;

        [JsonProperty("expiration")]
        [TemplateIgnore(true)]
		[Browsable(false)]
        public int Expiration { get; set; } = 0;
		
        [JsonProperty("id")]
        [Browsable(false)]
		[TemplateIgnore(true)]
        public string Id { get; set; } = "";
        
        [JsonProperty("to")]
        [Browsable(false)]
		[TemplateIgnore(true)]
        public string Recipient { get; set; } = "";

        [JsonProperty("unread")]
		[Browsable(false)]
        [TemplateIgnore(true)]
        public bool UnreadStatus { get; set; } = true;

        [JsonProperty("body")]
		[Browsable(false)]
        [TemplateIgnore(true)]
        public string Body { get; set; } = "";

		[JsonProperty("message")]
		[Browsable(false)]
        [TemplateIgnore(true)]
        public string Message { get; set; } = "";

		[JsonProperty("gifts")]
		[Browsable(false)]
		[TemplateIgnore(true)]
        public List<HermesGiftData> MessageContents { get; set; } = new List<HermesGiftData>();

		[JsonProperty("type")]
		[Browsable(false)]
		[TemplateIgnore(true)]
		public string MessageType { get; set; } = "";

		[JsonProperty("gift_type")]
		[Browsable(false)]
		[TemplateIgnore(true)]
		public string GiftType { get; set; } = "";


		public JObject Serialize()
		{
			return JObject.FromObject(this);
		}

		public static HermesMessageData Deserialize(JObject data)
		{
			var hermesMessage = data.ToObject<HermesMessageData>();

			//get inner json object first
			var innerBody = JObject.Parse(hermesMessage.Body);

			// The value is converted to its JSON text form, so a non-string "message" value still
			// yields a string.
			hermesMessage.Message = innerBody.GetValue("message").ToString();
            var gifts = innerBody.GetJArrayValue("gifts");
			hermesMessage.MessageContents = new List<HermesGiftData>();
			// Each element is cast to JObject, so an array holding anything other than objects
			// throws InvalidCastException.
			foreach(JObject gift in gifts)
			{
				var hermesGiftData = HermesGiftData.Deserialize(gift);
				// Gifts are added to a fresh list, replacing any the serializer filled from a
				// top-level "gifts" key.
				hermesMessage.MessageContents.Add(hermesGiftData);
			}


			return hermesMessage;
		}
	}
}
