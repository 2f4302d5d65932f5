/*
 * Parses a TorNetResponse reply; the parse step reads nothing from the JSON payload.
 */
using Newtonsoft.Json.Linq;
using System.Diagnostics.CodeAnalysis;

namespace Game
{
    public class CheckMercuryGiftsResponse : TorNetResponse
    {
        protected override void ParseImpl(JToken jsonData)
        {
        }
    }
}
