/*
 * Edits the minutes of a latitude or longitude as a field from 0 to 59. In fixed-width mode it is
 * shown zero-padded to two digits, except while being typed.
 */
using System.Windows.Forms;

namespace RenbeTra.SmartFieldPackEditor.LatitudeLongitude
{
	public class LatLongMinuteField : NumericField
	{
		public static readonly string FieldName = "latlongminute";
		public LatLongMinuteField() : base(FieldName, 2, 0, 59)
		{
		}

		public override string Text
		{
			get 
			{ 
				if (EditionInProgress || !OwnerFieldPack.FixedWidth)
					return base.Text;
				return string.Format("{0:00}", Value);
			}
		}
	}
}
