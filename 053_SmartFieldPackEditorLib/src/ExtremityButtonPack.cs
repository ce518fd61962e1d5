using System.Drawing;

namespace RenbeTra.SmartFieldPackEditor
{
	/// <summary>
	/// Pack of the buttons (up-down, drop-down, text box, custom buttons) kept at the right side of the editor.
	/// </summary>
	public class ExtremityButtonPack : FieldPack
	{
		public static readonly string FieldPackName = "ExtremityButton";

		public ExtremityButtonPack()
		{
			Name = FieldPackName;
			Anchored = true;
			IsValued = false;
			Tabable = false;
			SeparatorWidth = 0;
		}

		public override void RepositionFields(Graphics graphics, Rectangle availableRect)
		{
			int width = 0;
			foreach (Field field in this)
				width += field.GetSize(graphics).Width;

			int x = availableRect.Right - width;
			foreach (Field field in this)
			{
				Size size = field.GetSize(graphics);
				field.CurrentlyDisplayedAtRect = new Rectangle(x, 0, size.Width, OwnerEditor.ClientSize.Height);
				x += size.Width;
			}

			CurrentlyDisplayedAtRect = new Rectangle(availableRect.Right - width, 0, width, OwnerEditor.ClientSize.Height);
		}
	}
}
