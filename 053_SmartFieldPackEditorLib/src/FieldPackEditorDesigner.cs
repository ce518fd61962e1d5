using System.Windows.Forms.Design;

namespace RenbeTra.SmartFieldPackEditor
{
	/// <summary>Designer of the editors: their height follows the font, so only the width is sized.</summary>
	internal class FieldPackEditorDesigner : ControlDesigner
	{
		public override SelectionRules SelectionRules
		{
			get
			{
				return SelectionRules.Visible | SelectionRules.Moveable | SelectionRules.LeftSizeable | SelectionRules.RightSizeable;
			}
		}
	}
}
