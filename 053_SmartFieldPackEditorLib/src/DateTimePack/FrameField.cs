/*
 * Displays a frame number within a second, from zero up to the frame rate minus one. A format
 * starting with 'V' shows the plain number with base sizing; otherwise the number is zero-padded,
 * and in fixed-width packs a width is measured once and cached.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenbeTra.SmartFieldPackEditor.DateTimePack
{
	public class FrameField : DateTimeField
	{
		public static readonly string FieldName = "frame";

		//------------------
		// Custom Members
		//------------------

		private double _framesPerSecond;
		/// <summary>
		/// Kept unrounded. The base gets the digit count of the truncated rate and the rounded rate
		/// minus one as maximum, so 29.97 gives frames 0 to 29 in 2 digits.
		/// </summary>
		public double FramesPerSecond
		{
			get
			{
				return _framesPerSecond;
			}
		}


		//------------------
		// Constructor
		//------------------

		public FrameField(string customFormat, double framesPerSecond) : base(FieldName, customFormat, ((int)framesPerSecond).ToString().Length, 0, (int)(System.Math.Round(framesPerSecond))-1)
		{
			_framesPerSecond = framesPerSecond;
		}


		//------------------------------------------------
		// Text alignment
		//------------------------------------------------

		public override Field.TextAlignments TextAlignment
		{
			get
			{
				return TextAlignments.Left;
			}
		}


		//------------------------------------------------
		// Computes size depending on maximum displayed
		// value
		//------------------------------------------------

		public override Size GetSize(Graphics graphics)
		{
			if ( !OwnerFieldPack.FixedWidth || CustomFormat[0] == 'V' )
				return base.GetSize(graphics);

			// Measures MaxChars zeros once, then reuses MaxSize.
			if ( MaxSize == Size.Empty && CustomFormat[0] == 'v' )
				MaxSize = GetSize( graphics,new string('0',MaxChars) );

			return MaxSize;
		}


		//------------------
		// GetText
		//------------------
		//
		// Returns the string associated to a value

		public override string GetText(object value)
		{
			if ( CustomFormat[0] == 'V' )
				return value.ToString();

			// Pads to MaxChars, e.g. 5 with two digits gives "05".
			string format = new string('0',MaxChars);
			format = "{0:"+format+"}";

			return String.Format(format,((int)value));
		}


		//------------------
		// Text
		//------------------
		//
		// Text representation of the field according
		// to the custom format and/or the edition
		// in progress

		public override string Text
		{
			get
			{
				// While editing, shows typed input, not the formatted value.
				if ( EditionInProgress )
					return base.Text;

				return GetText(Value);
			}
		}
	}
}
