/*
 * Adds a description, name, number and 16-bit id to the common report data for batch reports.
 * Copying, text output and serialization all handle the parent's data first and these fields after
 * it. Derived classes call these members before handling their own fields.
 */
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Reports
{
    #region DeviceBatchReportBaseClass

    public abstract class DeviceBatchReportBase : DeviceReportBase, IDeviceBatchReport
    {
        #region Constructor

        protected DeviceBatchReportBase()
        {
        }

        /// <summary>
        /// Copies the four batch fields after the base copy constructor has run. A derived copy
        /// constructor chains here so that a clone carries these values.
        /// </summary>
        protected DeviceBatchReportBase(DeviceBatchReportBase orig)
            : base (orig)
        {
            Description = orig.Description;
            Name = orig.Name;
            Number = orig.Number;
            Id = orig.Id;
        }

        #endregion

        #region Properties

        public string Description { get; internal set; }
        public string Name { get; internal set; }
        public string Number { get; internal set; }
        /// <summary>
        /// Stored as a ushort, so the id ranges from 0 to 65535. Deserialize reads it back with
        /// ReadUInt16 to match this type.
        /// </summary>
        public ushort Id { get; internal set; }

        #endregion

        #region DataTransfer

        public override string ToString()
        {
            return string.Format("{0}, Category: {1}, Name: {2}, Number: {3}, Key: {4}",
                base.ToString(), Description, Name, Number, Id);
        }

        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                // The parent's fields go first, then these four. A derived Serialize appends its
                // own data after this, so this order fixes the start of every derived record.
                base.Serialize(sw);
                sw.Write(Description);
                sw.Write(Name);
                sw.Write(Number);
                sw.Write(Id);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }

        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                // Reads in the same order Serialize writes. A SerializationException is dropped,
                // leaving any unread properties unchanged.
                base.Deserialize(sr);
                Description = sr.ReadString();
                Name = sr.ReadString();
                Number = sr.ReadString();
                Id = sr.ReadUInt16();
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }

        #endregion
    }

    #endregion
}
