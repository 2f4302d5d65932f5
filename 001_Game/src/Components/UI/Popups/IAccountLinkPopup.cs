/*
 * Declares the data that one profile panel shows in an account link popup, and the interface a
 * popup implements to take a title, info text and the two profiles being compared.
 */
using System;
using Common;

namespace Game.Components.UI.Popups
{
    public struct PopupProfileData
    {
        public string Credential;
        /// <summary>
        /// Set of social account types linked to this profile.
        /// </summary>
        public BitMask<SocialAccountType> Socials;
        public string Name;
        public int Level;
        public int TotalPower;
        public int Sets;
        public int Minifigs;
        public int SoftCurrency;
        public int HardCurrency;
        public DateTime LastLogin;
        public string ButtonText;
    }

    public interface IAccountLinkPopup
    {
        string TitleText { get; set; }
        string InfoText { get; set; }

        PopupProfileData ProfileA { get; set; }
        PopupProfileData ProfileB { get; set; }

        void SetProfiles(PopupProfileData profileA, PopupProfileData profileB);
    }
}
