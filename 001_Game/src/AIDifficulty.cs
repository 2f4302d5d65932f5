/*
 * Three AI difficulty tiers, ordered from lowest to highest.
 */
namespace Game
{ 
    public enum AIDifficulty
    {        
        Low,
        Medium,
        High
    }
}
