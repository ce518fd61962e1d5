using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.DeviceAccessService
{
    public enum DuplicateDeviceBehavior
    {
        AssignDataToExistingDevice,
        CreateNewDeviceWithSameSerialNumber,
        // By what each caller means: the ReadDataOnline device page sets AlwaysCreate also with the id of the device the user picked,
        // the ReadDataOffline device selector sets ReUseExisting for the first record of a new device and Create for the next ones, which go into it.
        AddNewNode = CreateNewDeviceWithSameSerialNumber,
        AlwaysCreate = AssignDataToExistingDevice,
        Create = AssignDataToExistingDevice,
        CreateDevice = CreateNewDeviceWithSameSerialNumber,
        CreateNewDevice = CreateNewDeviceWithSameSerialNumber,
        DoNotSpecified = AssignDataToExistingDevice,
        NotSet = AssignDataToExistingDevice,
        ReUseExisting = CreateNewDeviceWithSameSerialNumber,
        SignalToUserIfDeviceAlreadyExists = AssignDataToExistingDevice,
        UpdateExisting = AssignDataToExistingDevice
    }

    public enum MassStorageStatus
    {
        ExistingDevice,
        NewDevice,
        DamagedMassStorage,
        EmptyMassStorage,
        BrokenRecord,
        Duplicate,
        EmptyRecord,
        ErroneousFile,
        Error,
        ExistingRecord,
        New,
        NewRecord
    }

    public interface IMassStorageEntry
    {
        MassStorageStatus Status { get; }

        DuplicateDeviceBehavior ResolveDuplicateDeviceConflict { get; set; } 

        DateTime StartTime { get; }

        DateTime StopTime { get; }

        List<string> RecordFullFileNames { get; }
     
        string Tag { get; set; }

        string SerialNumber { get; }

        IList<IDevice> ExistingDevices { get; } 

        string Version { get; }

        DeviceType DeviceType { get; }

        Int16 SubDeviceType { get; }

        string HumanReadableName { get; }

        Type DeviceClient { get;  }

        string ProgramInformation { get; }

        Int64? ExistingDeviceDatabaseId { get; set; }
    }
}
