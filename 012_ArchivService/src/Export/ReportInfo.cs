/*
 * Gathers everything a report template needs to build one export: the template, target file name
 * and date, the database layers and services, the template and configuration data, the requested
 * period and analysis type, and the channels the user selected. Callers fill the settable
 * properties and add channels through AddSelectedChannels. The selected-channel list itself can
 * only be replaced from inside the class.
 */
using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.ArchivService.Export
{
    /// <summary>
    /// Alle Informationen auf einem "Blick" für die Report-Klassen.
    /// </summary>
    internal class ReportInfo
    {
        public ReportInfo()
        {
            // Created here so that AddSelectedChannels and MultipleDevicesSelected never meet a
            // null list. The list starts empty.
            SelectedChannels = new List<SelectedChannel>();
        }

        public BaseReportTemplate ReportTemplate
        {
            get;
            set;
        }

        public String FileName
        {
            get;
            set;
        }

        public DateTime CreationDate
        {
            get;
            set;
        }

        public IStructuralDatabaseLayer DatabaseStructuralLayer
        {
            get;
            set;
        }

        public IMeasurementDatabaseLayer DbAccessService
        {
            get;
            set;
        }

        public IDatabaseService DatabaseService
        {
            get;
            set;
        }

        public IList<ITemplateData> TemplateData
        {
            get;
            set;
        }

        public IList<IConfiguration> Configs
        {
            get;
            set;
        }

        public IList<ITemplateChannelData> TemplateChannels
        {
            get;
            set;
        }

        public IList<SelectedChannel> SelectedChannels
        {
            get;
            private set;
        }

        public IPeriod Period
        {
            get;
            set;
        }

        public AnalysisType AnalysisType
        {
            get;
            set;
        }

        public IBlobDecoder BlobDecoder
        {
            get;
            set;
        }

        /// <summary>
        /// Takes the database id of the first channel's device and returns true at the first
        /// channel whose device id differs. For example, ids 5, 5, 7 give true at the third
        /// channel, while an empty list or a single device gives false.
        /// </summary>
        public bool MultipleDevicesSelected
        {
            get
            {
                long? devId = null;
                foreach (var selectedChannel in SelectedChannels)
                {
                    if (devId == null)
                    {
                        devId = selectedChannel.Device.DatabaseId;
                    }
                    else if (devId != selectedChannel.Device.DatabaseId)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Appends in enumeration order and does not skip channels that are already in the list.
        /// </summary>
        public void AddSelectedChannels(IEnumerable<SelectedChannel> selectedChannels)
        {
            foreach (var selectedChannel in selectedChannels)
            {
                SelectedChannels.Add(selectedChannel);
            }
        }
    }
}
