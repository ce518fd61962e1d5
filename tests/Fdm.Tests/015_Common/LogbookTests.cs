/*
 * Checks how logbooks are turned into bytes and back. The first test goes through
 * LogbookDatabaseWrapper, which stores a diagnostics logbook as bytes together with its type,
 * category, flags, number and a CRC-32 of those bytes, and rebuilds the logbook from type and
 * bytes. The other tests feed entries built by Entry into each logbook type's ReadBinaryData. They
 * check that a serialized block of the wrong type is refused with SerializationException, while
 * matching blocks and their lists are read back.
 */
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
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Xunit;

namespace Fdm.Tests.BusinessEntities
{
  [Collection("BusinessEntities")] // one at a time: the first EventLogger.Instance of Jalvirio.Shared is not thread-safe
  public class LogbookTests
  {
    [Fact]
    public void LogbookIsStoredAsBytesWithCategoryAndChecksumAndReadBack()
    {
      // Category 'M' maps to LogbookCategory.Maintenance, and the true passed with the block maps
      // to the DaylightSavingTime flag, as the assertions below check.
      var block = new DiagBlock { TimeStamp = new DateTime(2024, 5, 1), DiagnosisCategory = 'M', DiagnosisNumber = 42, ShortDescription = "Clean sensor" };
      var wrapper = new LogbookDatabaseWrapper(new DiagnosticsLogbook(block.TimeStamp, true, block));

      Assert.Equal((short)LogbookType.DiagnosticsLogbook, wrapper.LogbookType);
      Assert.Equal((short)LogbookCategory.Maintenance, wrapper.Category);
      Assert.Equal((short)BlockFlags.DaylightSavingTime, wrapper.Flags);
      Assert.Equal(42, wrapper.Number);
      // The checksum is the CRC-32 of the stored bytes cast to a signed int, so a CRC above
      // int.MaxValue comes out negative.
      Assert.Equal((int)Crc32.Compute(wrapper.LogbookData), wrapper.Checksum);

      var read = Assert.IsAssignableFrom<IDiagnosticsLogbook>(LogbookDatabaseWrapper.CreateLogbookFromByteArray(wrapper.LogbookType, wrapper.LogbookData));
      Assert.Equal("Clean sensor", read.DiagnosticsBlock.ShortDescription);

      // A valid BinaryFormatter stream of an unrelated type, which CreateLogbookFromByteArray
      // refuses with DatabaseException instead of returning it.
      var foreign = new MemoryStream();
      new BinaryFormatter().Serialize(foreign, new Version(1, 0));
      Assert.Throws<DatabaseException>(() => LogbookDatabaseWrapper.CreateLogbookFromByteArray(wrapper.LogbookType, foreign.ToArray()));
    }

    /// <summary>The bytes of a logbook entry as WriteBinaryData writes them (format 1): each part a count, or a block serialized behind its length.</summary>
    private static BinaryReader Entry(params object[] parts)
    {
      var stream = new MemoryStream();
      var writer = new BinaryWriter(stream);
      // Format byte 1, a zero byte, the entry time in DateTime.ToBinary form and a false flag come
      // before the parts.
      writer.Write((byte)1);
      writer.Write((byte)0);
      writer.Write(new DateTime(2024, 5, 1).ToBinary());
      writer.Write(false);
      foreach (var part in parts)
      {
        // An int part is written as a raw 4-byte count of the blocks that follow; any other part
        // is a BinaryFormatter stream preceded by its length.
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
      // Rewound so ReadBinaryData starts at the entry's first byte.
      stream.Position = 0;
      return new BinaryReader(stream);
    }

    [Theory]
    [InlineData(typeof(HardwareLogbook))]
    [InlineData(typeof(VersionLogbook))]
    [InlineData(typeof(DiagnosticsLogbook))]
    [InlineData(typeof(AnalysatorEventLogbook))]
    [InlineData(typeof(ProgramLogbook))]
    [InlineData(typeof(CalibrationLogbook))]
    [InlineData(typeof(AnalyzerCalibrationLogbook))]
    public void LogbookEntryWhoseBlockHoldsAnotherType_IsRefusedBeforeItIsBuilt(Type logbookType)
    {
      var logbook = (ILogbook)Activator.CreateInstance(logbookType);
      // The entry's first block is a Version, which none of these logbook types expects there.
      Assert.Throws<SerializationException>(() => logbook.ReadBinaryData(Entry(new Version(1, 0))));
    }

    [Fact]
    public void CalibrationLogbooks_ReadBackTheirUnitsAndListedValues_AndRefuseAnotherTypeInALaterBlock()
    {
      var dataSet = new CalDataSetBlock { SampleName = "S1", DataSetUnit = UnitId.Ppm };
      dataSet.DataSetBlockValues.Add(new CalDataSetBlockValue { Value = 1.5f, NominalValue = 2f });
      var addition = new CalStandardAdditionBlock { Volume = 3f };
      addition.Values.Add(new CalStandardAdditionBlockValue { Concentration = 5f, ConcentrationUnit = UnitId.Ppm });
      var calibration = new CalibrationLogbook();
      // The ints are list counts: one result block, a zero count, one data set, one standard
      // addition and a closing zero, as the Single() calls below confirm.
      calibration.ReadBinaryData(Entry(new CalBaseBlock { SensorSerialNumber = "SEN-1" }, 1, new CalResultBlock { ResultUnit = UnitId.Ppm }, 0, 1, dataSet, 1, addition, 0));
      Assert.Equal("SEN-1", calibration.CalibrationBlock.SensorSerialNumber);
      Assert.Equal(UnitId.Ppm, calibration.CalibrationEvents.Single().ResultUnit);
      Assert.Equal(UnitId.Ppm, calibration.DataSets.Single().DataSetUnit);
      Assert.Equal(2f, calibration.DataSets.Single().DataSetBlockValues.Single().NominalValue);
      Assert.Equal(UnitId.Ppm, calibration.StandardAdditions.Single().Values.Single().ConcentrationUnit);

      var analyzer = new AnalyzerCalibrationLogbook();
      analyzer.ReadBinaryData(Entry(new AnalyzerCalBaseBlock { MainValue = "NO3" }, 1, new AnalyzerCalResultBlock { ResultUnit = UnitId.Ppm }, 0, 1, new AnalyzerCalPointBlock { NominalValue = 1.1f }));
      Assert.Equal("NO3", analyzer.BaseBlock.MainValue);
      Assert.Equal(UnitId.Ppm, analyzer.ResultBlocks.Single().ResultUnit);
      Assert.Equal(1.1f, analyzer.PointBlocks.Single().NominalValue);

      // The base block and the counts 0, 0, 1 are valid, so the Version sits where the first
      // data-set block is expected and is refused there.
      Assert.Throws<SerializationException>(() => new CalibrationLogbook().ReadBinaryData(Entry(new CalBaseBlock(), 0, 0, 1, new Version(1, 0), 0, 0)));
    }
  }
}
