using System;
using System.Text;

namespace DorreMex.Framework.Extensions {

    public static class TimeExtensions {

        /// <summary>
        /// Gets remaining seconds until passed Date.
        /// </summary>
        /// <returns>The after now.</returns>
        /// <param name="value">Value.</param>
        public static int SecondsAfterNow(this DateTime value) {
            // Negative once the date has passed, and the fraction is dropped. It compares against
            // local Now, so value is read as local time.
            return (int) (value - DateTime.Now).TotalSeconds;
        }

        /// <summary>
        /// Converts a DateTime to a Unix timestamp. A local time is taken to UTC first; UTC and
        /// unspecified times count as they stand.
        /// </summary>
        /// <returns>The timestamp.</returns>
        /// <param name="value">Value.</param>
        public static int ToTimestamp(this DateTime value) {
            // The origin has Kind Unspecified, and Subtract ignores Kind, so only the ticks count.
            var origin = new DateTime(1970, 1, 1);
            var diff = (value.Kind == DateTimeKind.Local ? value.ToUniversalTime() : value).Subtract(origin);

            return (int) diff.TotalSeconds;
        }

        /// <summary>
        /// Converts seconds to a countdown string.
        /// </summary>
        /// <returns>The countdown string.</returns>
        /// <param name="seconds">Seconds.</param>
        /// <param name="hasHours">If set to <c>true</c> has hours.</param>
        public static string ToCountdownString(this int seconds, bool hasHours) {
            var strResult = new StringBuilder();

            if (hasHours)
            {
                // E.g. 3725 seconds gives "01:02:05". Without hours the minutes can pass 59: 3725
                // gives "62:05".
                int hours = seconds / 3600;
                seconds -= hours * 3600;

                // In "00:" the colon is a literal, so the separator comes out with the two-digit
                // number.
                strResult.Append(hours.ToString("00:"));
            }

            int minutes = seconds / 60;
            seconds -= minutes * 60;

            strResult.Append(minutes.ToString("00:"));
            strResult.Append(seconds.ToString("00"));

            return strResult.ToString();
        }
    }
}
