/*
 * Checks that the program's Main returns zero when given no arguments.
 */
using Xunit;

namespace Fdm.Tests.CheckDomainAdminRights
{
  public class ProgramTests
  {
    [Fact]
    public void MainReturnsZero()
    {
      Assert.Equal(0, global::CheckDomainAdminRights.Program.Main(new string[0]));
    }
  }
}
