/*
 * Response type whose parse step takes nothing from the returned JSON.
 */
using Newtonsoft.Json.Linq;
using Ixtarex;

namespace Game
{
    public class GVSSetStoreSeedResponse : TorNetResponse
    {
        protected override void ParseImpl(JToken jsonData)
        {
        }
    }
}
