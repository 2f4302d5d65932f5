namespace Game
{
    /// <summary>
    /// What uses up a status effect; None is 0.
    /// </summary>
    public enum StatusEffectConsumptionType
    {
          None
        , Duration  // Lasts for X turns
        , OnDeath   // Lasts until target is killed
        , OnAttack  // Lasts until target attacks
    }
}
