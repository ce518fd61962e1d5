/*
 * Declares an auto-logoff service with an enable switch, two intervals and visibility reporting
 * for each live view.
 */
using System;
namespace Jalvirio.Fdm.Common.Interfaces.IAutoLogoffService
{   
public interface IAutoLogoffService:IServiceBase
	{
		bool IsEnabled { get; set; }

		int Interval { get; set; }

		int LiveViewInterval { get; set; }
		
		
		
		void SetLiveViewVisibility(Guid liveViewIdentifier, bool isVisible);
	}
}
