/*
 * Checks EnumHelper on a private enum: a member's Description text is returned as its description,
 * a member without one gives its own name, and the underlying value 1 maps back to Data.
 */
using System.ComponentModel;
using Jalvirio.Shared.Enumeration;
using Xunit;

namespace Fdm.Tests.JalvirioShared
{
    public class EnumHelperTests
    {
        private enum CmdEntries
        {
            [Description("3")] Header,
            Data
        }

        [Fact]
        public void DescriptionGivesTheFieldCountAsThePcwAdapterReadsIt()
        {
            Assert.Equal(3, int.Parse(EnumHelper.GetDescriptionByKey(CmdEntries.Header)));
            Assert.Equal("Data", EnumHelper.GetDescriptionByKey(CmdEntries.Data));
            Assert.Equal(CmdEntries.Data, EnumHelper.GetKeyByValue(typeof(CmdEntries), 1));
        }
    }
}
