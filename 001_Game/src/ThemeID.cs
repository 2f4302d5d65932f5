/*
 * Theme identifiers; None is 0, so it is the default.
 */
namespace Game
{
    public enum ThemeID
    {
        None,
        Castle,
        City,
        Minifig,
        Ninjago,
        Pirate,
        Space
    };
}
