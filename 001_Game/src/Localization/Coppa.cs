/*
 * Holds ten public static strings, each equal to "Coppa." plus the field name with its mixed case
 * kept, such as "Coppa.Parental_Info_iOS". Unlike the other classes these are not in alphabetical
 * order: Parental_Info_Windows comes before the Android and iOS variants.
 */
namespace Game.Localization
{
    public class Coppa
    {

        public static string Parental_Info_Windows = "Coppa.Parental_Info_Windows";
        public static string Parental_Info_Android = "Coppa.Parental_Info_Android";
        public static string Parental_Info_Android_Italy = "Coppa.Parental_Info_Android_Italy";
        public static string Parental_Info_iOS = "Coppa.Parental_Info_iOS";
        public static string Parental_Info_iOS_Italy = "Coppa.Parental_Info_iOS_Italy";
        public static string Parental_Info_Title = "Coppa.Parental_Info_Title";
        public static string Parental_Launch_Android_Italy = "Coppa.Parental_Launch_Android_Italy";
        public static string Parental_Launch_iOS_Italy = "Coppa.Parental_Launch_iOS_Italy";
        public static string PLEASE_READ = "Coppa.PLEASE_READ";
        public static string PURCHASE_USER_ID = "Coppa.PURCHASE_USER_ID";
    }
}
