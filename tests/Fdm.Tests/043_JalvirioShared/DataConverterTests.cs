/*
 * Checks that the float-array and IP-address converters turn a byte array of the wrong length into
 * empty text in decimal and hex format rather than throwing.
 */
using System;
using System.Linq;
using Jalvirio.Shared.DataConverter;
using Xunit;

namespace Fdm.Tests.JalvirioShared
{
    public class DataConverterTests
    {
        [Fact]
        public void AnInputThatFailsValidationGivesEmptyTextInsteadOfThrowing()
        {
            // Each float gives four bytes, so this array is 16 bytes, and the format-less ToString
            // joins the four values with '|'.
            byte[] fourFloats = new[] { 1f, 2f, 3f, 4f }.SelectMany(BitConverter.GetBytes).ToArray();
            Assert.Equal("1|2|3|4", new JalvirioFloatArray(fourFloats, false).ToString());

            // Eight bytes hold only two floats, and the converter marks that as invalid.
            JalvirioFloatArray twoFloats = new JalvirioFloatArray(new byte[8], false);
            Assert.False(twoFloats.IsValid);
            Assert.Equal(string.Empty, twoFloats.ToString(ValueFormat.Dec));
            Assert.Equal(string.Empty, twoFloats.ToString(ValueFormat.Hex));

            Assert.Equal("192.168.0.1", new JalvirioIPAddress(new byte[] { 192, 168, 0, 1 }, false).ToString());
            // Three bytes are one short of an IPv4 address, so both formats give empty text.
            JalvirioIPAddress threeBytes = new JalvirioIPAddress(new byte[3], false);
            Assert.Equal(string.Empty, threeBytes.ToString(ValueFormat.Dec));
            Assert.Equal(string.Empty, threeBytes.ToString(ValueFormat.Hex));
        }
    }
}
