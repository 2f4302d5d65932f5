/*
 * None is 0, so each other name's ordinal matches its word, One to Four.
 */
namespace Game
{
    public enum ThemeCurrencyID
    {
        None,
        One,
        Two,
        Three,
        Four
    };
}
