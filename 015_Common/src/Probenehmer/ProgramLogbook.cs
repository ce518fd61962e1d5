/*
 * Turns a program block into a logbook entry that can show a readable, localized text and can be
 * stored as a binary record. The block passed to the constructor, or restored by ReadBinaryData,
 * is the state every other member reads. Message switches on the block's type and hands it to one
 * private formatter per kind of configuration, sample, stop or generic event. Each formatter casts
 * the block to its matching interface and builds labelled lines. WriteBinaryData and
 * ReadBinaryData are a matched pair: a fixed header followed by a length-prefixed serialized copy
 * of the block, so both must keep the same field order.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Probenehmer
{
  using System;
  using System.Globalization;
  using System.IO;
  using System.Runtime.Serialization.Formatters.Binary;
  using System.Text;

  using Jalvirio.Fdm.Common.BusinessEntities.Helper;
  using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
  using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
  using Jalvirio.Fdm.Common.Interfaces.Enums;
  using Jalvirio.Fdm.Common.Resources.BusinessEntities;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;

  using AutoRanging;

  /// <summary>
	/// Defines the <see cref="ProgramLogbook"/> class.
	/// </summary>
	public class ProgramLogbook : IProgramLogbook
	{
		/// <summary>
		/// Defines the FdmVersionNumber.
		/// </summary>
		private const byte FdmVersionNumber = 0;

    /// <summary>
    /// Initializes a new instance of the <see cref="ProgramLogbook"/> class.
    /// </summary>
    public ProgramLogbook()
    {
    }

    /// <summary>
		/// Initializes a new instance of the <see cref="ProgramLogbook"/> class.
		/// </summary>
		/// <param name="programInformation">The program<see cref="IProgramBlock"/>.</param>
		public ProgramLogbook(IProgramBlock programInformation)
    {
      // The block is the only source for Message and for the serialized payload.
      // programInformation must not be null, because its TimeStamp is read right away.
      this.ProgramBlock = programInformation;

      // These values are copied out of the block so the entry carries them as its own header
      // fields. WriteBinaryData writes them ahead of the serialized block, and ReadBinaryData
      // restores them from there.
      this.Timestamp = programInformation.TimeStamp;
      this.DaylightSavingTime = programInformation.DaylightSavingTime;
    }

    /// <summary>
    /// Gets the DatabaseId.
    /// </summary>
    public long DatabaseId { get; set; }

    /// <summary>
    /// Gets or sets the DataIntegrity.
    /// </summary>
    public DataIntegrityType DataIntegrity { get; set; }

    /// <summary>
    /// Gets the Timestamp.
    /// </summary>
    public DateTime Timestamp { get; private set; }

    /// <summary>
    /// Gets the DaylightSavingTime.
    /// </summary>
    public bool DaylightSavingTime { get; private set; }

    /// <summary>
    /// Gets the Message.
    /// </summary>
    public string Message
    {
      // The text is rebuilt on every read and nothing is cached. ProgramBlock must already be set,
      // through the block constructor or ReadBinaryData, or the switch below dereferences null.
      get
      {
        switch (this.ProgramBlock.BlockType)
        {
          case ProgramBlockType.BasicConfiguration:
            return this.RetrieveBasicConfigurationMessage();
          case ProgramBlockType.StandardConfiguration:
            return this.RetrieveStandardConfigurationMessage();
          case ProgramBlockType.SubProgramConfiguration:
            return this.RetrievePartProgramMessage();
          case ProgramBlockType.BasicSampleEvent:
            return this.RetrieveBasicSampleEventMessage();
          case ProgramBlockType.StandardSampleEvent:
            return this.RetrieveStandardSampleEventMessage();
          // Both stop kinds share one formatter, which checks BlockType again to choose between
          // the program and part-program heading and labels.
          case ProgramBlockType.ProgramStop:
          case ProgramBlockType.SubProgramStop:
            return this.RetrieveProgramStopMessage();
          case ProgramBlockType.GenericEvent:
            return this.RetrieveGenericEventMessage();
          // Any other block type yields an empty message rather than an error. The same happens
          // inside each formatter when the block does not implement the interface its case
          // expects.
          default:
            return string.Empty;
        }
      }
    }

    /// <summary>
    /// Gets the LogbookType.
    /// </summary>
    public LogbookType LogbookType
    {
      // This is a constant, so entries of this class report the program logbook type whatever
      // block they hold.
      get { return LogbookType.ProgramLogbook; }
    }

    /// <summary>
    /// Gets the ProgramBlock.
    /// </summary>
    public IProgramBlock ProgramBlock { get; private set; }

    /// <summary>
    /// The WriteBinaryData.
    /// </summary>
    /// <param name="writer">The writer<see cref="BinaryWriter"/>.</param>
    public void WriteBinaryData(BinaryWriter writer)
    {
      // With a null writer the call does nothing, so no partial record is written.
      if (writer == null)
      {
        return;
      }

      // The record is written in this order: version byte, integrity byte, 8-byte timestamp,
      // 1-byte daylight flag, 4-byte payload length, then the payload. The header is 1+1+8+1+4 =
      // 15 bytes, so a 200-byte serialized block gives a 215-byte record. ReadBinaryData consumes
      // exactly this sequence, so any change here must be mirrored there.
      writer.Write(FdmVersionNumber);
      writer.Write((byte)this.DataIntegrity);
      // ToBinary packs the ticks and the DateTime kind into one Int64, which DateTime.FromBinary
      // unpacks when reading.
      writer.Write(this.Timestamp.ToBinary());
      writer.Write(this.DaylightSavingTime);

      // The block is serialized into its own memory buffer first because its size must be known
      // before the length prefix can be written ahead of it.
      var formatter = new BinaryFormatter();
      using (var stream = new MemoryStream())
      {
        formatter.Serialize(stream, this.ProgramBlock);
        byte[] buffer = stream.ToArray();

        // The Int32 length tells the reader exactly how many bytes belong to the payload, so
        // anything that follows in the same stream starts right after it.
        writer.Write(buffer.Length);
        writer.Write(buffer);
      }
    }

    /// <summary>
    /// The ReadBinaryData.
    /// </summary>
    /// <param name="reader">The reader<see cref="BinaryReader"/>.</param>
    public void ReadBinaryData(BinaryReader reader)
    {
      // With a null reader the call returns without touching any property, and the entry stays as
      // it was.
      if (reader == null)
      {
        return;
      }

      // Version is no longer needed
      reader.ReadByte();

      // The integrity byte is cast back without a range check, so any byte value becomes a
      // DataIntegrityType, named or not.
      this.DataIntegrity = (DataIntegrityType)reader.ReadByte();
      this.Timestamp = DateTime.FromBinary(reader.ReadInt64());
      this.DaylightSavingTime = reader.ReadBoolean();

      // The length prefix written by WriteBinaryData decides how many bytes are handed to the
      // formatter.
      var lenght = reader.ReadInt32();
      var data = reader.ReadBytes(lenght);

      // The formatter asks the assigned binder to resolve the type names recorded in the payload
      // while deserializing. The result must implement IProgramBlock, or the cast below throws
      // InvalidCastException.
      var formatter = new BinaryFormatter { Binder = new LogbookBlockBinder() };
      using (var ms = new MemoryStream(data))
      {
        this.ProgramBlock = (IProgramBlock)formatter.Deserialize(ms);
      }
    }

    /// <summary>
    /// The RetrieveBasicConfigurationMessage.
    /// </summary>
    /// <returns>The <see cref="string"/>.</returns>
    private string RetrieveBasicConfigurationMessage()
    {
      // Each formatter follows the same pattern: cast to its block interface, return an empty
      // string if the cast fails, then append a heading and "label: value" lines from the
      // localized resources. Here the program name and bottle configuration are printed even when
      // empty, unlike in the standard and part-program formatters.
      var programBlock = this.ProgramBlock as IProgBasicConfigurationBlock;
      if (programBlock == null)
      {
        return string.Empty;
      }

      var builder = new StringBuilder();
      builder.AppendLine(Resources.Str_LogbookBasicProgramStart);
      builder.Append(Resources.Str_LogbookProgramName).Append(": ");
      builder.AppendLine(programBlock.ProgramName);
      builder.Append(Resources.Str_LogbookBottleConfiguration).Append(": ");
      builder.AppendLine(programBlock.BottleConfiguration);
      builder.Append(Resources.Str_LogbookBottleVolumeLeft).Append(": ");
      builder.Append(programBlock.SizeLeftBottle);
      builder.AppendLine(" ml");
      // The right-bottle line appears only for a positive size, so with SizeRightBottle 0 only the
      // left bottle is listed. The left-bottle line is always present.
      if (programBlock.SizeRightBottle > 0)
      {
        builder.Append(Resources.Str_LogbookBottleVolumeRight).Append(": ");
        builder.Append(programBlock.SizeRightBottle);
        builder.AppendLine(" ml");
      }

      builder.Append(Resources.Str_LogbookSamplingMode).Append(": ");
      builder.AppendLine(programBlock.SampleMode);
      // SamplingIntervalFlag picks the kind of interval. False prints SamplingIntervalTime through
      // MessageUtils.GetTimeInMinutes. True prints SamplingIntervalVolume converted from its unit
      // to its GUI unit at the given precision.
      if (programBlock.SamplingIntervalFlag == false)
      {
        builder.Append(Resources.Str_LogbookSamplingInterval).Append(": ");
        builder.AppendLine(MessageUtils.GetTimeInMinutes(programBlock.SamplingIntervalTime));
      }
      else
      {
        builder.Append(Resources.Str_LogbookSamplingInterval).Append(": ");
        var description = UnitConverter.ConvertMeasurement(programBlock.SamplingIntervalVolumeUnit, programBlock.SamplingIntervalVolume, programBlock.SamplingIntervalVolumeGuiUnit, programBlock.SamplingIntervalVolumePrecision);
        builder.AppendLine(description);
      }

      builder.Append(Resources.Str_LogbookSamplesPerBottle).Append(": ");
      // Counts are formatted with the invariant culture, so they look the same whatever the user's
      // locale.
      builder.AppendLine(programBlock.SamplesPerBottle.ToString(CultureInfo.InvariantCulture));
      builder.Append(Resources.Str_LogbookBottlesPerSample).Append(": ");
      builder.AppendLine(programBlock.BottlesPerSample.ToString(CultureInfo.InvariantCulture));
      builder.Append(Resources.Str_LogbookSamplingVolume).Append(": ");
      builder.Append(programBlock.SampleSize);
      builder.AppendLine(" ml");

      builder.Append(Resources.Str_LogbookStartCondition).Append(": ");
      builder.AppendLine(programBlock.ProgramStartMode);

      // The start date line appears only when StartTime is later than the fixed cutoff date in
      // this comparison; a start time at or before it leaves the line out.
      if (programBlock.StartTime > new DateTime(1970, 1, 1))
      {
        builder.Append(Resources.Str_LogbookStartDateTime).Append(": ");

        var startTime = DateTimeFormatter.DateTimeFullString(programBlock.StartTime);
        builder.AppendLine(startTime);
      }

      builder.Append(Resources.Str_LogbookStopCondition).Append(": ");
      // The final line uses Append, not AppendLine, so the message has no trailing line break.
      builder.Append(programBlock.ProgramStopMode);

      return builder.ToString();
    }

    /// <summary>
    /// The RetrieveStandardConfigurationMessage.
    /// </summary>
    /// <returns>The <see cref="string"/>.</returns>
    private string RetrieveStandardConfigurationMessage()
    {
      // Unlike in the basic formatter, the name, bottle configuration and start condition are each
      // skipped when null or empty.
      var programBlock = this.ProgramBlock as IProgStandardConfigurationBlock;
      if (programBlock == null)
      {
        return string.Empty;
      }

      var builder = new StringBuilder();
      builder.AppendLine(Resources.Str_LogbookStandardProgramStart);
      if (!string.IsNullOrEmpty(programBlock.ProgramName))
      {
        builder.Append(Resources.Str_LogbookProgramName).Append(": ");
        builder.AppendLine(programBlock.ProgramName);
      }

      if (!string.IsNullOrEmpty(programBlock.BottleConfiguration))
      {
        builder.Append(Resources.Str_LogbookBottleConfiguration).Append(": ");
        builder.AppendLine(programBlock.BottleConfiguration);
      }

      builder.Append(Resources.Str_LogbookBottleVolumeLeft).Append(": ");
      builder.Append(programBlock.SizeLeftBottle);
      builder.AppendLine(" ml");

      if (programBlock.SizeRightBottle > 0)
      {
        builder.Append(Resources.Str_LogbookBottleVolumeRight).Append(": ");
        builder.Append(programBlock.SizeRightBottle);
        builder.AppendLine(" ml");
      }

      if (!string.IsNullOrEmpty(programBlock.ProgramStartMode))
      {
        builder.Append(Resources.Str_LogbookStartCondition).Append(": ");
        builder.AppendLine(programBlock.ProgramStartMode);
      }

      if (programBlock.ProgramStartTime > new DateTime(1970, 1, 1))
      {
        builder.Append(Resources.Str_LogbookStartDateTime).Append(": ");
        var startTime = DateTimeFormatter.DateTimeFullString(programBlock.ProgramStartTime);
        builder.AppendLine(startTime);
      }

      // The start flow sum line is printed only for a positive value, converted from its unit to
      // its GUI unit at its own precision.
      if (programBlock.StartFlowSum > 0)
      {
        builder.Append(Resources.Str_LogbookStartFlowSum).Append(": ");
        var description = UnitConverter.ConvertMeasurement(programBlock.StartFlowSumUnit, programBlock.StartFlowSum, programBlock.StartFlowSumGuiUnit, programBlock.StartFlowSumPrecision);
        builder.AppendLine(description);
      }

      builder.Append(Resources.Str_LogbookStopCondition).Append(": ");
      // The stop condition label is always printed. If the stop time is after the cutoff, the stop
      // mode is followed by a line break and a stop date line; otherwise the stop mode alone
      // closes the message. Neither case leaves a trailing line break.
      if (programBlock.ProgramStopTime > new DateTime(1970, 1, 1))
      {
        builder.AppendLine(programBlock.ProgramStopMode);
        builder.Append(Resources.Str_LogbookStopDateTime).Append(": ");
        var stopTime = DateTimeFormatter.DateTimeFullString(programBlock.ProgramStopTime);
        builder.Append(stopTime);
      }
      else
      {
        builder.Append(programBlock.ProgramStopMode);
      }

      return builder.ToString();
    }

    /// <summary>
    /// The RetrievePartProgramMessage.
    /// </summary>
    /// <returns>The <see cref="string"/>.</returns>
    private string RetrievePartProgramMessage()
    {
      // Part-program output uses the part-program heading and name label, and leaves out bottle
      // sizes and start and stop dates.
      var programBlock = this.ProgramBlock as IProgSubProgramConfigurationBlock;
      if (programBlock == null)
      {
        return string.Empty;
      }

      var builder = new StringBuilder();
      builder.AppendLine(Resources.Str_LogbookPartprogramStart);
      if (!string.IsNullOrEmpty(programBlock.ProgramName))
      {
        builder.Append(Resources.Str_LogbookPartprogramName).Append(": ");
        builder.AppendLine(programBlock.ProgramName);
      }

      if (!string.IsNullOrEmpty(programBlock.SampleMode))
      {
        builder.Append(Resources.Str_LogbookSamplingMode).Append(": ");
        builder.AppendLine(programBlock.SampleMode);
      }

      if (programBlock.SamplingIntervalFlag == false)
      {
        builder.Append(Resources.Str_LogbookSamplingInterval).Append(": ");
        builder.AppendLine(MessageUtils.GetTimeInMinutes(programBlock.SamplingIntervalTime));
      }
      else
      {
        builder.Append(Resources.Str_LogbookSamplingInterval).Append(": ");
        var description = UnitConverter.ConvertMeasurement(programBlock.SamplingIntervalVolumeUnit, programBlock.SamplingIntervalVolume, programBlock.SamplingIntervalVolumeGuiUnit, programBlock.SamplingIntervalVolumePrecision);
        builder.AppendLine(description);
      }

      builder.Append(Resources.Str_LogbookSamplesPerBottle).Append(": ");
      builder.AppendLine(programBlock.SamplesPerBottle.ToString(CultureInfo.InvariantCulture));
      builder.Append(Resources.Str_LogbookBottlesPerSample).Append(": ");
      builder.AppendLine(programBlock.BottlesPerSample.ToString(CultureInfo.InvariantCulture));
      builder.Append(Resources.Str_LogbookSamplingVolume).Append(": ");
      builder.Append(programBlock.SampleSize);
      builder.AppendLine(" ml");

      if (!string.IsNullOrEmpty(programBlock.ProgramStartMode))
      {
        builder.Append(Resources.Str_LogbookStartCondition).Append(": ");
        builder.AppendLine(programBlock.ProgramStartMode);
      }

      if (!string.IsNullOrEmpty(programBlock.ProgramStopMode))
      {
        builder.Append(Resources.Str_LogbookStopCondition).Append(": ");
        builder.Append(programBlock.ProgramStopMode);
      }

      // Because the start and stop condition lines are optional, the text can end with a line
      // written by AppendLine, such as the sampling volume line when both modes are empty. TrimEnd
      // removes trailing line-feed characters in that case.
      return builder.ToString().TrimEnd(new[] { '\n' });
    }

    /// <summary>
    /// The RetrieveBasicSampleEventMessage.
    /// </summary>
    /// <returns>The <see cref="string"/>.</returns>
    private string RetrieveBasicSampleEventMessage()
    {
      // A sample event lists the result, program, mode, samples per bottle, sampling volume,
      // current bottle, the sample number within that bottle and the running sample number. Only
      // result, program and mode are optional.
      var eventBlock = this.ProgramBlock as IProgBasicSampleEventBlock;
      if (eventBlock == null)
      {
        return string.Empty;
      }

      var builder = new StringBuilder();
      builder.AppendLine(Resources.Str_LogbookBasicSampling);
      if (!string.IsNullOrEmpty(eventBlock.Result))
      {
        builder.Append(Resources.Str_LogbookResult).Append(": ");
        builder.AppendLine(eventBlock.Result);
      }

      if (!string.IsNullOrEmpty(eventBlock.ProgramName))
      {
        builder.Append(Resources.Str_LogbookProgramName).Append(": ");
        builder.AppendLine(eventBlock.ProgramName);
      }

      if (!string.IsNullOrEmpty(eventBlock.SampleMode))
      {
        builder.Append(Resources.Str_LogbookSamplingMode).Append(": ");
        builder.AppendLine(eventBlock.SampleMode);
      }

      builder.Append(Resources.Str_LogbookSamplesPerBottle).Append(": ");
      builder.AppendLine(eventBlock.MaxSamplesForThisBottle.ToString(CultureInfo.InvariantCulture));

      builder.Append(Resources.Str_LogbookSamplingVolume).Append(": ");
      builder.Append(eventBlock.SamplingVolume.ToString(CultureInfo.InvariantCulture)).AppendLine(" ml");

      builder.Append(Resources.Str_LogbookCurrentBottle).Append(": ");
      builder.AppendLine(eventBlock.BottleNumber.ToString(CultureInfo.InvariantCulture));

      builder.Append(Resources.Str_LogbookSampleNumber).Append(": ");
      builder.AppendLine(eventBlock.SampleNumberForThisBottle.ToString(CultureInfo.InvariantCulture));

      builder.Append(Resources.Str_LogbookRunningSampleNumber).Append(": ");
      builder.Append(eventBlock.RunningSampleNumber.ToString(CultureInfo.InvariantCulture));

      // The line break after the running sample number is added only when a flow sum follows, so
      // the message never ends with a line break.
      if (eventBlock.IsFlowSummaryValid)
      {
        builder.AppendLine();
        builder.Append(Resources.Str_LogbookFlowSum).Append(": ");
        var measurement = UnitConverter.ConvertMeasurement(eventBlock.FlowSummaryUnit, eventBlock.FlowSummary, eventBlock.FlowSummaryGuiUnit, eventBlock.FlowSummaryPrecision);
        builder.Append(measurement);
      }

      return builder.ToString();
    }

    /// <summary>
    /// The RetrieveStandardSampleEventMessage.
    /// </summary>
    /// <returns>The <see cref="string"/>.</returns>
    private string RetrieveStandardSampleEventMessage()
    {
      // The layout matches the basic sample event, except that the result comes from SampleResult
      // and the program name carries the part-program label.
      var eventBlock = this.ProgramBlock as IProgStandardSampleEventBlock;
      if (eventBlock == null)
      {
        return string.Empty;
      }

      var builder = new StringBuilder();
      builder.AppendLine(Resources.Str_LogbookStandardSampling);

      if (!string.IsNullOrEmpty(eventBlock.SampleResult))
      {
        builder.Append(Resources.Str_LogbookResult).Append(": ");
        builder.AppendLine(eventBlock.SampleResult);
      }

      if (!string.IsNullOrEmpty(eventBlock.ProgramName))
      {
        builder.Append(Resources.Str_LogbookPartprogramName).Append(": ");
        builder.AppendLine(eventBlock.ProgramName);
      }

      if (!string.IsNullOrEmpty(eventBlock.SampleMode))
      {
        builder.Append(Resources.Str_LogbookSamplingMode).Append(": ");
        builder.AppendLine(eventBlock.SampleMode);
      }

      builder.Append(Resources.Str_LogbookSamplesPerBottle).Append(": ");
      builder.AppendLine(eventBlock.MaxSamplesForThisBottle.ToString(CultureInfo.InvariantCulture));

      builder.Append(Resources.Str_LogbookSamplingVolume).Append(": ");
      builder.Append(eventBlock.SamplingVolume.ToString(CultureInfo.InvariantCulture)).AppendLine(" ml");

      builder.Append(Resources.Str_LogbookCurrentBottle).Append(": ");
      builder.AppendLine(eventBlock.BottleNumber.ToString(CultureInfo.InvariantCulture));

      builder.Append(Resources.Str_LogbookSampleNumber).Append(": ");
      builder.AppendLine(eventBlock.SampleNumberForThisBottle.ToString(CultureInfo.InvariantCulture));

      builder.Append(Resources.Str_LogbookRunningSampleNumber).Append(": ");
      var concat = eventBlock.RunningSampleNumber.ToString(CultureInfo.InvariantCulture);
      // Both branches print the running sample number. Only the flow sum branch ends it with a
      // line break, because a flow sum line follows.
      if (eventBlock.IsFlowSummaryValid)
      {
        builder.AppendLine(concat);
        builder.Append(Resources.Str_LogbookFlowSum).Append(": ");
        var description = UnitConverter.ConvertMeasurement(eventBlock.FlowSummaryUnit, eventBlock.FlowSummary, eventBlock.FlowSummaryGuiUnit, eventBlock.FlowSummaryPrecision);
        builder.Append(description);
      }
      else
      {
        builder.Append(concat);
      }

      return builder.ToString();
    }

    /// <summary>
    /// The RetrieveProgramStopMessage.
    /// </summary>
    /// <returns>The <see cref="string"/>.</returns>
    private string RetrieveProgramStopMessage()
    {
      var programBlock = this.ProgramBlock as IProgStopBlock;
      if (programBlock == null)
      {
        return string.Empty;
      }

      var builder = new StringBuilder();
      // The block's own type decides the heading and name label. For example, a SubProgramStop
      // block gives the part-program stop heading followed by the part-program name line.
      if (programBlock.BlockType == ProgramBlockType.SubProgramStop)
      {
        builder.AppendLine(Resources.Str_LogbookPartprogramStop);
        builder.Append(Resources.Str_LogbookPartprogramName).Append(": ");
        builder.Append(programBlock.ProgramName);
      }
      else
      {
        builder.AppendLine(Resources.Str_LogbookProgramStop);
        builder.Append(Resources.Str_LogbookProgramName).Append(": ");
        builder.Append(programBlock.ProgramName);
      }

      return builder.ToString();
    }

    /// <summary>
    /// The RetrieveGenericEventMessage.
    /// </summary>
    /// <returns>The <see cref="string"/>.</returns>
    private string RetrieveGenericEventMessage()
    {
      var eventBlock = this.ProgramBlock as IProgGenericEventBlock;
      if (eventBlock == null)
      {
        return string.Empty;
      }

      var builder = new StringBuilder();
      // With a long text, the short text becomes the first line and the long text the second.
      // Without one, the short text is returned alone, and neither case adds a trailing line
      // break.
      if (!string.IsNullOrEmpty(eventBlock.EventTextLong))
      {
        builder.AppendLine(eventBlock.EventTextShort);
        builder.Append(eventBlock.EventTextLong);
      }
      else
      {
        builder.Append(eventBlock.EventTextShort);
      }

      return builder.ToString();
    }
  }
}
