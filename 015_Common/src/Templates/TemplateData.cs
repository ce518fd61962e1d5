namespace Jalvirio.Fdm.Common.BusinessEntities.Templates
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.TemplateService;

    /// <summary>
    /// Describes the device template.
    /// </summary>
    [Serializable]
    public class TemplateData : ITemplateData, ICloneable, ISerializable
    {
        /// <summary>
        /// Version of the saved (serialized) template.
        /// </summary>
        private const byte FDM_VERSION_NUMBER = 2;
        /// <summary>
        /// Initializes a new instance of the TemplateData class.
        /// </summary>
        /// <param name="deviceDatabaseId">Database id of the device.</param>
        /// <param name="configurationDatabaseId">Database id of the configuration.</param>
        /// <param name="analysisType">Type of analysis.</param>
        /// <param name="channelData">Template for each channel.</param>
        public TemplateData(long deviceDatabaseId, long configurationDatabaseId, AnalysisType analysisType, IList<ITemplateChannelData> channelData)
        {
            DeviceDatabaseId = deviceDatabaseId;
            ConfigurationDatabaseId = configurationDatabaseId;
            AnalysisType = analysisType;
            this.Name = string.Empty;
            ChannelData = channelData;
            BatchSettingsDatabaseId = new List<long>(0);
        }

        /// <summary>
        /// Initializes a new instance of the TemplateData class.
        /// </summary>
        /// <param name="deviceDatabaseId">Database id of the device.</param>
        /// <param name="configurationDatabaseId">Database id of the configuration.</param>
        /// <param name="analysisType">Type of analysis.</param>
        /// <param name="channelData">Template for each channel.</param>
        /// <param name="batchSettingsDatabaseId">Batch settings assigned to the template.</param>
        public TemplateData(long deviceDatabaseId, long configurationDatabaseId, AnalysisType analysisType, IList<ITemplateChannelData> channelData, IList<long> batchSettingsDatabaseId)
        {
            DeviceDatabaseId = deviceDatabaseId;
            ConfigurationDatabaseId = configurationDatabaseId;
            AnalysisType = analysisType;
            Name = string.Empty;
            ChannelData = channelData;
            BatchSettingsDatabaseId = batchSettingsDatabaseId;
        }

        /// <summary>
        /// Initializes a new instance of the TemplateData class.
        /// </summary>
        /// <param name="info">Deserialization data.</param>
        /// <param name="context">Streaming context.</param>
        public TemplateData(SerializationInfo info, StreamingContext context)
        {
            byte serializedFdmVersionNumber = info.GetByte("FdmVersionNumber");

            DeviceDatabaseId = info.GetInt64("Device");
            ConfigurationDatabaseId = info.GetInt64("Configuration");
            AnalysisType = (AnalysisType)info.GetValue("AnalysisType", typeof(AnalysisType));
            Name = info.GetString("Name");
            ChannelData = (IList<ITemplateChannelData>)info.GetValue("ChannelData", typeof(IList<ITemplateChannelData>));
            BatchSettingsDatabaseId = new List<long>(0);
            if (serializedFdmVersionNumber > 0)
            {
                BatchSettingsDatabaseId = (IList<long>)info.GetValue("BatchSettingsDatabaseId", typeof(IList<long>));
            }

            if (serializedFdmVersionNumber > 1)
            {
                Flags = (TemplateDataFlags)info.GetInt32("Flags");
            }
        }

        /// <summary>
        /// Initializes a new instance of the TemplateData class.
        /// </summary>
        /// <param name="templateData">Device template.</param>
        protected TemplateData(ITemplateData templateData)
        {
            DeviceDatabaseId = templateData.DeviceDatabaseId;
            ConfigurationDatabaseId = templateData.ConfigurationDatabaseId;
            Name = templateData.Name;
            AnalysisType = templateData.AnalysisType;
            
            ChannelData = new List<ITemplateChannelData>(templateData.ChannelData.Count);
            foreach (ITemplateChannelData templateChannelData in templateData.ChannelData)
            {
                ChannelData.Add((ITemplateChannelData)templateChannelData.Clone());
            }

            BatchSettingsDatabaseId = new List<long>(templateData.BatchSettingsDatabaseId);
            Flags = templateData.Flags;
        }

        #region Public Properties
        /// <summary>
        /// Gets the database id of the device.
        /// </summary>
        public long DeviceDatabaseId { get; private set; }

        /// <summary>
        /// Gets the database id of the configuration.
        /// </summary>
        public long ConfigurationDatabaseId { get; private set; }

        /// <summary>
        /// Gets or sets the name of the template.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the type of analysis to perform.
        /// </summary>
        public AnalysisType AnalysisType { get; private set; }

        /// <summary>
        /// Gets the template for each channel.
        /// <para />
        /// Measuring channels: Stores the measuring templates.
        /// <br />
        /// Calculating channels: Store the calculation templates.
        /// </summary>
        public IList<ITemplateChannelData> ChannelData { get; private set; }

        /// <summary>
        /// Gets the ids of the batch settings that are associated with this template.
        /// </summary>
        public IList<long> BatchSettingsDatabaseId { get; private set; }

        /// <summary>
        /// Gets a flag that indicates whether this template can be deleted.
        /// </summary>
        public bool CanBeDeleted
        {
            get
            {
                return (Flags & TemplateDataFlags.ReadOnly) != TemplateDataFlags.ReadOnly;
            }
        }

        /// <summary>
        /// Gets or sets a flag that show the state of the template record.
        /// </summary>
        public TemplateDataFlags Flags { get; set; }
        #endregion Public Properties

        #region Methods

        /// <summary>
        /// Grants full access to the target of the interface with 
        /// the state to be serialized.
    	/// This member variable overrides 
    	/// ISerializable.GetObjectData().
        /// </summary>
        /// <param name="info">Serialization data.</param>
        /// <param name="context">Streaming context.</param>
        [SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
            info.AddValue("Device", DeviceDatabaseId);
            info.AddValue("Configuration", ConfigurationDatabaseId);
            info.AddValue("AnalysisType", AnalysisType);
            info.AddValue("Name", Name);
            info.AddValue("ChannelData", ChannelData);
            info.AddValue("BatchSettingsDatabaseId", BatchSettingsDatabaseId);
            info.AddValue("Flags", (int)Flags);
        }

        /// <summary>
        /// Creates a deep copy of the template.
        /// </summary>
        /// <returns>A new device template.</returns>
        public object Clone()
        {
            return new TemplateData(this);
        }
        #endregion  Methods
    }
}
