/*
 * Gives the form designer a control that can be selected and moved but not resized, because the
 * rules include no sizing flags.
 */
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace RenbeTra.SmartFieldPackEditor.DateTimePack
{
	internal class MonthCalendarDesigner : ControlDesigner
	{
		public override SelectionRules SelectionRules
		{
			get
			{
				return SelectionRules.Visible | SelectionRules.Moveable;
			}
		}
	}
}
