/*
 * Renders the era of the owning pack's DateTime value using this field's custom format and the
 * pack's culture, with no editing logic of its own.
 */
using System;

namespace RenbeTra.SmartFieldPackEditor.DateTimePack
{
	public class EraField : SpecialDateTimeField
	{
		public static readonly string FieldName = "era";
		
		public EraField(string customFormat) 
			: base(FieldName, customFormat)
		{
		}

		public override string Text
		{
			get 
			{
				return ((DateTime)OwnerFieldPack.Value).ToString(CustomFormat, ((DateTimeFieldPack)OwnerFieldPack).CultureInfo);	
			}
		}
	}
}
