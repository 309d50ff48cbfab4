// Stand-in for the maker's utility library: format checks of user input.
// They only check the shape of the text; they never decide whether a code is a valid licence.
using System.Text.RegularExpressions;

namespace Peldabex.Util
{
    public static class Verify
    {
        /// <summary>
        /// name@domain.tld: no spaces, one '@', a dot in the domain part.
        /// </summary>
        public static bool IsEmail(string text)
        {
            return text != null && Regex.IsMatch(text, @"^[^@\s]+@[^@\s]+\.[^@\s.]+$");
        }

        /// <summary>
        /// One or more groups of letters and digits separated by single '-', e.g. "ABCD-1234-EF56".
        /// </summary>
        public static bool IsRegistrationCode(string text)
        {
            return text != null && Regex.IsMatch(text, @"^[A-Za-z0-9]+(-[A-Za-z0-9]+)*$");
        }
    }
}
