using System;
using System.Runtime.Serialization;
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    [Serializable]
    public class ProgSubProgramConfigurationBlock : ProgramBlockBase, IProgSubProgramConfigurationBlock, ISerializable
    {
        /// <summary>
        /// Version number of serialization format for de-/serializing via <see cref="ISerializable"/>.
        /// </summary>
        private const byte FdmVersionNumber = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgSubProgramConfigurationBlock"/> class.
        /// </summary>
        public ProgSubProgramConfigurationBlock()
        {
            BlockType = ProgramBlockType.SubProgramConfiguration;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgSubProgramConfigurationBlock"/> class.
        /// </summary>
        /// <param name="info">The serialization info where the values should be deserialized from.</param>
        /// <param name="context">The streaming context.</param>
        public ProgSubProgramConfigurationBlock(SerializationInfo info, StreamingContext context)
        {
            BlockType = ProgramBlockType.SubProgramConfiguration;

            var serializationFormatVersion = info.GetByte("FdmVersionNumber");

            TimeStamp = info.GetDateTime("TimeStamp");
            SequenceNumber = info.GetInt32("SequenceNumber");
            DaylightSavingTime = info.GetBoolean("DaylightSavingTime");
            ProgramName = info.GetString("ProgramName");
            SampleMode = info.GetString("SampleMode");
            SamplingIntervalFlag = info.GetBoolean("SamplingIntervalFlag");
            SamplingIntervalTime = info.GetUInt16("SamplingIntervalTime");
            SamplingIntervalVolume = info.GetSingle("SamplingIntervalVolume");
            SamplingIntervalVolumeUnit = (UnitId) info.GetValue("SamplingIntervalVolumeUnit", typeof(UnitId));
            SamplingIntervalVolumeGuiUnit = (UnitId) info.GetValue("SamplingIntervalVolumeGuiUnit", typeof(UnitId));
            SamplingIntervalVolumePrecision = info.GetByte("SamplingIntervalVolumePrecision");
            SamplesPerBottle = info.GetUInt16("SamplesPerBottle");
            BottlesPerSample = info.GetByte("BottlesPerSample");
            SampleSize = info.GetUInt32("SampleSize");
            ProgramStartMode = info.GetString("ProgramStartMode");
            ProgramStopMode = info.GetString("ProgramStopMode");

            // deserialization due to compatibility with serialization format Version 0.1.0.9502
            if (serializationFormatVersion > 0)
            {
                FileTimestamp = info.GetDateTime("FileTimestamp");
            }
        }

        /// <summary>
        /// Gets or sets the name of the program.
        /// </summary>
        /// <value>
        /// The name of the program.
        /// </value>
        public string ProgramName { get; set; }

        /// <summary>
        /// Gets or sets the sample mode (continuous, equalized, paced, unknown).
        /// </summary>
        /// <value>
        /// The sample mode (continuous, equalized, paced, unknown).
        /// </value>
        public string SampleMode { get; set; }

        /// <summary>
        /// Gets or sets the sampling interval flag (time based or volume based).
        /// </summary>
        /// <value>
        ///   <c>true</c> = time based, <c>false</c> = volume based.
        /// </value>
        public bool SamplingIntervalFlag { get; set; }

        /// <summary>
        /// Gets or sets the sampling interval time.
        /// </summary>
        /// <value>
        /// The sampling interval time.
        /// </value>
        public ushort SamplingIntervalTime { get; set; }

        /// <summary>
        /// Gets or sets the sampling interval volume.
        /// </summary>
        /// <value>
        /// The sampling interval volume.
        /// </value>
        public float SamplingIntervalVolume { get; set; }

        /// <summary>
        /// Gets or sets the sampling interval volume unit.
        /// </summary>
        /// <value>
        /// The sampling interval volume unit.
        /// </value>
        public UnitId SamplingIntervalVolumeUnit { get; set; }

        /// <summary>
        /// Gets or sets the sampling interval volume GUI unit.
        /// </summary>
        /// <value>
        /// The sampling interval volume GUI unit.
        /// </value>
        public UnitId SamplingIntervalVolumeGuiUnit { get; set; }

        /// <summary>
        /// Gets or sets the sampling interval volume precision.
        /// </summary>
        /// <value>
        /// The sampling interval volume precision.
        /// </value>
        public byte SamplingIntervalVolumePrecision { get; set; }

        /// <summary>
        /// Gets or sets the samples per bottle.
        /// </summary>
        /// <value>
        /// The samples per bottle.
        /// </value>
        public ushort SamplesPerBottle { get; set; }

        /// <summary>
        /// Gets or sets the bottles per sample.
        /// </summary>
        /// <value>
        /// The bottles per sample.
        /// </value>
        public byte BottlesPerSample { get; set; }

        /// <summary>
        /// Gets or sets the size of the sample.
        /// </summary>
        /// <value>
        /// The size of the sample.
        /// </value>
        public uint SampleSize { get; set; }

        /// <summary>
        /// Gets or sets the program start mode (immediately, time based, contact closure, hold off chlorination).
        /// </summary>
        /// <value>
        /// The program start mode (immediately, time based, contact closure, hold off chlorination).
        /// </value>
        public string ProgramStartMode { get; set; }

        /// <summary>
        /// Gets or sets the program stop mode (manual, sample count completed, time based, flow volume based, contact closure).
        /// </summary>
        /// <value>
        /// The program stop mode (manual, sample count completed, time based, flow volume based, contact closure).
        /// </value>
        public string ProgramStopMode { get; set; }

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // the serialization format version number
            info.AddValue("FdmVersionNumber", FdmVersionNumber);

            info.AddValue("TimeStamp", TimeStamp);
            info.AddValue("SequenceNumber", SequenceNumber);
            info.AddValue("DaylightSavingTime", DaylightSavingTime);
            info.AddValue("ProgramName", ProgramName);
            info.AddValue("SampleMode", SampleMode);
            info.AddValue("SamplingIntervalFlag", SamplingIntervalFlag);
            info.AddValue("SamplingIntervalTime", SamplingIntervalTime);
            info.AddValue("SamplingIntervalVolume", SamplingIntervalVolume);
            info.AddValue("SamplingIntervalVolumeUnit", SamplingIntervalVolumeUnit);
            info.AddValue("SamplingIntervalVolumeGuiUnit", SamplingIntervalVolumeGuiUnit);
            info.AddValue("SamplingIntervalVolumePrecision", SamplingIntervalVolumePrecision);
            info.AddValue("SamplesPerBottle", SamplesPerBottle);
            info.AddValue("BottlesPerSample", BottlesPerSample);
            info.AddValue("SampleSize", SampleSize);
            info.AddValue("ProgramStartMode", ProgramStartMode);
            info.AddValue("ProgramStopMode", ProgramStopMode);
            info.AddValue("FileTimestamp", FileTimestamp);
        }
    }
}
