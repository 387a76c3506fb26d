using System;
using Calranex.UnityConnection.OdbcSdk;

namespace Calranex.UnityConnection.Utilities
{
    /// <summary>
    /// Maps the short language names the server stores to their language ids.
    /// </summary>
    public static class LanguageHelper
    {
        /// <summary>
        /// Returns the id of a ShortLanguageNames name, ignoring case, or -1 when the name is unknown.
        /// </summary>
        public static int GetLanguageIdFromShortName(string pShortName)
        {
            ShortLanguageNames language;
            if (string.IsNullOrEmpty(pShortName) || !Enum.TryParse(pShortName.Trim(), true, out language) || !Enum.IsDefined(typeof(ShortLanguageNames), language))
            {
                return -1;
            }
            return (int)language;
        }
    }
}
