/*
 * Wraps one table cell value with display and status settings that callers set after construction.
 */
using System.Drawing;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.BusinessEntities.Templates
{
    public class TableValue : ITableValue
    {
        public TableValue(object value)
        {
            Value = value;
            // Tooltip starts empty, not null; BackColor, Precision and the other flags keep their
            // defaults (Color.Empty, zero, false).
            TooltipText = string.Empty;
            IsTimeStamp = false;
        }


        #region ITableValue Members

        public object Value { get; set; }

        public bool UseStyle { get; set; }

        public Color BackColor { get; set; }

        public byte Precision { get; set; }

        public string TooltipText { get; set; }

        public bool IsTimeStamp { get; set; }

        public bool IsAdditionalHour { get; set; }

        public bool IsInvalidChecksum { get; set; }

        #endregion
    }
}
