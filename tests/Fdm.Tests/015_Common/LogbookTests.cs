using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using AutoRanging;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Xunit;

namespace Fdm.Tests.BusinessEntities
{
  [Collection("BusinessEntities")] // one at a time: the first EventLogger.Instance of Jalvirio.Shared is not thread-safe
  public class LogbookTests
  {
    [Fact]
    public void LogbookIsStoredAsBytesWithCategoryAndChecksumAndReadBack()
    {
      var block = new DiagBlock { TimeStamp = new DateTime(2024, 5, 1), DiagnosisCategory = 'M', DiagnosisNumber = 42, ShortDescription = "Clean sensor" };
      var wrapper = new LogbookDatabaseWrapper(new DiagnosticsLogbook(block.TimeStamp, true, block));

      Assert.Equal((short)LogbookType.DiagnosticsLogbook, wrapper.LogbookType);
      Assert.Equal((short)LogbookCategory.Maintenance, wrapper.Category);
      Assert.Equal((short)BlockFlags.DaylightSavingTime, wrapper.Flags);
      Assert.Equal(42, wrapper.Number);
      Assert.Equal((int)Crc32.Compute(wrapper.LogbookData), wrapper.Checksum);

      var read = Assert.IsAssignableFrom<IDiagnosticsLogbook>(LogbookDatabaseWrapper.CreateLogbookFromByteArray(wrapper.LogbookType, wrapper.LogbookData));
      Assert.Equal("Clean sensor", read.DiagnosticsBlock.ShortDescription);
    }

    /// <summary>The bytes of a logbook entry as WriteBinaryData writes them (format 1): each part a count, or a block serialized behind its length.</summary>
    private static BinaryReader Entry(params object[] parts)
    {
      var stream = new MemoryStream();
      var writer = new BinaryWriter(stream);
      writer.Write((byte)1);
      writer.Write((byte)0);
      writer.Write(new DateTime(2024, 5, 1).ToBinary());
      writer.Write(false);
      foreach (var part in parts)
      {
        if (part is int)
        {
          writer.Write((int)part);
          continue;
        }
        var block = new MemoryStream();
        new BinaryFormatter().Serialize(block, part);
        writer.Write((int)block.Length);
        writer.Write(block.ToArray());
      }
      stream.Position = 0;
      return new BinaryReader(stream);
    }

    [Theory]
    [InlineData(typeof(AnalysatorEventLogbook))]
    [InlineData(typeof(AnalyzerCalibrationLogbook))]
    public void LogbookEntryWhoseBlockHoldsAnotherType_IsRefusedBeforeItIsBuilt(Type logbookType)
    {
      var logbook = (ILogbook)Activator.CreateInstance(logbookType);
      Assert.Throws<SerializationException>(() => logbook.ReadBinaryData(Entry(new Version(1, 0))));
    }
  }
}
