using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.Fdm.Common.DeviceAccessService.Jobs;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Shared.Logging;

using IDeviceClient = Jalvirio.DeviceAccess.Connection.Shared.IDeviceClient;

namespace Jalvirio.Fdm.Common.DeviceAccessService
{
    /// <summary>
    /// Manages the communication jobs, status achievements of the communication, and
    /// the <see cref="IDevice"/>s and <see cref="IPlantNode"/>s that are found during communication
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly",
        MessageId = "GetFirstUserIdForReadwinFile")]
    internal class DeviceUserManagement
    {
        private readonly EventLogger _logger = EventLogger.Instance;
        private readonly Dictionary<uint, UserInfo> _activeUsers = new Dictionary<uint, UserInfo>();
        private readonly object _lockObject = new object();

        private uint _userId;

        /// <summary>
        /// Adds a job to be processed
        /// </summary>
        /// <param name="userGuid">the <see cref="Guid"/>  of the user to add the job for</param>
        /// <param name="job">the job to add</param>
        /// <returns>the unique id of the user</returns>
        public uint AddJob(Guid userGuid, IDeviceAccessJob job)
        {
            var jobs = new List<IDeviceAccessJob>(1) {job};
            return AddJobs(userGuid, jobs);
        }

        /// <summary>
        /// Adds a list of jobs to be processed, the jobs are processed in the order they are added
        /// </summary>
        /// <param name="userGuid">the <see cref="Guid"/>  of the user to add the job for</param>
        /// <param name="jobs">the jobs to add</param>
        /// <returns>the unique id of the user</returns>
        public uint AddJobs(Guid userGuid, IList<IDeviceAccessJob> jobs)
        {
            lock (_lockObject)
            {
                UserInfo user = CreateUserIfNotExist(userGuid);
                foreach (IDeviceAccessJob job in jobs)
                {
                    user.Jobs.Enqueue(job);
                }
                user.TotalJobs = jobs.Count;

                return user.UserId;
            }
        }

        /// <summary>
        /// Gets a job to process in the order they were added
        /// </summary>
        /// <param name="userId">the unique user id to get a job for</param>
        /// <returns>the job</returns>
        public IDeviceAccessJob GetJob(uint userId)
        {
            lock (_lockObject)
            {
                if (!_activeUsers.TryGetValue(userId, out UserInfo user))
                {
                    return null;
                }

                if (user.Jobs.Count == 0)
                {
                    return null;
                }

                return user.Jobs.Dequeue();
            }
        }

        /// <summary>
        /// Gets the number of active users (communications)
        /// </summary>
        /// <returns>the number of active users</returns>
        public int GetUserCount()
        {
            lock (_lockObject)
            {
                return _activeUsers.Count;
            }
        }

        /// <summary>
        /// get the user guid for a specific user id
        /// </summary>
        /// <param name="userId">the id of a user</param>
        /// <returns>the guid for the user with the specified id</returns>
        public Guid GetUserIdentifier(uint userId)
        {
            lock (_lockObject)
            {
                if (!_activeUsers.TryGetValue(userId, out UserInfo user))
                {
                    return Guid.Empty;
                }
                return user.UserGuid;
            }
        }

        /// <summary>
        /// get the user id for a specific user guid
        /// </summary>
        /// <param name="userGuid">the guid of a user</param>
        /// <returns>the id for for the user with the specified guid</returns>
        public long GetUserIdentifier(Guid userGuid)
        {
            lock (_lockObject)
            {
                foreach (KeyValuePair<uint, UserInfo> userPair in _activeUsers)
                {
                    if (userPair.Value.UserGuid == userGuid)
                    {
                        return userPair.Key;
                    }
                }
            }
            return  -1;
        }

        /// <summary>
        /// Update the progress information for an active user
        /// </summary>
        /// <param name="userId">the unique user id</param>
        /// <param name="eventNumber">the current number of events read</param>
        /// <param name="eventCount">the total number of events</param>
        /// <returns>the <see cref="DeviceDataReadProgressEventArgs"/> used to notify the progress changed event</returns>
        public DeviceDataReadProgressEventArgs UpdateProgressInfo(uint userId, double eventNumber, double eventCount)
        {
            lock (_lockObject)
            {
                if (!_activeUsers.TryGetValue(userId, out UserInfo user))
                {
                    return null;
                }

                // Calculate the progress information for this job
                double fraction = 100.0 / user.TotalJobs;
                double totalProgress = user.CompletedJobs * fraction;

                if (eventCount > 0)
                {
                    double event_fraction = eventNumber / eventCount;
                    totalProgress += fraction * event_fraction;
                }

                // Do not report more than 100%
                totalProgress = Math.Min(totalProgress, 100.0);

                return new DeviceDataReadProgressEventArgs(user.UserGuid, totalProgress);
            }
        }

        /// <summary>
        /// Updates the status of a job and the user if the user have no more jobs
        /// </summary>
        /// <param name="userId">the id of the user</param>
        /// <param name="recordState">the <see cref="RecordStateType"/> for the executed job</param>
        /// <param name="jobCompleted">false if the job is canceled to wait for retry</param>
        /// <returns>the <see cref="DeviceDataReadStateEventArgs"/> used to notify read data state event</returns>
        public DeviceDataReadStateEventArgs UpdateUserInfo(
            uint userId, RecordStateType recordState, bool jobCompleted)
        {
            lock (_lockObject)
            {
                if (!_activeUsers.TryGetValue(userId, out UserInfo user))
                {
                    return null;
                }

                if (jobCompleted)
                {
                    user.CompletedJobs++;
                    DisposeDeviceClient(userId);
                }

                if (recordState != RecordStateType.NewRecord && recordState != RecordStateType.Updated)
                {
                    user.HasErrors = true;
                }

                bool userCompleted = user.TotalJobs == user.CompletedJobs;

                if (recordState == RecordStateType.FaultyReadout)
                {
                    userCompleted = true;
                }

                if (userCompleted)
                {
                    RemoveUser(userId);
                }
                
                DeviceDataReadStateEventArgs readStateEventArgs = new DeviceDataReadStateEventArgs(recordState, userCompleted, user.HasErrors,
                    user.UserGuid, user.Device);
                foreach (ReadDataDeviceInformation deviceInformation in user.DeviceInformation)
                {
                    readStateEventArgs.AddDeviceInformation(deviceInformation);
                }
                readStateEventArgs.AddRangeDamagedMassStorageFiles(user.DamagedMassStorageFiles);
                readStateEventArgs.AddRangeEmptyMassStorageFiles(user.EmptyMassStorageFiles);
                readStateEventArgs.AddErrors(user.ErrorMessages);
                var stopIds = user.StopIds;
                if (stopIds != null)
                {
                    readStateEventArgs.AddStopIds(stopIds);
                }

                return readStateEventArgs;
            }
        }

        /// <summary>
        /// Sets a <see cref="IDeviceClient"/> for a specific user
        /// </summary>
        /// <param name="userId">the unique user id</param>
        /// <param name="deviceClient">the device client to set</param>
        /// <returns>true if set, otherwise false</returns>
        public bool SetDeviceClient(uint userId, IDeviceClient deviceClient)
        {
            lock (_lockObject)
            {
                if (!_activeUsers.TryGetValue(userId, out UserInfo user))
                {
                    return false;
                }

                if (user.DeviceClient != null)
                {
                    return false;
                }

                user.DeviceClient = deviceClient;

                return true;
            }
        }

        /// <summary>
        /// Gets the <see cref="IDeviceClient"/> for a specific user
        /// </summary>
        /// <param name="userId">the unique user id</param>
        /// <returns><see cref="IDeviceClient"/> for the specified user, or null if no client is found</returns>
        public IDeviceClient GetDeviceClient(uint userId)
        {
            lock (_lockObject)
            {
                if (!_activeUsers.TryGetValue(userId, out UserInfo userInfo))
                {
                    return null;
                }

                return userInfo.DeviceClient;
            }
        }

        /// <summary>
        /// Sets the <see cref="IDevice"/> and <see cref="DeviceInformation"/>
        /// for a specific user
        /// </summary>
        /// <param name="userId">the unique user id</param>
        /// <param name="device">the device to set</param>
        /// <param name="status">the status of the specified device</param>
        /// <param name="devicePlantNode">the plant node for the device to set</param>
        /// <returns>true if set, otherwise false</returns>
        public bool SetDevice(uint userId, IDevice device, CreateDeviceStatus status, IPlantNode devicePlantNode)
        {
            lock (_lockObject)
            {
                if (!_activeUsers.TryGetValue(userId, out UserInfo userInfo))
                {
                    return false;
                }

                userInfo.Device = device;
                userInfo.UpdateDeviceInformation(status, devicePlantNode);

                return true;
            }
        }

        /// <summary>
        /// Closes the communication with the specified device and disposes the <see cref="IDeviceClient"/>
        /// </summary>
        /// <param name="userId">the unique user id</param>
        public void DisposeDeviceClient(uint userId)
        {
            // Make sure to close communication with the device
            try
            {
                lock (_lockObject)
                {
                    if (_activeUsers.TryGetValue(userId, out UserInfo user) && user.DeviceClient != null)
                    {
                        if (user.DeviceClient.IsConnected)
                        {
                            user.DeviceClient.CloseConnection();
                        }

                        user.DeviceClient.Dispose();

                        string message =
                            string.Format(
                                CultureInfo.InvariantCulture,
                                "DeviceUserManagement::RemoveUser: DeviceClient {0} was disposed.",
                                user.DeviceClient.GetType());
                        _logger.Info(message);
                        user.DeviceClient = null;
                    }
                }
            }
            catch (DeviceClientException exception)
            {
                _logger.Error(exception.Message);
            }
        }

        /// <summary>
        /// Sets the <see cref="IOnlineCommunicationSetting"/> for a specific user
        /// </summary>
        /// <param name="userId">the unique user id</param>
        /// <param name="setting">the <see cref="IOnlineCommunicationSetting"/> to set</param>
        /// <returns>true if set, otherwise false</returns>
        public bool SetCommunicationSetting(uint userId, IOnlineCommunicationSetting setting)
        {
            lock (_lockObject)
            {
                if (!_activeUsers.TryGetValue(userId, out UserInfo user))
                {
                    return false;
                }

                user.Settings = setting;

                return true;
            }
        }

        /// <summary>
        /// Gets the <see cref="IOnlineCommunicationSetting"/> for a specific user
        /// </summary>
        /// <param name="userId">the unique user id</param>
        /// <returns>the communication option for the specified user, or null if no options are found</returns>
        public IOnlineCommunicationSetting GetCommunicationSetting(uint userId)
        {
            lock (_lockObject)
            {
                if (!_activeUsers.TryGetValue(userId, out UserInfo user))
                {
                    return null;
                }

                return user.Settings;
            }
        }

        /// <summary>
        /// Sets the <see cref="ReadoutOptions"/> for a specific user
        /// </summary>
        /// <param name="userId">the unique user id</param>
        /// <param name="options">the <see cref="ReadoutOptions"/> to set</param>
        /// <returns>true if set, otherwise false</returns>
        public bool SetReadoutOptions(uint userId, ReadoutOptions options)
        {
            lock (_lockObject)
            {
                if (_activeUsers.TryGetValue(userId, out UserInfo user))
                {
                    user.ReadoutOptions = options;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the <see cref="ReadoutOptions"/> for a specific user
        /// </summary>
        /// <param name="userId">the unique user id</param>
        /// <returns>the <see cref="ReadoutOptions"/> for the specified user</returns>
        public ReadoutOptions GetReadoutOptions(uint userId)
        {
            lock (_lockObject)
            {
                if (_activeUsers.TryGetValue(userId, out UserInfo user))
                {
                    return user.ReadoutOptions;
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the readwin file for a user
        /// </summary>
        /// <param name="userId">the id of the user</param>
        /// <param name="readwinFile">the readwin file to set</param>
        /// <returns>true if set, otherwise false</returns>
        public bool SetReadwinFile(uint userId, string readwinFile)
        {
            lock (_lockObject)
            {
                if (!_activeUsers.TryGetValue(userId, out UserInfo user))
                {
                    return false;
                }

                user.ReadwinFile = readwinFile;

                return true;
            }
        }

        /// <summary>
        /// Gets the user id for a device with an active user
        /// </summary>
        /// <param name="readwinFile">the readwin file to get user id for</param>
        /// <returns>the user id, or -1 if not found</returns>
        public long GetUserIdByReadwinFile(string readwinFile)
        {
            lock (_lockObject)
            {
                foreach (KeyValuePair<uint, UserInfo> userPair in _activeUsers)
                {
                    if (!string.IsNullOrEmpty(userPair.Value.ReadwinFile)
                        && string.Compare(userPair.Value.ReadwinFile, readwinFile, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return userPair.Key;
                    }
                }

                return -1;
            }
        }

        /// <summary>
        /// Gets the first user id with a readwin file, used if the user does not want
        /// to store any id of the com user, e.g. it is executed as an application and not as a windows service
        /// </summary>
        /// <returns>the first user id, or '-1' if not found</returns>
        public long GetFirstUserIdForReadwinFile()
        {
            lock (_lockObject)
            {
                foreach (KeyValuePair<uint, UserInfo> userPair in _activeUsers)
                {
                    if (!string.IsNullOrEmpty(userPair.Value.ReadwinFile))
                    {
                        return userPair.Key;
                    }
                }

                return -1;
            }
        }

        /// <summary>
        /// Sets the mass storage files with errors for a specific user
        /// </summary>
        /// <param name="userId">the id of the user</param>
        /// <param name="massStorageFiles"> the error mass storage files as a <see cref="List{String}"/></param>
        /// <returns>true if set, otherwise false</returns>
        public bool SetMassStorageFilesWithErrors(uint userId, StringCollection massStorageFiles)
        {
            lock (_lockObject)
            {
                if (!_activeUsers.TryGetValue(userId, out UserInfo user))
                {
                    return false;
                }

                foreach (string massStorageFile in massStorageFiles)
                {
                    if (!user.DamagedMassStorageFiles.Contains(massStorageFile))
                    {
                        user.DamagedMassStorageFiles.Add(massStorageFile);
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Sets the mass storage files that has no events for a specific user
        /// </summary>
        /// <param name="userId">the id of the user</param>
        /// <param name="massStorageFiles"> the mass storage files that has no events as a <see cref="List{String}"/></param>
        /// <returns>true if set, otherwise false</returns>
        public bool SetEmptyMassStorageFiles(uint userId, StringCollection massStorageFiles)
        {
            lock (_lockObject)
            {
                if (!_activeUsers.TryGetValue(userId, out UserInfo user))
                {
                    return false;
                }

                foreach (string massStorageFile in massStorageFiles)
                {
                    if (!user.EmptyMassStorageFiles.Contains(massStorageFile))
                    {
                        user.EmptyMassStorageFiles.Add(massStorageFile);
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Sets the error strings for a specific user
        /// </summary>
        /// <param name="userId">the id of the user</param>
        /// <param name="errors">the error strings as a <see cref="List{String}"/></param>
        /// <returns>true if set, otherwise false</returns>
        public bool SetErrors(uint userId, StringCollection errors)
        {
            lock (_lockObject)
            {
                if (!_activeUsers.TryGetValue(userId, out UserInfo user))
                {
                    return false;
                }

                foreach (string error in errors)
                {
                    if (!user.ErrorMessages.Contains(error))
                    {
                        user.ErrorMessages.Add(error);
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Cleanup a user
        /// </summary>
        /// <param name="userId">the id of the user</param>
        public void RemoveUser(uint userId)
        {
            lock (_lockObject)
            {
                DisposeDeviceClient(userId);
                _activeUsers.Remove(userId);
            }
        }

        /// <summary>
        /// Sets the current <see cref="IDevice"/> used in the read out before
        /// the read out started
        /// </summary>
        /// <param name="userId">the id of the user</param>
        /// <param name="device">the device that is about to be read out</param>
        public void SetDeviceBeforeReadout(uint userId, IDevice device)
        {
            lock (_lockObject)
            {
                if (!_activeUsers.TryGetValue(userId, out UserInfo userInfo))
                {
                    return;
                }

                // Only set the device before read out once
                if (userInfo.DeviceBeforeReadout != null)
                {
                    return;
                }

                userInfo.DeviceBeforeReadout = device;
            }
        }

        /// <summary>
        /// Gets the current <see cref="IDevice"/> used in the read out
        /// </summary>
        /// <param name="userId">the id of the user</param>
        /// <returns>the device, or null if not found</returns>
        public IDevice GetDeviceBeforeReadout(uint userId)
        {
            lock (_lockObject)
            {
                if (!_activeUsers.TryGetValue(userId, out UserInfo userInfo))
                {
                    return null;
                }

                return userInfo.DeviceBeforeReadout;
            }
        }

        /// <summary>
        /// Adds stop ids to the stop ids collection
        /// </summary>
        /// <param name="userId">the id of the user</param>
        /// <param name="stopIds">the stop ids to add</param>
        public void AddStopIds(uint userId, DatabaseIds stopIds)
        {
            lock (_lockObject)
            {
                if (!_activeUsers.TryGetValue(userId, out UserInfo userInfo))
                {
                    return;
                }

                userInfo.StopIds.Add(stopIds);
            }
        }

        /// <summary>
        /// Gets the stop ids
        /// </summary>
        /// <param name="userId">the id of the user</param>
        /// <returns>the stop ids, or null if not found</returns>
        public IList<DatabaseIds> GetStopIds(uint userId)
        {
            lock (_lockObject)
            {
                if (!_activeUsers.TryGetValue(userId, out UserInfo userInfo))
                {
                    return null;
                }

                return userInfo.StopIds;
            }
        }

        private UserInfo CreateUserIfNotExist(Guid userGuid)
        {
            // Check if user exist
            foreach (KeyValuePair<uint, UserInfo> userPair in _activeUsers)
            {
                if (userPair.Value.UserGuid == userGuid)
                {
                    return userPair.Value;
                }
            }

            // The user did not exist, create it
            _userId++;
            if (_userId == uint.MaxValue)
            {
                _userId = 0;
            }

            var user = new UserInfo
            {
                UserGuid = userGuid,
                UserId = _userId,
                TotalJobs = 0,
                CompletedJobs = 0,
                HasErrors = false,
                DeviceClient = null,
                Settings = null,
            };
            _activeUsers.Add(_userId, user);

            return user;
        }

        private class UserInfo
        {
            private readonly IList<ReadDataDeviceInformation> _deviceInformation = new List<ReadDataDeviceInformation>();

            public UserInfo()
            {
                Jobs = new Queue<IDeviceAccessJob>();
                DamagedMassStorageFiles = new StringCollection();
                EmptyMassStorageFiles = new StringCollection();
                ErrorMessages = new StringCollection();
                StopIds = new List<DatabaseIds>();
            }

            public Guid UserGuid { get; set; }

            public string ReadwinFile { get; set; }

            public IDeviceClient DeviceClient { get; set; }

            public IDevice Device { get; set; }

            public IOnlineCommunicationSetting Settings { get; set; }

            public uint UserId { get; set; }

            public int CompletedJobs { get; set; }

            public int TotalJobs { get; set; }

            public bool HasErrors { get; set; }

            public StringCollection DamagedMassStorageFiles { get; private set; }

            public StringCollection EmptyMassStorageFiles { get; private set; }

            public Queue<IDeviceAccessJob> Jobs { get; private set; }

            public StringCollection ErrorMessages { get; private set; }

            public IDevice DeviceBeforeReadout { get; set; }

            public IEnumerable<ReadDataDeviceInformation> DeviceInformation
            {
                get { return _deviceInformation; }
            }

            public IList<DatabaseIds> StopIds { get; private set; }

            public ReadoutOptions ReadoutOptions { get; set; }

            public void UpdateDeviceInformation(CreateDeviceStatus deviceStatus, IPlantNode devicePlantNode)
            {
                if (deviceStatus == CreateDeviceStatus.NoDeviceFound ||
                        deviceStatus == CreateDeviceStatus.NotSupported ||
                        deviceStatus == CreateDeviceStatus.NotSupportedFirmwareVersion)
                {
                    var deviceInformation = new ReadDataDeviceInformation(deviceStatus, devicePlantNode);
                    _deviceInformation.Add(deviceInformation);
                }
            }
        }
    }
}
