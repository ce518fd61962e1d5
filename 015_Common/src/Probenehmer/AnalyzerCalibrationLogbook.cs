using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using AutoRanging;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Resources.BusinessEntities;

namespace Jalvirio.Fdm.Common.BusinessEntities.Probenehmer
{
    using Resources = Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources;
    /// <summary>
    ///     Business entity for analysator calibration event event logbooks.
    /// </summary>
    public class AnalyzerCalibrationLogbook : IAnalyzerCalibrationLogbook
    {
        private const byte FdmVersionNumber = 1;

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="AnalyzerCalibrationLogbook" /> class.
        /// </summary>
        public AnalyzerCalibrationLogbook()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="AnalyzerCalibrationLogbook" /> class.
        /// </summary>
        /// <param name="timestamp">The timestamp.</param>
        /// <param name="daylightSavingTime">if set to <c>true</c> [daylight saving time].</param>
        /// <param name="calibrationInformation">The calibration information.</param>
        public AnalyzerCalibrationLogbook(DateTime timestamp, bool daylightSavingTime,
            IAnalyzerCalBaseBlock calibrationInformation)
        {
            Timestamp = timestamp;
            DaylightSavingTime = daylightSavingTime;
            BaseBlock = calibrationInformation;
            ResultBlocks = new List<IAnalyzerCalResultBlock>();
            AdditionalBlocks = new List<IAnalyzerCalAdditionalInfoBlock>();
            PointBlocks = new List<IAnalyzerCalPointBlock>();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="AnalyzerCalibrationLogbook" /> class.
        /// </summary>
        /// <param name="timestamp">The timestamp.</param>
        /// <param name="daylightSavingTime">if set to <c>true</c> [daylight saving time].</param>
        /// <param name="calibrationInformation">The calibration information.</param>
        /// <param name="results">The result information list.</param>
        /// <param name="additionalInfos">The additional infos list.</param>
        /// <param name="points">The calibration point list.</param>
        public AnalyzerCalibrationLogbook(DateTime timestamp, bool daylightSavingTime,
            IAnalyzerCalBaseBlock calibrationInformation, IList<IAnalyzerCalResultBlock> results,
            IList<IAnalyzerCalAdditionalInfoBlock> additionalInfos, IList<IAnalyzerCalPointBlock> points)
        {
            Timestamp = timestamp;
            DaylightSavingTime = daylightSavingTime;
            BaseBlock = calibrationInformation;
            ResultBlocks = results;
            AdditionalBlocks = additionalInfos;
            PointBlocks = points;
        }

        #endregion

        #region IAnalyzerCalibrationLogbook Members
        /// <summary>
        /// Gets or sets the database id of the original logbook.
        /// </summary>
        public long DatabaseId { get; set; }

        #region ILogbookEntry Members

        /// <summary>
        ///     Gets or sets the data integrity of this logbook entry.
        /// </summary>
        public DataIntegrityType DataIntegrity { get; set; }

        #region Implementation of ICalibration

        ///<summary>
        ///  Contains information on user, configuration and calibration procedure/process
        ///</summary>
        public IAnalyzerCalBaseBlock BaseBlock { get; set; }

        /// <summary>
        /// Calibration info collection.
        /// </summary>
        public IList<IAnalyzerCalAdditionalInfoBlock> AdditionalBlocks { get; set; }

        /// <summary>
        /// Calibration result collection.
        /// </summary>
        public IList<IAnalyzerCalResultBlock> ResultBlocks { get; set; }

        /// <summary>
        /// Calibration point collection.
        /// </summary>
        public IList<IAnalyzerCalPointBlock> PointBlocks { get; set; }
        #endregion
        #endregion

        #region IBinaryDataAccess Members
        /// <summary>
        /// Writes the binary logbook data.
        /// </summary>
        /// <param name="writer">The binary writer.</param>
        public void WriteBinaryData(BinaryWriter writer)
        {
            if(writer == null) return;
            // Write fdm version number
            writer.Write( FdmVersionNumber );

            // Write the data integrity information.
            writer.Write((byte) DataIntegrity);

            // Write base information
            writer.Write( Timestamp.ToBinary( ) );
            writer.Write( DaylightSavingTime );

            // Serialize the current base calibration block and save the serialized data
            var formatter = new BinaryFormatter( );

            byte[] blockData;
            using ( var memoryStream = new MemoryStream( ) )
            {
                formatter.Serialize( memoryStream, BaseBlock );
                blockData = memoryStream.ToArray( );

                // Save block data
                writer.Write( blockData.Length );
                writer.Write( blockData );
            }

            // Save result blocks
            writer.Write( ResultBlocks.Count );
            foreach ( var resultItem in ResultBlocks )
            {
                using ( var memoryStream = new MemoryStream( ) )
                {
                    formatter.Serialize( memoryStream, resultItem );
                    blockData = memoryStream.ToArray( );

                    // Save block data
                    writer.Write( blockData.Length );
                    writer.Write( blockData );
                }
            }

            // Save additional blocks
            writer.Write( AdditionalBlocks.Count );
            foreach ( var additionalItem in AdditionalBlocks )
            {
                using ( var memoryStream = new MemoryStream( ) )
                {
                    formatter.Serialize( memoryStream, additionalItem );
                    blockData = memoryStream.ToArray( );

                    // Save block data
                    writer.Write( blockData.Length );
                    writer.Write( blockData );
                }
            }

            // Save point blocks
            writer.Write( PointBlocks.Count );
            foreach ( var calPointItem in PointBlocks )
            {
                using ( var memoryStream = new MemoryStream( ) )
                {
                    formatter.Serialize( memoryStream, calPointItem );
                    blockData = memoryStream.ToArray( );

                    // Save block data
                    writer.Write( blockData.Length );
                    writer.Write( blockData );
                }
            }
        }
        /// <summary>
        /// Reads the binary logbook data.
        /// </summary>
        /// <param name="reader">The binary reader.</param>
        public void ReadBinaryData(BinaryReader reader)
        {
            if(reader == null) return;
            // Current FDM version
            reader.ReadByte();

            // Read the data integrity information.
            DataIntegrity = (DataIntegrityType) reader.ReadByte();

            // Read base information
            Timestamp = DateTime.FromBinary( reader.ReadInt64( ) );
            DaylightSavingTime = reader.ReadBoolean( );

            // Deserialize the base calibration block and save the deserialized object
            var formatter = new BinaryFormatter { Binder = new LogbookBlockBinder( ) };

            var blockDataLength = reader.ReadInt32( );
            var blockData = reader.ReadBytes( blockDataLength );

            using ( var memoryStream = new MemoryStream( blockData ) )
            {
                BaseBlock = (IAnalyzerCalBaseBlock) formatter.Deserialize( memoryStream );
            }

            // Read result blocks
            var resultCount = reader.ReadInt32( );
            ResultBlocks = new List<IAnalyzerCalResultBlock>( resultCount );
            for ( var i = 0; i < resultCount; i++ )
            {
                blockDataLength = reader.ReadInt32( );
                blockData = reader.ReadBytes( blockDataLength );

                using ( var memoryStream = new MemoryStream( blockData ) )
                {
                    var block = (IAnalyzerCalResultBlock) formatter.Deserialize( memoryStream );
                    ResultBlocks.Add( block );
                }
            }

            // Read additional blocks
            var additionalCount = reader.ReadInt32( );
            AdditionalBlocks = new List<IAnalyzerCalAdditionalInfoBlock>( additionalCount );
            for ( var i = 0; i < additionalCount; i++ )
            {
                blockDataLength = reader.ReadInt32( );
                blockData = reader.ReadBytes( blockDataLength );

                using ( var memoryStream = new MemoryStream( blockData ) )
                {
                    var block = (IAnalyzerCalAdditionalInfoBlock) formatter.Deserialize( memoryStream );
                    AdditionalBlocks.Add( block );
                }
            }

            // Read point blocks
            var pointsCount = reader.ReadInt32( );
            PointBlocks = new List<IAnalyzerCalPointBlock>( pointsCount );
            for ( var i = 0; i < pointsCount; i++ )
            {
                blockDataLength = reader.ReadInt32( );
                blockData = reader.ReadBytes( blockDataLength );

                using ( var memoryStream = new MemoryStream( blockData ) )
                {
                    var block = (IAnalyzerCalPointBlock) formatter.Deserialize( memoryStream );
                    PointBlocks.Add( block );
                }
            }
        }
        #endregion

        #endregion

        #region Implementation of ILogbook

        /// <summary>
        /// Gets the timestamp of the logbook entry.
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Gets a value indicating whether the logbook timestamp is in daylight saving time.
        /// </summary>
        /// <value><c>true</c> if daylight saving time was active; otherwise, <c>false</c>.</value>
        public bool DaylightSavingTime { get; set; }
        #endregion

        #region Implementation of ILogbook
        /// <summary>
        /// Gets the DataBlock type.
        /// </summary>
        public LogbookType LogbookType
        {
            get { return LogbookType.AnalyzerCalibrationLogbook; }
        }

        /// <summary>
        /// Gets a short message based on the different logbook properties and values
        /// </summary>
        public string Message
        {
            get
            {
                var builder = new StringBuilder();

                // Write userId
                if (BaseBlock.UserId != ushort.MaxValue)
                {
                    builder.Append(Resources.Str_LogbookAnalyzerCalibrationUserID).Append(": ");
                    builder.AppendLine(BaseBlock.UserId.ToString(CultureInfo.InvariantCulture));
                    if (!string.IsNullOrEmpty(BaseBlock.UserName))
                    {
                        builder.Append(Resources.Str_LogbookAnalyzerCalibrationUserName).Append(": ");
                        builder.AppendLine(BaseBlock.UserName);
                    }
                }

                // Write measured parameter
                if (!string.IsNullOrEmpty(BaseBlock.MeasuredParameter))
                {
                    builder.Append(Resources.Str_LogbookAnalyzerCalibrationMeasuredParameter).Append(": ");
                    builder.Append(BaseBlock.MeasuredParameter).Append(" ").AppendLine(BaseBlock.MainValue);
                }

                // Write calibration method
                if (!string.IsNullOrEmpty(BaseBlock.CalibrationMethod))
                {
                    builder.Append(Resources.Str_LogbookCalibrationMethod).Append(": ");
                    builder.AppendLine(BaseBlock.CalibrationMethod);
                }

                if (!string.IsNullOrEmpty(BaseBlock.CalibrationOperation))
                {
                    builder.Append(Resources.Str_LogbookOperation).Append(": ");
                    builder.AppendLine(BaseBlock.CalibrationOperation);
                }

                // Write results
                foreach (var resultItem in ResultBlocks)
                {
                    builder.Append(resultItem.Description).Append(": ");
                    var resultString =
                        UnitConverter.ConvertMeasurement(resultItem.ResultUnit, resultItem.Result, resultItem.GuiUnit,
                            resultItem.GuiPrecision);
                    builder.AppendLine(resultString);
                }

                // Write additional info (to description)
                var infoIndex = 1;
                foreach (var additionalInfoItem in AdditionalBlocks)
                {
                    builder.AppendFormat(CultureInfo.InvariantCulture, Resources.Str_LogbookAnalyzerCalibrationInfo,
                        infoIndex);
                    builder.AppendLine();
                    if(additionalInfoItem.IsTextInfo)
                    {
                        // Simple textual information
                        builder.AppendFormat(CultureInfo.InvariantCulture, "   {0} {1}",
                                             additionalInfoItem.Description, additionalInfoItem.TextualInformation);
                    }
                    else
                    {
                        var value = UnitConverter.ConvertMeasurement(additionalInfoItem.CounterValueUnit,
                            additionalInfoItem.CounterValue, additionalInfoItem.CounterValueGuiUnit, additionalInfoItem.CounterValueGuiPrecision);
                        builder.AppendFormat(CultureInfo.InvariantCulture, "   {0}: {1}",
                            additionalInfoItem.Description, value);
                    }

                    builder.AppendLine();
                    infoIndex++;
                }

                // Write points
                var pointIndex = 1;
                foreach (var calPointItem in PointBlocks)
                {
                    builder.AppendFormat(CultureInfo.InvariantCulture, Resources.Str_LogbookAnalyzerCalibrationPoint,
                        pointIndex);
                    builder.AppendLine();

                    var meassureValue =
                        UnitConverter.ConvertMeasurement(calPointItem.MeasurementValueUnit,
                            calPointItem.MeasurementValue, calPointItem.MeasurementValueGuiUnit,
                            calPointItem.MeasurementValuePrecision);
                    builder.AppendFormat(CultureInfo.InvariantCulture, "   {0}: {1}", Resources.Str_LogbookMeasuredValue,
                        meassureValue);
                    builder.AppendLine();

                    var nominalValue =
                        UnitConverter.ConvertMeasurement(calPointItem.NominialValueUnit, calPointItem.NominalValue,
                            calPointItem.NominalValueGuiUnit, calPointItem.NominalValuePrecision);

                    builder.AppendFormat(CultureInfo.InvariantCulture, "   {0}: {1}", Resources.Str_LogbookNominalValue,
                        nominalValue);
                    builder.AppendLine();

                    pointIndex++;
                }

                // Write calibration mode
                builder.AppendFormat(CultureInfo.InvariantCulture, "{0}: {1}",
                    Resources.Str_LogbookTypeId, BaseBlock.CalibrationMode);

                return builder.ToString();
            }
        }
        #endregion
    }
}
