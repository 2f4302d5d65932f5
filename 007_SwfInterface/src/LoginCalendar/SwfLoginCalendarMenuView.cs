/*
 * Login calendar menu view exposing a minifig bust placeholder, a confirm button, five header text
 * fields and three CalendarGuide grids.
 */
using UserInterface;

namespace SwfInterface.LoginCalendar
{
    [SwfAsset("Flash/LoginCalendarSubSection.swf")]
    public class SwfLoginCalendarMenuView : MenuView
    {
        /// <summary>
        /// Placeholder clip that holds the minifig bust art.
        /// </summary>
        public MinifigBust BustPlaceholder;
        public ConfirmButton Btn;

        //HEADER
        public StreakTitleTextField StreakTitleTF;
        public StreakDescriptionTextField StreakDescTF;
        public MonthTitleTextField MonthTitleTF;
        public MonthDescrptionTextField MonthDescTF;
        public MonthlyRewardTextField MonthlyRewardTF;

        //GRIDS
        public CalendarGuide Grid1;
        public CalendarGuide Grid2;
        public CalendarGuide Grid3;
    }
}
