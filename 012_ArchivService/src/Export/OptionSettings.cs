/*
 * Plain mutable holder for export choices, with flags for header, status, limit and quoting, plus
 * the time format and column separator, which callers set before use.
 */
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.ArchivService.Export
{
    /// <summary>
    /// Has no constructor, so each bool starts false and each enum property starts at its zero
    /// value until set.
    /// </summary>
    internal class OptionSettings
    {
        public bool GenerateHeader { get; set; }
        public bool ExportStatusInformation { get; set; }
        public bool ExportLimitInformation { get; set; }
        public bool DateTimeToDifferentColumns { get; set; }
        public TimeFormatTypes TimeFormat { get; set; }
        public ColumnSeparatorTypes ColumnSeperator { get; set; }
        public bool UseCommaDigit { get; set; }
        public bool UseInvertedCommaValues { get; set; }
        public bool TextInInvertedCommas { get; set; }
    }
}
