/*
 * Describes how one channel is drawn in a chart: line or not, colour, pen width, line style, and
 * value markers with their size and style. The sequence and data types are read-only, and line and
 * marker styles are plain integers.
 */
namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	using System;
	using System.Drawing;

	using Jalvirio.Fdm.Common.Interfaces.Enums;

	public interface IChannelFormatting : ICloneable, ITransferable<IChannelFormatting>
	{
		ChartSequenceType SequenceType { get; }

		ChannelDataType DataType { get; }

		bool IsLine { get; set; }

		Color Color { get; set; }

		int LinePenWidth { get; set; }

		int LineStyle { get; set; }

		bool DisplayValueMarks { get; set; }

		int MarksSize { get; set; }

		int MarkerStyle { get; set; }
	}
}
