/*
 * Has no access modifier, so it is internal; Male is 0.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;

namespace Game.Components.UI.Popups
{
    enum Genders
    {
        Male,
        Female,
        Other
    };
}
