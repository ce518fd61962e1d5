/*
 * Checks that a licensing string resource has its expected text and that an image resource and a
 * branding icon resource both load.
 */
using Xunit;

namespace Fdm.Tests.CommonResources
{
  public class ResourcesTests
  {
    [Fact]
    public void ResourceClassesReadStringsAndImagesFromTheEmbeddedResources()
    {
      Assert.Equal("Unable to find {0}, please enter the correct SoftwareId.", Jalvirio.Fdm.Common.Resources.Licensing.Resources.EnterSoftwareId);
      Assert.NotNull(Jalvirio.Fdm.Common.Resources.Properties.Resources.forbidden);
      Assert.NotNull(EH.Fdm.Common.Branding.Properties.Resources.ApplicationIcon);
    }
  }
}
