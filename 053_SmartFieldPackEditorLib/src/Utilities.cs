using System.Drawing;
using System.Windows.Forms;

namespace RenbeTra.SmartFieldPackEditor
{
	internal static class Utilities
	{
		public const ControlStyles DoubleBufferStyle = ControlStyles.OptimizedDoubleBuffer;

		/// <summary>Draws a sunken 3D border with its light and dark sides swapped left to right.</summary>
		public static void DrawMirroredSunkenRect(Graphics graphics, Rectangle rect)
		{
			using (Bitmap bitmap = new Bitmap(rect.Width, rect.Height))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					ControlPaint.DrawBorder3D(g, new Rectangle(0, 0, rect.Width, rect.Height), Border3DStyle.Sunken);
				}
				bitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
				bitmap.MakeTransparent(Color.Transparent);
				graphics.DrawImage(bitmap, rect.X, rect.Y);
			}
		}
	}
}
