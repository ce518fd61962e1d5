namespace Jalvirio.Fdm.Common.ArchivService.Export
{
    using System;

    /// <summary>
    /// defines the class for a DateTime column so we can use it in the GetDataObject function
    /// </summary>
    internal class DateTimeColumn
    {
        /// <summary>
        /// Gets or sets the <see cref="BaseReportTemplate.DateTimeEnum"/> indicates which part of the DateTime should be returned
        /// </summary>
        public BaseReportTemplate.DateTimeEnum ColumnType { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="DateTime" />.
        /// </summary>
        public DateTime DateTime { get; set; }
    }
}
