/*
 * Checks that EmailAddressesCondition, built with a limit of two, accepts only strings holding at
 * most two valid addresses.
 */
using Jalvirio.Fdm.Common.SharedUserInterfaces.Conditions;
using Xunit;

namespace Fdm.Tests.SharedUserInterfaces
{
  public class ConditionTests
  {
    [Fact]
    public void EmailReceiversMustAllBeAddressesAndNotTooMany()
    {
      var twoAtMost = new EmailAddressesCondition(2);

      Assert.True(twoAtMost.Matches("a@example.org; b@example.org", null));
      // Commas, empty entries between separators and trailing blanks are expected to be skipped,
      // which leaves two addresses.
      Assert.True(twoAtMost.Matches("a@example.org,,b@example.org ", null));
      Assert.False(twoAtMost.Matches("a@example.org;b@example.org;c@example.org", null));
      Assert.False(twoAtMost.Matches("a@example.org;not an address", null));
      // A string of only separators and spaces yields no address at all and is rejected.
      Assert.False(twoAtMost.Matches(" ; ", null));
      // A value that is not a string is rejected.
      Assert.False(twoAtMost.Matches(42, null));
    }
  }
}
