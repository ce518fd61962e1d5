/*
 * Checks that a visualization template keeps its name and both printer settings when
 * BinaryFormatter serializes it into a memory stream and reads it back. The settings properties
 * come back as a type that must be cast to PrinterSettings before their fields can be read.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Xunit;

namespace Fdm.Tests.BusinessEntities
{
  [Collection("BusinessEntities")] // one at a time: the first EventLogger.Instance of Jalvirio.Shared is not thread-safe
  public class TemplateSerializationTests
  {
    [Fact]
    public void TemplateKeepsItsPrinterSettingsThroughTheFastSerializer()
    {
      var template = new VisualizationTemplate(AnalysisType.Graph) { Name = "Boiler" };
      // Copies, margin and audit trail are given non-default values, so a field lost in the round
      // trip shows up in the asserts.
      template.PrinterSetting = new PrinterSettings { Name = "Office", NumberOfCopies = 3, LeftMargin = 1.5, PrintAuditTrail = true };
      template.PdfSetting = new PrinterSettings { Name = "Pdf", NumberOfCopies = 1 };

      var formatter = new BinaryFormatter();
      VisualizationTemplate copy;
      using (var stream = new MemoryStream())
      {
        formatter.Serialize(stream, template);
        // The stream is rewound first, because after Serialize its position is at the end, where
        // Deserialize would find nothing to read.
        stream.Position = 0;
        copy = (VisualizationTemplate)formatter.Deserialize(stream);
      }

      var printer = (PrinterSettings)copy.PrinterSetting;
      Assert.Equal("Boiler", copy.Name);
      Assert.Equal("Office", printer.Name);
      Assert.Equal(3, printer.NumberOfCopies);
      Assert.Equal(1.5, printer.LeftMargin);
      Assert.True(printer.PrintAuditTrail);
      Assert.Equal("Pdf", ((PrinterSettings)copy.PdfSetting).Name);
    }
  }
}
