using System.Xml.Serialization;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.OptionService;

namespace Jalvirio.Fdm.Common.OptionService
{
    /// <summary>
    /// Class that stores all settings for the Csv-Export function.
    /// </summary>
    [XmlRoot("CsvExportOptions", IsNullable = false)]
    public class CsvExportOptions : ICsvExportOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CsvExportOptions"/> class.
        /// </summary>
        public CsvExportOptions()
        {
            GenerateHeader = true;
            ValuesInInvertedCommas = false;
            TextInInvertedCommas = false;
            ExportStatusInformation = true;
            ExportLimitInformation = true;
            DateTimeToDifferentColumns = true;
            ColumnSeparator = ColumnSeparatorTypes.Comma;
            DecimalCharacter = DecimalCharacterTypes.Point;
            TimeFormat = TimeFormatTypes.Invariant;
        }
        /// <summary>
        /// Gets or sets a value indicating whether header information should be exported with event, limit or data tables.
        /// </summary>
        /// <value><c>true</c> if header information should be exported; otherwise, <c>false</c>.</value>
        [XmlElement("GenerateHeader", IsNullable = false)]
        public bool GenerateHeader { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether values should be in inverted commas.
        /// </summary>
        /// <value>
        /// <c>true</c> if values should be in inverted commas; otherwise, <c>false</c>.
        /// </value>
        [XmlElement("ValuesInInvertedCommas", IsNullable = false)]
        public bool ValuesInInvertedCommas { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether text column values should be in inverted commas.
        /// </summary>
        /// <value>
        /// <c>true</c> if text column values should be in inverted comma; otherwise, <c>false</c>.
        /// </value>
        [XmlElement("TextInInvertedCommas", IsNullable = false)]
        public bool TextInInvertedCommas { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether status information should be exported.
        /// </summary>
        /// <value>
        /// <c>true</c> if status information should be exported; otherwise, <c>false</c>.
        /// </value>
        [XmlElement("ExportStatusInformation", IsNullable = false)]
        public bool ExportStatusInformation { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether limit information should be exported.
        /// </summary>
        /// <value><c>true</c> if limit information should be exported; otherwise, <c>false</c>.</value>
        [XmlElement("ExportLimitInformation", IsNullable = false)]
        public bool ExportLimitInformation { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether date and time should be exported to different columns.
        /// </summary>
        /// <value>
        /// <c>true</c> if date and time should be exported to different columns; otherwise, <c>false</c>.
        /// </value>
        [XmlElement("DateTimeToDifferentColumns", IsNullable = false)]
        public bool DateTimeToDifferentColumns { get; set; }
        /// <summary>
        /// Gets or sets the column separator.
        /// </summary>
        /// <value>The column separator.</value>
        [XmlElement("ColumnSeparator", IsNullable = false)]
        public ColumnSeparatorTypes ColumnSeparator { get; set; }
        /// <summary>
        /// Gets or sets the decimal character.
        /// </summary>
        /// <value>The decimal character.</value>
        [XmlElement("DecimalCharacter", IsNullable = false)]
        public DecimalCharacterTypes DecimalCharacter { get; set; }
        /// <summary>
        /// Gets or sets the time format.
        /// </summary>
        /// <value>The time format.</value>
        [XmlElement("TimeFormat", IsNullable = false)]
        public TimeFormatTypes TimeFormat { get; set; }
    }
}
