/*
 * Shows the time zone by formatting the owner pack's whole DateTime with this field's custom
 * format and the pack's culture.
 */
namespace RenbeTra.SmartFieldPackEditor.DateTimePack
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;

    public class TimeZoneField : SpecialDateTimeField
    {
        public static readonly string FieldName = "timezone";

        

        public TimeZoneField(string customFormat)
            : base(FieldName, customFormat)
        {
        }

        public override string Text
        {
            get
            {

                // Fails with InvalidCastException unless the owner is a DateTimeFieldPack holding
                // a DateTime value.
                return ((DateTime)OwnerFieldPack.Value).ToString(CustomFormat, ((DateTimeFieldPack)OwnerFieldPack).CultureInfo);

            }
        }
    }
}
