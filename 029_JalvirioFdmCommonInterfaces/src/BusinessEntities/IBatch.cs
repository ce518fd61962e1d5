using System;

using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
	public interface IBatch : IReportBase, IBusinessEntity, IEquatable<IBatch>, IBinaryDataAccess
    {
        string Name { get; set; }

        string Description { get; set; }

        string BatchNumber { get; set; }

        string StartUserId { get; set; }

        string StartUserName { get; set; }

        string StopUserId { get; set; }

        string StopUserName { get; set; }

        byte Flag { get; set; }

		// Limit Failure whenever occured during batch
		bool IsLimitFailure { get; set; }

		// Power Failure whenever occured during batch
		bool IsPowerFailure { get; set; }

		// Device Error whenever occured during batch
		bool IsDeviceError { get; set; }

		// Input Signal Invalid whenever occured during batch
		bool IsInputSignalInvalid { get; set; }
    }
}
