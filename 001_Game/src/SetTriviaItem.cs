/*
 * Trivia for sets, with no fields beyond those of TriviaItem.
 */
namespace Game
{
    public class SetTriviaItem : TriviaItem
    {
    }
}
