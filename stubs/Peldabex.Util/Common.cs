// Stand-in for the maker's utility library: culture-specific date text.
using System;
using System.Globalization;

namespace Peldabex.Util
{
    public static class Common
    {
        /// <summary>
        /// The date in the culture's long date pattern (en-US: "Friday, May 12, 2017"). Text that is
        /// not a date is returned unchanged.
        /// </summary>
        public static string GetParticularLanguageDateTimeString(CultureInfo culture, string dateTime)
        {
            DateTime value;
            if (DateTime.TryParse(dateTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
            {
                return value.ToString("D", culture);
            }
            return dateTime;
        }
    }
}
