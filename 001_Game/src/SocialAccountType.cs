/*
 * Social account kinds, with an extension that gives each one its icon path; any value other than
 * the two named members falls back to the Facebook icon.
 */
using Common;

namespace Game
{
    public enum SocialAccountType
    {
        Facebook = 0,
        GameCenter = 1,
    }

    public static class SocialAccountTypeExtensions
    {
        public static string GetImageIcon(this SocialAccountType type)
        {
            switch (type)
            {
            case SocialAccountType.Facebook:
                return "Menus/images/social/Facebook.png";
            case SocialAccountType.GameCenter:
                return "Menus/images/social/GameCenter.png";
            }

            return "Menus/images/social/Facebook.png";
        }
    }
}
