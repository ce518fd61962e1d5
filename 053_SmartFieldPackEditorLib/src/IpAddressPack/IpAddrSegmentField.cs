namespace RenbeTra.SmartFieldPackEditor.IpAddressPack
{
	/// <summary>One byte (0-255) of an IP address; the field of segment n is named FieldName + n.</summary>
	public class IpAddrSegmentField : NumericField
	{
		public static readonly string FieldName = "ipaddrsegment";

		public IpAddrSegmentField(int segment)
			: base(FieldName + segment, 3, 0, 255)
		{
		}

		public override TextAlignments TextAlignment
		{
			get { return TextAlignments.Right; }
		}
	}
}
