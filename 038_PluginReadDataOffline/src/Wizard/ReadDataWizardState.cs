using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;

namespace Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Wizard
{
    class ReadDataWizardState
    {
        public ReadDataWizardState()
        {
            MassStorageRows = new List<MassStorageRow>();
            SelectedMassStorageEntries = new List<IMassStorageEntry>();
        }

        /// <summary>
        /// path to the device tree folder
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// period selected by the user (null = all periods)
        /// </summary>
        public IPeriod SelectedPeriod { get; set; }

        /// <summary>
        /// must MSD file delted after successfull import
        /// </summary>
        public bool DeleteFilesAfterImport { get; set; }

        /// <summary>
        /// Overwrites the current list of mass storage entries
        /// </summary>
        /// <param name="massStorageRows">new items</param>
        public void SetMassStorageRows(IList<MassStorageRow> massStorageRows)
        {
            MassStorageRows = massStorageRows;
        }

        /// <summary>
        /// List of all files in the folder
        /// </summary>
        public IList<MassStorageRow> MassStorageRows { get; private set; }

        /// <summary>
        /// Overwrites the current list of mass storage entries
        /// </summary>
        /// <param name="entries">new items</param>
        public void SetSelectedMassStorageEntries(IList<IMassStorageEntry> entries)
        {
            SelectedMassStorageEntries.Clear();
            foreach (IMassStorageEntry entry in entries)
            {
                SelectedMassStorageEntries.Add(entry);
            }
        }

        /// <summary>
        /// List of files selected by the user
        /// </summary>
        public IList<IMassStorageEntry> SelectedMassStorageEntries { get; private set; }
    }
}
