/*
 * Hands out colors from a fixed palette of 40 entries, in order, and wraps back to the first after
 * the last. Each instance keeps its own position, and ResetColorIndex restarts its sequence.
 */
using System.Drawing;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
	public class PredefinedColors
	{
		/// <summary>
		/// Shared by all instances and never reassigned; its length sets how many calls pass before
		/// colors repeat.
		/// </summary>
		private static readonly Color[] Colors =
			{
				Color.FromArgb(59, 125, 211)
				, Color.FromArgb(211, 149, 55)
				, Color.FromArgb(211, 60, 10)
				, Color.FromArgb(5, 100, 146)
				, Color.FromArgb(0, 128, 0)
				, Color.FromArgb(26, 59, 105)
				, Color.FromArgb(211, 187, 107)
				, Color.FromArgb(19, 150, 211)
				, Color.FromArgb(202, 107, 75)
				, Color.FromArgb(0, 91, 211)
				, Color.FromArgb(211, 182, 118)
				, Color.FromArgb(70, 87, 112)
				, Color.FromArgb(211, 161, 148)
				, Color.FromArgb(211, 121, 10)
				, Color.FromArgb(120, 147, 190)
				, Color.FromArgb(128, 128, 128)
				, Color.FromArgb(0, 0, 212)
				, Color.FromArgb(128, 0, 128)
				, Color.FromArgb(0, 211, 0)
				, Color.FromArgb(212, 0, 212)
				, Color.FromArgb(0, 128, 128)
				, Color.FromArgb(212, 212, 0)
				, Color.FromArgb(191, 191, 191)
				, Color.FromArgb(0, 212, 212)
				, Color.FromArgb(0, 0, 128)
				, Color.FromArgb(128, 0, 0)
				, Color.FromArgb(212, 0, 0)
				, Color.FromArgb(128, 128, 0)
				, Color.FromArgb(192, 192, 192)
				, Color.FromArgb(255, 99, 71)
				, Color.YellowGreen
				, Color.Crimson
				, Color.Aquamarine
				, Color.DarkViolet
				, Color.CadetBlue
				, Color.Orchid
				, Color.SeaGreen
				, Color.DarkBlue
				, Color.Orange
				, Color.LightSlateGray
			};

		/// <summary>
		/// Counts calls to GetNextColor since creation or the last reset, starting at 0.
		/// </summary>
		private int _colorIndex;
	
		public Color GetNextColor()
		{
			// Uses the index and then increments it; the modulo maps it onto the palette, e.g. the
			// 41st call has index 40, and 40 % 40 = 0 returns the first color again.
			return Colors[_colorIndex++ % Colors.Length];
		}

		public void ResetColorIndex()
		{
			_colorIndex = 0;
		}
	}
}
