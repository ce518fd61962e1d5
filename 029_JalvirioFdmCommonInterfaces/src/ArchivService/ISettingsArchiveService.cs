using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.Interfaces.ArchivService
{
  public interface ISettingsArchiveService
  {
    /// <summary>
    /// Starts an export of FDM settings
    /// </summary>
    /// <param name="options">options to customize export</param>
    /// <param name="progress">progress handler</param>
    /// <param name="cancellationToken">cancellation token</param>
    void ExportSettings(ExportSettingsOptions options, ISettingsProgress progress, CancellationToken cancellationToken);

    /// <summary>
    /// Starts import of settings
    /// </summary>
    /// <param name="options">options to customize import</param>
    /// <param name="progress">progress handler</param>
    /// <param name="cancellationToken">cancellation token</param>
    void ImportSettings(ImportSettingsOptions options, ISettingsProgress progress, CancellationToken cancellationToken);

    /// <summary>
    /// Starts reading of host names device configurations in the import files
    /// </summary>
    /// <param name="fileNames">all fda export files</param>
    /// <param name="progress">progress</param>
    /// <param name="cancellationToken">cancellation token</param>
    void ReadHostNamesFromImportFiles(IList<string> fileNames, IReadHostNamesProgress progress, CancellationToken cancellationToken);
  }
}
