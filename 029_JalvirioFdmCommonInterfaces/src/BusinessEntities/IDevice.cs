using System;
using System.Collections.Generic;

using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
	[Flags]
	public enum DeviceStatus
	{
		None = 0x00,
		Merged = (1 << (int)0x0),
		InUnmanagedFolder = 2,
		NotAvailable = 4,
		StateChanged = 8,
		TemporarilyInactive = 16,
		Undefined = 32
	}

	public interface IDevice : IBusinessEntity, IBinaryDataAccess
	{
		/// <summary>
		/// device configurable name
		/// </summary>
		string Name { 
			get; set; 
		}
        
        /// <summary>
        /// human readable device name
        /// </summary>
        string HumanReadableDeviceName
        {
            get; set;
        }

		/// <summary>
		/// device type e.g. Liquiline, Liquistation, Generic
		/// </summary>
		DeviceType DeviceType { get; set; }

		/// <summary>
		/// device sub type e.g. Liquiline Compact B
		/// </summary>
		short Subtype { get; set; }
		
		SubDeviceType SubtypeInfo { get; }
		
		bool IsLiquiline { get; }
		bool IsLiquistation { get; }
		bool IsLiquiport { get; }
		
		/// <summary>
		/// verify that other device is permitted to merge
		/// </summary>
		/// <param name="targetDevice"></param>
		/// <returns></returns>
		bool TargetDeviceCanBeMerged(IDevice targetDevice);
		
		bool SupportLiveView();
		
		/// <summary>
		/// device serial number
		/// </summary>
		string SerialNumber { get; set; }

		/// <summary>
		/// device version number (EPROM version of the device)
		/// </summary>
		string VersionNumber { get; set; }

		/// <summary>
		/// list of device configurations (channel configuration, batch settings)
		/// device may have several configurations
		/// </summary>
		IList<IConfiguration> Configurations { get; }

		/// <summary>
		/// device order code
		/// </summary>
		string OrderCode { get; set; }

		/// <summary>
		/// device order ordent
		/// </summary>
		string OrderIdent { get; set; }

		/// <summary>
		/// program information
		/// </summary>
		string ProgramInformation
		{
			get; set;

		}

		/// <summary>
		/// version of enp
		/// </summary>
		string EnpVersion
		{
			get; set;

		}

		/// <summary>
		/// manufacturer ident
		/// </summary>
		int ManufacturerIdent
		{
			get; set;

		}

		DeviceStatus Status { get; set; }

        IOnlineCommunicationSetting CommunicationSetting { get; set; }
	}
}
