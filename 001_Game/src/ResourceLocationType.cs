/*
 * Enumerates seven location kinds, valued 0 (Campaign) through 6 (Neighbourhood) by declaration
 * order.
 */
namespace Game
{
    public enum ResourceLocationType
    {
          Campaign
        , Event
        , Store
        , Achievement
        , Challenge
        , Guild
        , Neighbourhood
        
    }
}
