/*
 * Binds one selected template channel to its device and configuration. All three are set in the
 * constructor and cannot be changed from outside. ReportInfo compares the devices' database ids to
 * tell whether a selection spans several devices.
 */
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.ArchivService.Export
{
    internal class SelectedChannel
    {
        public SelectedChannel(ITemplateChannelData templateChannelData, IDevice device, IConfiguration configuration)
        {
            TemplateChannelData = templateChannelData;
            Device = device;
            Configuration = configuration;
        }

        public ITemplateChannelData TemplateChannelData
        {
            get;
            private set;
        }

        public IDevice Device
        {
            get;
            private set;
        }

        public IConfiguration Configuration
        {
            get;
            private set;
        }
    }
}
