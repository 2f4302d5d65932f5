/*
 * Status effect alignments, valued Neutral 0, Positive 1 and Negative 2.
 */
namespace Game
{
    public enum StatusEffectAlignmentType
    {
        Neutral,
        Positive,
        Negative
    }
}
