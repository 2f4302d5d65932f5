using Ixtarex.Engine;

namespace Common {
    public static class TimeUtils {
        /// <summary>
        /// The input is divided by 3600 and 60, and the parts are joined without zero padding. For
        /// example, 3725 gives "1:2:5".
        /// </summary>
        public static string GetTimeString(float amountOfTime) {
            float days = GameMath.Floor(amountOfTime / 3600);
            float hours = GameMath.Floor((amountOfTime - days*3600) / 60);
            float minutes = GameMath.Floor(amountOfTime - days*3600 - hours * 60);

            return $"{days}:{hours}:{minutes}";
        }
    }
}
