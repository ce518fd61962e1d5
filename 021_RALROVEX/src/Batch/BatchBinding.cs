/*
 * Flattens one batch and the configuration selection it belongs to into a row of display values,
 * checking that the batch and selection are given. Most values are copied or formatted once in the
 * constructor and do not follow later changes to the batch. Status and the two user names are
 * instead worked out from Batch on every read. Properties marked Browsable(false) hold whole
 * objects, ids or raw times and are hidden from component-model browsing.
 */
using System;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using System.ComponentModel;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Batch
{
    using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;

    public class BatchBinding : IEquatable<BatchBinding>
    {
        /// <summary>
        /// batchSetting is stored without a null check, so BatchSetting may be null; only batch and
        /// configurationSelection are required.
        /// </summary>
        public BatchBinding(IBatchSetting batchSetting, IBatch batch, ConfigurationSelection configurationSelection)
        {
            if(batch == null)
                throw new ArgumentNullException("batch");

            if (configurationSelection == null)
                throw new ArgumentNullException("configurationSelection");

            ConfigurationSelection = configurationSelection;
            BatchSetting = batchSetting;
            Batch = batch;
            Configuration = configurationSelection.Configuration;
            ParentDevice = configurationSelection.ParentDevice;
            DeviceName = configurationSelection.Name;
            DatabaseId = batch.DatabaseId;
            BatchName = batch.Name;
            Description = batch.Description;
            BatchNumber = batch.BatchNumber;
            StartDateTime = batch.StartTime;
            StopDateTime = batch.StopTime;
            // The text forms are fixed here, so later changes to the batch times do not update
            // StartTime, StopTime or Duration.
            StartTime = DateTimeFormatter.DateTimeFullString(batch.StartTime);
            StopTime = DateTimeFormatter.DateTimeFullString(batch.StopTime);
            Duration = DateTimeFormatter.GetReportDuration(batch.TimePeriod, ReportDurationFormat.Simple);
        }

        [Browsable(false)]
        public IConfiguration Configuration { get; private set; }

        [Browsable(false)]
        public IBatchSetting BatchSetting { get; private set; }

        [Browsable(false)]
        public long DatabaseId { get; private set; }

        public IBatch Batch { get; private set; }

        [Browsable(false)]
        public IDevice ParentDevice { get; private set; }

        public string DeviceName { get; private set; }

        [Browsable(false)]
        public DateTime StartDateTime { get; private set; } // helper fields for grid sorting

        [Browsable(false)]
        public DateTime StopDateTime { get; private set; } // helper fields for grid sorting

        [Browsable(false)]
        public ConfigurationSelection ConfigurationSelection { get; private set; }

        /// <summary>
        /// Gives "True" only when Flag is exactly zero; any other flag value, including negative
        /// ones, gives "False".
        /// </summary>
        public string Status { get { return Batch.Flag == 0 ? Boolean.TrueString : Boolean.FalseString; } }

        public string Description { get; private set; }

        public string BatchName { get; private set; }

        public string BatchNumber { get; private set; }

        public string StartTime { get; private set; }

        public string StopTime { get; private set; }

        public string Duration { get; private set; }

        /// <summary>
        /// Read from Batch on each access, so it reflects the batch's current user id and name.
        /// </summary>
        public string StartUserName { get { return MeasurementFormatter.GetBatchUser(Batch.StartUserId, Batch.StartUserName); } }

        public string StopUserName { get { return MeasurementFormatter.GetBatchUser(Batch.StopUserId, Batch.StopUserName); } }

        /// <summary>
        /// Equality rests on DatabaseId alone, so two bindings for the same stored batch are equal
        /// even with different selections or settings.
        /// </summary>
        public bool Equals(BatchBinding other)
        {
            return other != null && DatabaseId == other.DatabaseId;
        }
    }
}
