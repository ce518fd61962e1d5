/*
 * A device event that supports binary data access. It holds a timestamp with its own offset, a
 * sequence byte, a category, text, flag bits, user id and name, and extra event or calibration
 * info. IsUserAdministrationEnabled is read-only.
 */
using System;

using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities 
{
	public interface IDeviceEvent : IBusinessEntity, IEquatable<IDeviceEvent>, IBinaryDataAccess
	{
		DateTime TimeStamp { get; set; }

		TimeSpan TimeStampOffset { get; set; }

		byte SeqNumber { get; set; }

		DeviceEventCategoryType EventCategory { get; set; }

		string EventText { get; set; }

		DeviceEventTypes Flags { get; set; }

		string UserId { get; set; }

		string UserName { get; set; }

        IAdditionalEventInfo AdditionalEventInfo { get; set; }

		bool IsUserAdministrationEnabled { get; }

        IAdditionalCalibrationInfo AdditionalCalibrationInfo { get; set; }
	}
}
