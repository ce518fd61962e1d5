namespace Jalvirio.Fdm.Common.PrintService.ProgramLogbook
{
    /// <summary>
    /// Compares ILogbook entries. Primary: timestamp. Secondary: Program block sequence number.
    /// </summary>
    internal class ProgramLogbookComparer : System.Collections.Generic.IComparer<Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer.IProgramLogbook>
    {
        /// <summary>
        /// Compares ILogbook entries. Primary: timestamp. Secondary: Program block sequence number.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>
        /// A signed integer that indicates the relative order of the entries.
        /// </returns>
        public int Compare(Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer.IProgramLogbook x, Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer.IProgramLogbook y)
        {
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            int comparer = x.Timestamp.CompareTo(y.Timestamp);
            if (comparer != 0)
            {
                return comparer;
            }

            comparer = x.ProgramBlock.SequenceNumber.CompareTo(y.ProgramBlock.SequenceNumber);
            if (comparer != 0)
            {
                return comparer;
            }

            comparer = x.ProgramBlock.BlockType.CompareTo(y.ProgramBlock.BlockType);
            if (comparer != 0)
            {
                return comparer;
            }

            return string.Compare(x.Message, y.Message, System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
