using System.Text.RegularExpressions;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
    /// <summary>
    /// This class handles user input in a text entry, which shall be used as a filter for any listview etc.
    /// </summary>
    public class TextFilter
    {
        /// <summary>
        /// This rule will be applied to the filter expression passed by user (for some text items, which shall be displayed in a list view): 
        /// any asterisk sign - if contained in filter expression - will match any sequence of characters, any questionmark sign - if contained in filter expression - will match any single character
        /// </summary>
        /// <param name="filterExpression"></param>
        /// <param name="textToMatch"></param>
        /// <returns></returns>
        public static bool MatchText(string filterExpression, string textToMatch)
        {
            var rg = new Regex(@"^" + Regex.Escape(filterExpression).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);

            return rg.IsMatch(textToMatch);
        }
    }
}
