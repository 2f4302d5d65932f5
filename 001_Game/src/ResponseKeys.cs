/*
 * Holds a single string key constant, kTime, whose value is "time".
 */
namespace Game
{
    public static class ResponseKeys
    {
        public const string kTime = "time";
    }
}
