/*
 * Formats seconds as hours:minutes:seconds without zero padding. For example, 3725 gives hours 1,
 * minutes 2 and seconds 5, so the result is "1:2:5".
 */
using Ixtarex.Engine;

namespace Common {
    public static class TimeUtils {
        public static string GetTimeString(float amountOfTime) {
            float hours = GameMath.Floor(amountOfTime / 3600);
            float minutes = GameMath.Floor((amountOfTime - hours*3600) / 60);
            float seconds = GameMath.Floor(amountOfTime - hours*3600 - minutes * 60);

            return $"{hours}:{minutes}:{seconds}";
        }
    }
}
