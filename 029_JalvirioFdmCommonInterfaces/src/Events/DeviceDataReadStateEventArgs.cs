using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    /// <summary>
    /// Event arguments for importing data from a device.
    /// </summary>
    public class DeviceDataReadStateEventArgs: EventArgs
    {
        private readonly StringCollection m_DamagedMassStorageFiles = new StringCollection();
        private readonly StringCollection m_EmptyMassStorageFiles = new StringCollection();
        private readonly StringCollection m_Errors = new StringCollection();
        private readonly IList<ReadDataDeviceInformation> m_DeviceInformation = new List<ReadDataDeviceInformation>();
        private readonly List<DatabaseIds> m_StopIds = new List<DatabaseIds>();

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="recordState">The record state.</param>
		/// <param name="importCompleted">True if importing is completed otherwise false.</param>
		/// <param name="errorOccurredDuringImport">True if and error occurred during import, otherwise false.</param>
		/// <param name="userIdentifier">A unique identifier for the user.</param>
		/// <param name="device">The device from which the data were read.</param>
		public DeviceDataReadStateEventArgs(RecordStateType recordState, bool importCompleted, bool errorOccurredDuringImport, Guid userIdentifier, IDevice device)
        {
            RecordState = recordState;
            ImportCompleted = importCompleted;
            ErrorOccuredDuringImport = errorOccurredDuringImport;
            UserIdentifier = userIdentifier;
            Device = device;
        }

		/// <summary>
		/// True if import is complete, otherwise false.
		/// </summary>
		public bool ImportCompleted { get; private set; }

		/// <summary>
		/// True if an error occurred during the read, otherwise false.
		/// </summary>
		public bool ErrorOccuredDuringImport { get; private set; }

		/// <summary>
		/// The type of record to read.
		/// </summary>
		public RecordStateType RecordState { get; private set; }

		/// <summary>
		/// An Id for the user requesting the read.
		/// </summary>
		public Guid UserIdentifier { get; private set; }

        /// <summary>
        /// The read ids beyond which the read operations should stop.
        /// This may be less than the record ids especially for systems
        /// that have gaps in their indexes.
        /// </summary>
        public IList<DatabaseIds> StopIds
        {
            get { return m_StopIds; }
        }

        /// <summary>
        /// Adds a set of read stop ids.
        /// </summary>
        /// <param name="stopIds">The ids at which reading should stop.</param>
        public void AddStopIds(IEnumerable<DatabaseIds> stopIds)
        {
            m_StopIds.AddRange(stopIds);
        }

		/// <summary>
		/// The full qualified path to the damaged mass storage files
		/// </summary>
		[Obsolete("Use DamagedMassStorageFiles or EmptyMassStorageFiles instead")]
		public StringCollection MassStorageFiles
		{
            get // Merge logged EmptyMassStorageFiles and DamagedMassStorageFiles
			{
				StringCollection result = new StringCollection();
                foreach (string name in m_DamagedMassStorageFiles)
                {
                    result.Add(name);
                }
                foreach (string name in m_EmptyMassStorageFiles)
                {
                    result.Add(name);
                }
                return result;
			}
		}

        /// <summary>
        /// The full qualified path to the damaged mass storage files
        /// </summary>
        public StringCollection DamagedMassStorageFiles
        {
            get { return m_DamagedMassStorageFiles; }
        }

        /// <summary>
        /// The full qualified path to the empty mass storage files
        /// </summary>
        public StringCollection EmptyMassStorageFiles
        {
            get { return m_EmptyMassStorageFiles; }
        }

        /// <summary>
        /// Add a set of damaged mass storage file names.
        /// </summary>
        /// <param name="damagedMassStorageFiles">A collection of file names.</param>
        public void AddRangeDamagedMassStorageFiles(StringCollection damagedMassStorageFiles)
        {
            var temp = new string[damagedMassStorageFiles.Count];
            damagedMassStorageFiles.CopyTo(temp, 0);
            m_DamagedMassStorageFiles.AddRange(temp);
        }

        /// <summary>
        /// Add a set of empty mass storage file names.
        /// </summary>
        /// <param name="emptyMassStorageFiles">A collection of file names.</param>
        public void AddRangeEmptyMassStorageFiles(StringCollection emptyMassStorageFiles)
        {
            var temp = new string[emptyMassStorageFiles.Count];
            emptyMassStorageFiles.CopyTo(temp, 0);
            m_EmptyMassStorageFiles.AddRange(temp);
        }

        /// <summary>
        /// Clear already logged damaged mass storage file names.
        /// </summary>
        public void ClearDamagedMassStorageFiles()
        {
            m_DamagedMassStorageFiles.Clear();
        }

        /// <summary>
        /// Clear already logged empty mass storage file names.
        /// </summary>
        public void ClearEmptyMassStorageFiles()
        {
            m_EmptyMassStorageFiles.Clear();
        }

		/// <summary>
		/// Device reference
		/// </summary>
        public IDevice Device { get; private set; }


        /// <summary>
		/// Adds a device information
		/// </summary>
		/// <param name="deviceInformation"></param>
		public void AddDeviceInformation( ReadDataDeviceInformation deviceInformation)
		{
            m_DeviceInformation.Add(deviceInformation);
		}

		/// <summary>
		/// The device information
		/// </summary>
		public IList<ReadDataDeviceInformation> DeviceInformations
		{
            get { return m_DeviceInformation; }
		}

		/// <summary>
		/// A list of errors logged during the read process.
		/// </summary>
		public StringCollection Errors
		{
            get { return m_Errors; }
		}

        /// <summary>
        /// Add a set of errors that occurred during read.
        /// </summary>
        /// <param name="errors">A collection of error messages.</param>
        public void AddErrors(StringCollection errors)
        {
            var temp = new string[errors.Count];
            errors.CopyTo(temp, 0);
            m_Errors.AddRange(temp);
        }

        /// <summary>
        /// Clears accumulated error messages.
        /// </summary>
        public void ClearErrorMessages()
        {
            m_Errors.Clear();
        }
	}
}
