using System.Collections.Generic;
using System.IO;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;

namespace Jalvirio.Fdm.Common.ArchivService.BinaryFile
{
    /// <summary>
    /// Storage wrapper class for <see cref="BatchSetting"/>.
    /// </summary>
    internal class BatchSettingWrapper
    {
        //--- Begin Private members -------------------------------

        private readonly IDatabaseService m_databaseService;
        private readonly IBatchSetting m_batchSetting;
        private readonly IList<IBatch> m_batches;

        //--- End Private members ---------------------------------

        //--- Begin Construction and Destruction ------------------

        /// <summary>
        /// The constructor is used to collect the batches while restoring the data.
        /// </summary>
        /// <param name="batches">The list that receives the restored batches.</param>
        public BatchSettingWrapper(IList<IBatch> batches)
        {
            m_batches = batches;
        }

        /// <summary>
        /// The constructor is used to write the data of a stored batch setting.
        /// </summary>
        /// <param name="databaseService">The database service.</param>
        /// <param name="batchSetting">The batch setting.</param>
        public BatchSettingWrapper(IDatabaseService databaseService, IBatchSetting batchSetting)
        {
            m_databaseService = databaseService;
            m_batchSetting = batchSetting;
        }

        //--- End Construction and Destruction --------------------

        #region IBatchSettingWrapper Members

        /// <summary>
        /// Gets the wrapped batch setting.
        /// </summary>
        public IBatchSetting BatchSetting
        {
            get
            {
                return m_batchSetting;
            }
        }

        #endregion

        //--- Begin IWrapper members ------------------------------

        /// <summary>
        /// Writes the wrapped data of the <see cref="BatchSetting"/> to the given <see cref="BinaryWriter"/>.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void WriteData(BinaryWriter writer)
        {
            if (m_batchSetting == null)
            {
                return;
            }

            writer.Write((byte)m_batchSetting.DataIntegrity);
            writer.Write(m_batchSetting.Number);
            writer.Write(m_batchSetting.Description);
            writer.Write(m_batchSetting.Flags);

            writer.Write(m_batchSetting.Groups.Count);
            foreach (IChannelGroup group in m_batchSetting.Groups)
            {
                group.WriteBinaryData(writer);

                writer.Write(group.ChannelInGroup.Count);
                foreach (IChannelNumber channelNumber in group.ChannelInGroup)
                {
                    channelNumber.WriteBinaryData(writer);
                }
            }

            if (m_databaseService == null)
            {
                writer.Write(0);
                return;
            }
            IMeasurementDatabaseLayer measurementDatabaseLayer = m_databaseService.MeasurementDatabaseLayer;
            if (measurementDatabaseLayer == null)
            {
                writer.Write(0);
                return;
            }
            DatabaseResultList<IBatch> batchResult = measurementDatabaseLayer.GetBatches(m_batchSetting.DatabaseId);
            writer.Write(batchResult.Results.Count);
            foreach (IBatch batch in batchResult.Results)
            {
                batch.WriteBinaryData(writer);
            }
        }

        /// <summary>
        /// Reads the wrapped data of the <see cref="BatchSetting"/> from the given <see cref="BinaryReader"/>.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public IBatchSetting ReadData(BinaryReader reader)
        {
            if (reader == null)
            {
                return null;
            }
            var batchSetting = new BatchSetting();
            batchSetting.DataIntegrity = (Interfaces.Enums.DataIntegrityType) reader.ReadByte();
            batchSetting.Number = reader.ReadUInt16();
            batchSetting.Description = reader.ReadString();
            batchSetting.Flags = reader.ReadInt32();

            var numberOfGroups = reader.ReadInt32();
            for (var i = 0; i < numberOfGroups; i++)
            {
                var group = new ChannelGroup();
                group.ReadBinaryData(reader);

                var numberOfChannels = reader.ReadInt32();
                for (var j = 0; j < numberOfChannels; j++)
                {
                    var channelNumber = new ChannelNumber();
                    channelNumber.ReadBinaryData(reader);
                    group.ChannelInGroup.Add(channelNumber);
                }

                batchSetting.Groups.Add(group);
            }

            var numberOfBatches = reader.ReadInt32();
            for (var i = 0; i < numberOfBatches; i++)
            {
                var batch = new Batch();
                batch.ReadBinaryData(reader);
                m_batches.Add(batch);
            }

            return batchSetting;
        }

        //--- End IWrapper members --------------------------------
    }
}
