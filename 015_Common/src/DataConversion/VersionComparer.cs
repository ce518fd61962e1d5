namespace Jalvirio.Fdm.Common.BusinessEntities.DataConversion
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Comparer to compare device (FW) version strings such as 3.2.5 or 3.2.5_custom.
    /// Only the three leading numbers are compared; any suffix after them is ignored.
    /// 
    /// Two strings that do not match the version format are equal; a string that does not
    /// match the version format is ordered after one that does.
    /// </summary>
    public class VersionComparer : IComparer<string>
    {
        private static readonly Regex m_versionRegex = new Regex(@"^(\d+)\.(\d+)\.(\d+)(?:\D.*$)?");

        /// <summary>
        /// Versions string should have format 3.2.5 or 3.2.5_customversion.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public int Compare(string x, string y)
        {
            bool xNoVersion = true;
            bool yNoVersion = true;

            Match xMatch = null;
            Match yMatch = null;

            if (x != null)
            {
                xMatch = m_versionRegex.Match(x);
                xNoVersion = !xMatch.Success;
            }

            if (y != null)
            {
                yMatch = m_versionRegex.Match(y);
                yNoVersion = !yMatch.Success;
            }

            // 0 if both version strings do not match the expected pattern
            if (xNoVersion && yNoVersion)
            {
                return 0;
            }

            if (yNoVersion)
            {
                return -1;
            }

            if (xNoVersion)
            {
                return 1;
            }

            var compareResult = CompareMatchingGroups(xMatch.Groups, yMatch.Groups);
            return compareResult;
        }

        private static int CompareMatchingGroups(GroupCollection xGroups, GroupCollection yGroups)
        {
            int maxGroups = Math.Max(xGroups.Count, yGroups.Count);

            // ignore full match group (Group[0])
            for (int i = 1; i < maxGroups; ++i)
            {
                // shorter matching group is always lower
                if (xGroups.Count == i)
                {
                    return -1;
                }

                if (yGroups.Count == i)
                {
                    return 1;
                }

                int xValue = Int32.Parse(xGroups[i].Value);
                int yValue = Int32.Parse(yGroups[i].Value);

                var currentCompareResult = xValue - yValue;

                if (currentCompareResult != 0)
                {
                    return currentCompareResult;
                }
            }

            return 0;
        }
    }
}
