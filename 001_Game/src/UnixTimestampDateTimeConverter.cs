using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Game
{
    /// <summary>
    /// Converts dates to unix dates because Torfx returns a unix timestamp
    /// </summary>
    public class UnixTimestampDateTimeConverter : DateTimeConverterBase
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // This writes a bare number, not a quoted string. An Unspecified or Local DateTime is
            // treated as local time when converted.
            writer.WriteRawValue(
                new DateTimeOffset((DateTime)value).ToUnixTimeSeconds().ToString()
                );
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.Value == null)
                return null;

            var seconds = Convert.ToInt64(reader.Value);
            // The value is read as UTC seconds and returns a DateTime with Kind Utc. A
            // null token gives null, so the target should be nullable.
            return System.DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;
        }
    }
}
