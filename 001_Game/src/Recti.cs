/*
 * Integer rectangle serialized with Newtonsoft.Json. Under OptIn, only the four tagged properties
 * are written, with Width and Height under the short keys W and H.
 */
using Newtonsoft.Json;

namespace Game
{
    [JsonObject(MemberSerialization.OptIn)]
    public struct Recti
    {
        [JsonProperty("X")] public int X { get; set; }
        [JsonProperty("Y")] public int Y { get; set; }
        [JsonProperty("W")] public int Width { get; set; }
        [JsonProperty("H")] public int Height { get; set; }
        public Recti(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }
}
