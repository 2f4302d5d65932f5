/*
 * Holds seven localization keys in a lowercase class named test; each value is "test", a dot and
 * the field name, with the case kept exactly as written.
 */
namespace Game.Localization
{
    public class test
    {
        #region Private Methods

        #endregion //Private Methods

        #region Properties

        public static string other_text = "test.other_text";

        public static string test_chef = "test.test_chef";

        public static string test_female = "test.test_female";

        public static string test_men = "test.test_men";

        public static string test_men2 = "test.test_men2";

        public static string test_spaceman = "test.test_spaceman";

        public static string test_text = "test.test_text";

        #endregion //Properties
    }
}
