using System.Globalization;
using System.Linq;
using System.Text;
using VaultProcessor.BLL;

namespace Calvino.EnterpriseLibrary
{
    public static class StringUtil
    {
        /// <summary>The value as GlobalMethods.FormatStringForDatabase stores it: trimmed, blank as null.</summary>
        public static string ToStringForDatabase(this string value)
        {
            return GlobalMethods.FormatStringForDatabase(value);
        }

        /// <summary>The value with its accents taken off the letters (é as e).</summary>
        public static string ToStringNoDiacritics(this string value)
        {
            if (value == null)
            {
                return null;
            }
            var letters = value.Normalize(NormalizationForm.FormD).Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark);
            return new string(letters.ToArray()).Normalize(NormalizationForm.FormC);
        }
    }
}
